using UnityEngine;

/// <summary>
/// Keyboard movement that sets velocity straight from the axes, so there is no momentum; speed per
/// axis is at most mSpeed.
/// </summary>
public class Player_Movement : MonoBehaviour {
	public float mSpeed;
	
	public Transform legObj;
	
	public Vector3 oldPos;
	
	Rigidbody2D rigBod;
	
	// Use this for initialization
	void Start () {
		rigBod = GetComponent<Rigidbody2D>();
		oldPos = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		Move();
	}
	
	void Move ()
	{
		float moveX = Input.GetAxis("Horizontal") * mSpeed;
		float moveY = Input.GetAxis("Vertical") * mSpeed;
		
		rigBod.velocity = new Vector2(moveX, moveY);	
	}
}
