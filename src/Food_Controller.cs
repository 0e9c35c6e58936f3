/*
 * Drives a thrown food item: its collider switches on only after cTime seconds, and after lifeTime
 * seconds it becomes collectable. Until then, touching a Health object deals damage; once
 * collectable, touching a ThrowFood holder adds food to it, and the item then flies to that holder
 * and is destroyed on arrival.
 */
using UnityEngine;
using System.Collections;

public class Food_Controller : MonoBehaviour {
	public float lifeTime, mSpeed, cTime;
	public int damage;

	public bool collectable;

	public Transform collector;

	// Use this for initialization
	void Start () {
		gameObject.GetComponent<BoxCollider2D>().enabled = false;
		StartCoroutine("WaitToCollide");
		StartCoroutine("WaitToGetCollected");
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator WaitToCollide()
	{
		yield return new WaitForSeconds(cTime);
		gameObject.GetComponent<BoxCollider2D>().enabled = true;
	}

	IEnumerator WaitToGetCollected()
	{
		yield return new WaitForSeconds(lifeTime);
		collectable = true;
	}

	/// <summary>
	/// Moves at most mSpeed units per second, one step per frame, and starts itself again after
	/// each yield; if the collector is destroyed midway, the item becomes collectable again where
	/// it stands.
	/// </summary>
	IEnumerator MoveToCollector()
	{
		if (collector != null)
		{
			if (transform.position != collector.position)
			{
				transform.position = Vector2.MoveTowards(transform.position, collector.position, mSpeed * Time.deltaTime);
			}
			else
			{
				Destroy(this.gameObject);
			}
			yield return null;
			StartCoroutine("MoveToCollector");
		}
		else
		{
			gameObject.GetComponent<BoxCollider2D>().enabled = true;
			collectable = true;
		}
	}
	
	void OnCollisionEnter2D(Collision2D coll)
	{
		if (collectable)
		{
			if (coll.gameObject.GetComponent<ThrowFood>())
			{
				collector = coll.transform;
				coll.gameObject.GetComponent<ThrowFood>().AddFood();
				StartCoroutine("MoveToCollector");
				gameObject.GetComponent<BoxCollider2D>().enabled = false;
				collectable = false;
			}
		}
		else if (coll.gameObject.GetComponent <Health>())
		{		
		coll.gameObject.GetComponent<Health>().DealWithHealth(damage);
		}
	}
}
