using UnityEngine;

/// <summary>
/// Keeps its object alive through Application.LoadLevel so round state survives reloads.
/// </summary>
public class DontDestroy : MonoBehaviour {

	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
