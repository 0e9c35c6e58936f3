using UnityEngine;

/// <summary>
/// Groups a fighter's renderers by colour slot so CharacterCreator and Health can tint each group.
/// </summary>
public class SpriteRendererController : MonoBehaviour {
	public SpriteRenderer[] mySkin;
	public SpriteRenderer[] myClothes;
	public SpriteRenderer[] myPants;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
