/*
 * Keeps an aiming object at the neck and turns it toward mTarget, asking the target selector for a
 * new target once the old one is gone.
 */
using UnityEngine;

public class Player_Throw : MonoBehaviour {
	
	public Transform mTarget, mNeck;
	
	public float rSpeed;
	
	public NPC_Target myTargetSelector;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = mNeck.position;
		
		RotateToTarget();
	}
	
	void RotateToTarget ()
	{
		if (mTarget != null)
		{
			float angle = Mathf.Atan2(mTarget.position.y - transform.position.y, mTarget.position.x - transform.position.x);
			float rAngle = angle * Mathf.Rad2Deg;
			// Subtracting 90 points local up at the target: a target straight above gives 90°, so
			// rotation 0.
			GetComponent<Rigidbody2D>().rotation = rAngle - 90;
		}
		else if (myTargetSelector && !myTargetSelector.searching)
		{
			myTargetSelector.StartCoroutine("UpdatePossibleTargets");
		}
	}
}
