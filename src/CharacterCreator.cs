/*
 * Picks one random skin, clothing and pants colour for each of five named fighters, once, in
 * Start, and keeps them in colorDict under keys made of the fighter name plus a part name.
 * GiveColor later paints those colours onto each object tagged "Food Fighter" whose name matches,
 * through the three renderer arrays of its SpriteRendererController. Rounds_Controller calls
 * GiveColor shortly after each level load. The dictionary is never refilled, so a fighter keeps
 * the same colours in every round.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterCreator : MonoBehaviour {
	/// <summary>
	/// Pools the random picks draw from; each needs at least one entry, or the indexing in Start
	/// throws.
	/// </summary>
	public Color[] skinColors;
	public Color[] clothingColors;

	public GameObject[] foodFighters;

	/// <summary>
	/// Keys are the fighter name without spaces followed by Skin, Clothes or Pants, e.g.
	/// "MoonPieSkin"; GiveColor looks them up by these exact strings, so a missing key throws
	/// KeyNotFoundException.
	/// </summary>
	public Dictionary<string, Color> colorDict;

	Rounds_Controller myRounds;

	// Use this for initialization
	void Start () {
		myRounds = GetComponent <Rounds_Controller>();
		colorDict = new Dictionary<string, Color>();
		
		// The int overload of Random.Range excludes its upper bound, so with 5 skin colours the
		// index is 0 to 4. Add throws on a duplicate key, and Start runs only once per component.
		colorDict.Add("MoonPieSkin", skinColors[Random.Range(0, skinColors.Length)]);
		colorDict.Add("MoonPieClothes", clothingColors[Random.Range(0, clothingColors.Length)]);
		colorDict.Add("MoonPiePants", clothingColors[Random.Range(0, clothingColors.Length)]);
		
		colorDict.Add("SteveSkin", skinColors[Random.Range(0, skinColors.Length)]);
		colorDict.Add("SteveClothes", clothingColors[Random.Range(0, clothingColors.Length)]);
		colorDict.Add("StevePants", clothingColors[Random.Range(0, clothingColors.Length)]);
		
		colorDict.Add("PorkchopSkin", skinColors[Random.Range(0, skinColors.Length)]);
		colorDict.Add("PorkchopClothes", clothingColors[Random.Range(0, clothingColors.Length)]);
		colorDict.Add("PorkchopPants", clothingColors[Random.Range(0, clothingColors.Length)]);	
		
		colorDict.Add("MuffinSkin", skinColors[Random.Range(0, skinColors.Length)]);
		colorDict.Add("MuffinClothes", clothingColors[Random.Range(0, clothingColors.Length)]);
		colorDict.Add("MuffinPants", clothingColors[Random.Range(0, clothingColors.Length)]);
		
		colorDict.Add("KiwiSkin", skinColors[Random.Range(0, skinColors.Length)]);
		colorDict.Add("KiwiClothes", clothingColors[Random.Range(0, clothingColors.Length)]);
		colorDict.Add("KiwiPants", clothingColors[Random.Range(0, clothingColors.Length)]);	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Queries the tagged objects afresh on every call, so the fighters of the scene loaded just
	/// before are the ones painted.
	/// </summary>
	public void GiveColor ()
	{
		foodFighters = GameObject.FindGameObjectsWithTag("Food Fighter");
		foreach (GameObject obj in foodFighters)
		{
			// Matching is on the exact object name, with spaces, while the keys have none; an
			// object named any other way, such as with a "(Clone)" suffix, stays uncoloured. Each
			// fighter needs a SpriteRendererController, or GetComponent returns null and the loop
			// throws.
			if (obj.name == "Moon Pie")
			{
				foreach (SpriteRenderer skin in obj.GetComponent<SpriteRendererController>().mySkin)
				{
					skin.color = colorDict["MoonPieSkin"];
				}
				
				foreach (SpriteRenderer clothes in obj.GetComponent <SpriteRendererController>().myClothes)
				{
					clothes.color = colorDict["MoonPieClothes"];
				}
				
				foreach (SpriteRenderer pants in obj.GetComponent<SpriteRendererController>().myPants)
				{
					pants.color = colorDict["MoonPiePants"];
				}
			}
			
			if (obj.name == "Steve")
			{
				foreach (SpriteRenderer skin in obj.GetComponent<SpriteRendererController>().mySkin)
				{
					skin.color = colorDict["SteveSkin"];
				}
				
				foreach (SpriteRenderer clothes in obj.GetComponent <SpriteRendererController>().myClothes)
				{
					clothes.color = colorDict["SteveClothes"];
				}
				
				foreach (SpriteRenderer pants in obj.GetComponent<SpriteRendererController>().myPants)
				{
					pants.color = colorDict["StevePants"];
				}
			}
			
			if (obj.name == "Kiwi")
			{
				foreach (SpriteRenderer skin in obj.GetComponent<SpriteRendererController>().mySkin)
				{
					skin.color = colorDict["KiwiSkin"];
				}
				
				foreach (SpriteRenderer clothes in obj.GetComponent <SpriteRendererController>().myClothes)
				{
					clothes.color = colorDict["KiwiClothes"];
				}
				
				foreach (SpriteRenderer pants in obj.GetComponent<SpriteRendererController>().myPants)
				{
					pants.color = colorDict["KiwiPants"];
				}
			}
			
			if (obj.name == "Muffin")
			{
				foreach (SpriteRenderer skin in obj.GetComponent<SpriteRendererController>().mySkin)
				{
					skin.color = colorDict["MuffinSkin"];
				}
				
				foreach (SpriteRenderer clothes in obj.GetComponent <SpriteRendererController>().myClothes)
				{
					clothes.color = colorDict["MuffinClothes"];
				}
				
				foreach (SpriteRenderer pants in obj.GetComponent<SpriteRendererController>().myPants)
				{
					pants.color = colorDict["MuffinPants"];
				}
			}
			
			if (obj.name == "Porkchop")
			{
				foreach (SpriteRenderer skin in obj.GetComponent<SpriteRendererController>().mySkin)
				{
					skin.color = colorDict["PorkchopSkin"];
				}
				
				foreach (SpriteRenderer clothes in obj.GetComponent <SpriteRendererController>().myClothes)
				{
					clothes.color = colorDict["PorkchopClothes"];
				}
				
				foreach (SpriteRenderer pants in obj.GetComponent<SpriteRendererController>().myPants)
				{
					pants.color = colorDict["PorkchopPants"];
				}
			}


		}
		
	}
	

}
