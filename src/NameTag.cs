using UnityEngine;
using UnityEngine.UI;

public class NameTag : MonoBehaviour {
	public Text myNameTag;
	public string myName;
	public Transform nameSpot;

	// Use this for initialization
	void Start () {
		// Name is set once; the label then follows nameSpot each frame in screen space.
		myNameTag.text = myName;
	}
	
	// Update is called once per frame
	void Update () {
		myNameTag.transform.position = Camera.main.WorldToScreenPoint(nameSpot.position);
	}
}
