/*
 * Throws food prefabs at a target, either on a player's left click or at random for an NPC. Start
 * picks which coroutine loop runs, and each loop restarts itself. A player throw needs ammo and
 * the canThrow flag, which it clears and FireRate sets again after fireRate seconds. The arm
 * sprite is shown only around a throw.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ThrowFood : MonoBehaviour
{
    public Transform target;
    public Transform hand;
    public SpriteRenderer arm;
    public GameObject food;
    public Text ammoText;
    public int ammo;
    public float NPCWaitTime;
    public float fireRate;
    public float tForce;
    public bool isPlayer, canThrow;
    // Start is called before the first frame update
    void Start()
    {
        canThrow = true;
        arm.enabled = false;
        if(isPlayer)
        {
            ammoText.text = ammo.ToString();
            // PlayerThrow checks input once, waits a frame, then starts a new copy of itself, so
            // it polls every frame.
            StartCoroutine("PlayerThrow");
        }
        else{
            StartCoroutine("NPCThrow");
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void AddFood() 
    {
        ammo++;
        if (isPlayer)
        {
            ammoText.text = ammo.ToString();
        }
    }
    /////////////////////////////////////////
    ///COROUTINES
    IEnumerator PlayerThrow()
    {
        if (Input.GetMouseButtonDown(0) && canThrow && ammo > 0)
        {
            arm.enabled = true;
            canThrow = false;

            Vector3 dir = target.position - transform.position;

            GameObject newThrow = (GameObject)Instantiate(food, hand.position, Quaternion.identity);
            // dir is not normalized, so a target 3 units away gets three times the impulse of one
            // 1 unit away.
            newThrow.GetComponent<Rigidbody2D>().AddForce(dir * tForce, ForceMode2D.Impulse);

            ammo--;
            if (isPlayer)
            {
                ammoText.text = ammo.ToString();
            }

            StartCoroutine("FireRate");
        }

        yield return null;
        StartCoroutine("PlayerThrow");
    }

    IEnumerator NPCThrow()
    {
        if (target != null)
        {
            // With int arguments the max is excluded, so rand is 0 or 1 and about half the cycles
            // throw.
            float rand = Random.Range(0, 2);

            if (rand == 1)
            {
                arm.enabled = true;
                Vector3 dir = target.position - transform.position;

                GameObject newThrow = (GameObject)Instantiate(food, hand.position, Quaternion.identity);
                newThrow.GetComponent<Rigidbody2D>().AddForce(dir * tForce, ForceMode2D.Impulse);
            }

            yield return new WaitForSeconds(0.2f);
            arm.enabled = false;
            yield return new WaitForSeconds(fireRate - 0.2f);
        }
      
        // This wait also runs after a target cycle, so one cycle lasts 2 × fireRate. With no
        // target the NPC just rechecks every fireRate.
        yield return new WaitForSeconds(fireRate);
        StartCoroutine("NPCThrow");
    }

    IEnumerator FireRate()
    {
        yield return new WaitForSeconds(fireRate);
        arm.enabled = false;
        canThrow = true;
    }
}
