using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Runs three rounds, each reloading level 1 behind a title card, then shows the fighter with most
/// round wins.
/// </summary>
public class Rounds_Controller : MonoBehaviour {
	public float waitTime, waitToStart;
	public int currentRound, currentFighters;

	public Text roundText, titleText;

	public SpriteRenderer blackScreen;

	public ParticleSystem meatPart;

	public Dictionary<string, int> winners;

	CharacterCreator myCharCrea;

	// Use this for initialization
	void Start () {
		// Four fighters per round; subtractFighter counts bursts down from here.
		currentFighters = 4;
		winners = new Dictionary<string, int>();
		myCharCrea = GetComponent<CharacterCreator>();
		StartCoroutine("StartGame");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void subtractFighter ()
	{
		currentFighters --;

		// The round ends on zero fighters, so UpdateWinners credits whichever "Food Fighter"
		// object is found at that point; a burst after that starts no second round.
		if (currentFighters == 0)
		{
			StartCoroutine("StartGame");
		}
		
	}

	void UpdateWinners ()
	{

		GameObject roundWinner = GameObject.FindGameObjectWithTag("Food Fighter");
		// Nobody is credited when the last fighters burst together.
		if (roundWinner == null)
		{
			return;
		}
		if (!winners.ContainsKey(roundWinner.name))
		{
			winners.Add(roundWinner.name, 1);
		} else {
			winners[roundWinner.name]++;
		}
	}


	IEnumerator NewRound ()
	{
		// Round 0 is the opening card, with no finished round to score.
		if (currentRound > 0)
		{
			UpdateWinners();
		}
		currentRound++;
		roundText.enabled = true;
		titleText.enabled = true;
		blackScreen.enabled = true;
		meatPart.gameObject.SetActive(true);
		if (currentRound < 4)
		{
			roundText.text = currentRound.ToString();
			titleText.text = "ROUND";

			yield return new WaitForSeconds(waitTime);

			roundText.enabled = false;
			titleText.enabled = false;
			blackScreen.enabled = false;
			meatPart.gameObject.SetActive(false);

			currentFighters = 4;
			Application.LoadLevel(1);
			// Waits for the level load to finish so GiveColor finds the new fighters.
			yield return new WaitForSeconds(0.01f);
			myCharCrea.GiveColor();
		} else {
			int best = 0;

			string theWinner = string.Empty;

			// Ties go to the name met first in the dictionary's enumeration.
			foreach (string winnerName in winners.Keys) {
				if (winners[winnerName] > best) {
					best = winners [winnerName];
					theWinner = winnerName;
				}
			print ("!!!!!!!!!");
			}

			roundText.text = best + " wins!";

			titleText.text = theWinner;
		}
	}

	IEnumerator StartGame ()
	{
		yield return new WaitForSeconds(waitToStart);
		StartCoroutine("NewRound");
	}
}
