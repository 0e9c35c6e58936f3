/*
 * Steers an NPC's Rigidbody2D toward or away from its current target each frame to hold it near a
 * preferred distance, adding a sideways drift whose strength is re-rolled every two seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NPCMovement : MonoBehaviour {
	public float mSpeed;
	public float totalSpeed;
	
	public float randX;
	public float randY;
	
	public float mRange;
	
	public Transform target;
	public Transform sTarget;
	
	public string currentState;
	
	Rigidbody2D rigBod;
	
	GameObject[] totalCover;
	List<Transform> safeCover;

	public ThrowFood myThrow;
	
	// Use this for initialization
	void Start () {
		totalCover = GameObject.FindGameObjectsWithTag("Cover Point");	
		rigBod = GetComponent<Rigidbody2D>();
		sTarget = myThrow.target;
		totalSpeed = mSpeed;
		
		StartCoroutine("ChangeDirection");
	}
	
	// Update is called once per frame
	void Update () {
		Move();
	}
	
	void Move ()
	{
		if (target != null)
		{
			Vector2 toTarget = target.position - transform.position;
			// Squared distance, so mRange is a squared value: with mRange 9 the NPC closes in
			// beyond 3 units and backs off under about 2.97. Velocity scales with the unnormalised
			// offset, so the NPC moves faster the farther away the target is.
			float dist = (target.position - transform.position).sqrMagnitude;
			Vector2 drift = transform.right * randX;
			
			// Between mRange-0.2 and mRange the velocity is left as is, drift included, which stops
			// jitter at the edge.
			if (dist > mRange)
			{
				Vector2 towards = new Vector2(toTarget.x * mSpeed, toTarget.y * mSpeed);
				
				rigBod.velocity = towards + drift;
			}
			
			else if (dist < mRange - 0.2)
			{
				Vector2 awayFrom = new Vector2(toTarget.x * -mSpeed, toTarget.y * -mSpeed);
				
				rigBod.velocity = awayFrom + drift;
			}
		}
	}
	
	IEnumerator ChangeDirection ()
	{
		mSpeed = totalSpeed;
		randX = Random.Range(-4, 4);
		randY = Random.Range(-1, 1);
		yield return new WaitForSeconds(2);
		StartCoroutine("ChangeDirection");
	}


}
