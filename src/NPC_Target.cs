/*
 * Chooses whom an NPC aims at and pushes that choice into its NPCMovement, ThrowFood and
 * Player_Throw. Awake picks a random target among the player and the other NPCs; PickTarget then
 * reruns every second, switching to the nearest live candidate. When a candidate has been
 * destroyed, or the NPC ends up targeting itself, UpdatePossibleTargets rebuilds the list, with
 * searching set meanwhile so that Player_Throw does not start a second rebuild.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NPC_Target : MonoBehaviour {
	public Transform mTarget;
	public List<Transform> possibleTargets;

	public NPCMovement myMove;
	public ThrowFood myThrow;
	public Player_Throw myPThrow;
	
	public bool searching;
	

	void Awake()
	{
		possibleTargets = new List<Transform>();
		GameObject[] newObjs = GameObject.FindGameObjectsWithTag("NPC");
		foreach (GameObject newObj in newObjs)
		{
			possibleTargets.Add (newObj.transform);		
		}
		possibleTargets.Add(GameObject.FindGameObjectWithTag("Player").transform);

		// Drops this NPC itself, which the "NPC" tag search above also returned.
		possibleTargets.Remove(transform);
		mTarget = possibleTargets[Random.Range(0, possibleTargets.Count)];
		myMove.target = mTarget;
		myThrow.target = mTarget;	
		myPThrow.mTarget = mTarget;
		StartCoroutine("PickTarget");
	}

	// Update is called once per frame
	void Update () {

	
	}

	public IEnumerator UpdatePossibleTargets ()
	{
		searching = true;
		StopCoroutine("PickTarget");
		possibleTargets = new List<Transform>();
		if (GameObject.FindGameObjectWithTag("Player"))
		{
			possibleTargets.Add(GameObject.FindGameObjectWithTag("Player").transform);
		}

		GameObject[] newObjs = GameObject.FindGameObjectsWithTag("NPC");
		// Counts NPCs only when another besides this one remains; otherwise the player becomes the
		// target, and with no player left the NPC targets itself, which PickTarget answers by
		// searching again.
		if (newObjs.Length > 1)
		{
			foreach (GameObject gO in newObjs)
				{
					possibleTargets.Add (gO.transform);
				}
			possibleTargets.Remove(transform);
			mTarget = possibleTargets[Random.Range(0, possibleTargets.Count)];
		}
		else
		{
			if (GameObject.FindGameObjectWithTag("Player"))
			{
				mTarget = GameObject.FindGameObjectWithTag("Player").transform;
			}
			else
			{
				mTarget = transform;
			}
		}
		myMove.target = mTarget;
		myThrow.target = mTarget;	
		myPThrow.mTarget = mTarget;
		yield return new WaitForSeconds(0.02f);
		searching = false;

		StartCoroutine("PickTarget");
	}

	IEnumerator PickTarget ()
	{	
		// A candidate farther than about 31.6 units (squared 1000) is never picked, and mTarget
		// keeps its earlier value.
		float bestDist = 1000;
		foreach (Transform pT in possibleTargets)
		{
			if (pT != null)
			{
				float dist = (pT.position - transform.position).sqrMagnitude;
				if (dist < bestDist)
				{
					bestDist = dist;
					mTarget = pT;
				}
			}
			else
			{
				if (mTarget == transform)
				{
					yield return new WaitForSeconds(0.02f);
					StartCoroutine("UpdatePossibleTargets");
				}
				else
				{
					yield return new WaitForSeconds(0.02f);
					StartCoroutine("UpdatePossibleTargets");
				}
			}
		}
		if (mTarget == transform)
		{
			yield return new WaitForSeconds(0.02f);
			StartCoroutine("UpdatePossibleTargets");
		}
		myMove.target = mTarget;
		myThrow.target = mTarget;	
		myPThrow.mTarget = mTarget;

		yield return new WaitForSeconds (1);
		StartCoroutine("PickTarget");
	}
}
