/*
 * Tracks a fighter's fullness: each accepted hit subtracts damage, enlarges the object by
 * growthRate, starts a recoveryTime window without damage and restarts the regenTime countdown. If
 * regenTime passes with no hit, scale and health reset and puke is spawned; if health reaches zero
 * first, a coloured "stuffed" copy and puke appear, Rounds_Controller drops one fighter and the
 * object is destroyed.
 */
using UnityEngine;
using System.Collections;

public class Health : MonoBehaviour {
	public float fullHealth, health, growthRate, regenTime, recoveryTime;

	public bool canGetHurt;
	
	public Transform pukeHole;
	
	public GameObject stuffed;
	public GameObject puke;

	public SpriteRendererController myColors;
	
	// Use this for initialization
	void Start () {
		health = fullHealth;
		canGetHurt = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void DealWithHealth (int incoming)
	{
		if (canGetHurt){
		// Stopping Regen makes the countdown start over from this hit. Example: fullHealth 10 and
		// damage 3 give 7, 4, 1, then -2, so the fourth hit bursts the fighter only if no
		// regenTime gap came between hits.
		StopCoroutine("Regen");
		health -= incoming;
		transform.localScale += new Vector3(growthRate, growthRate, 0);
		if (health <= 0)
		{
			GameObject myEmpty = (GameObject)Instantiate(stuffed, transform.position, Quaternion.identity);
		 	foreach (SpriteRenderer skin in myEmpty.GetComponent<SpriteRendererController>().mySkin)
            {
                skin.color = myColors.mySkin[0].color;
            }
 
            foreach (SpriteRenderer clothes in myEmpty.GetComponent<SpriteRendererController>().myClothes)
            {
                clothes.color = myColors.myClothes[0].color;
            }

            foreach (SpriteRenderer pants in myEmpty.GetComponent<SpriteRendererController>().myPants)
            {
                pants.color = myColors.myPants[0].color;
            }

			Instantiate(puke, pukeHole.position, Quaternion.identity);

			Camera.main.GetComponent<Rounds_Controller>().subtractFighter();
			Destroy(this.gameObject);
		}
		StartCoroutine("Invincible");
		StartCoroutine("Regen");
		}
	}

	IEnumerator Regen ()
	{
		yield return new WaitForSeconds(regenTime);
		transform.localScale = new Vector3(1,1,1);
		Instantiate(puke, pukeHole.position, Quaternion.identity);
		health = fullHealth;
	}

	IEnumerator Invincible ()
	{
		canGetHurt = false;
		yield return new WaitForSeconds(recoveryTime);
		canGetHurt = true;
	}
}
