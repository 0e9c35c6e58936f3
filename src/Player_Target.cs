using UnityEngine;

public class Player_Target : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		
		// Z is forced to 0 because ScreenToWorldPoint returns the camera's z.
		transform.position = new Vector3(mousePos.x, mousePos.y, 0);
	}
}
