/*
 * Walks an enemy forward until it reaches a turret, then damages that turret on a repeating timer
 * until it is gone. OnTriggerStay keeps halt set while touching a Turretsite, and Update clears it
 * along with the Hit animation once the turret is destroyed. At zero health the enemy leaves a
 * ragdoll and adds a kill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemycon : MonoBehaviour
{
    private Rigidbody rb;
    public float speed;
    public float health;

    bool halt;
    public Animator anim;
    public GameObject ragdoll;

    GameObject turret;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
    }
    void Update()
    {

        // Once spawning stops, each enemy still present is removed after four seconds.
        if (!Spawner.spawning)
            Destroy(gameObject, 4);

        if (health <= 0)
        {
          Instantiate(ragdoll, transform.position, transform.rotation);
            Destroy(gameObject);
           FindObjectOfType<AudioManager>().Play("Death");
            GameManager.kills++;
        }
        if(!halt)
        rb.MovePosition(transform.position + transform.forward * Time.deltaTime * speed);
        if(turret == null)
        {
            anim.SetBool("Hit", false);
            halt = false;
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Turretsite")
        {
            anim.SetBool("Hit", true);
            turret = other.transform.parent.gameObject;
            // Clearing older chains keeps one damage loop per enemy.
            StopAllCoroutines();

            StartCoroutine(hit());
        }
        if (other.gameObject.tag == "Reroute")
        {
            transform.LookAt(GameObject.Find("Heal pad").transform);
        }
    }
    void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "Turretsite")
        {
            halt = true;
        }
    }
    IEnumerator hit()
    {
        yield return new WaitForSeconds(1);
        if(turret != null)
        {
            turret.GetComponent<Shoot>().health -= 20;
           FindObjectOfType<AudioManager>().Play("Hit");
        }
        // Hits repeat 1.6 s apart: 0.6 s here plus the next call's first 1 s wait.
        if (halt)
        {
            yield return new WaitForSeconds(0.6f);
            StartCoroutine(hit());
        }
    }
}
