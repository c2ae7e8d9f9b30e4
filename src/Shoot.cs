/*
 * Runs a turret that fires at the player while Charge holds shooting true. A rising edge of
 * shooting, tracked by gotit, starts one shootvoid chain; shooting false stops it and the
 * animation. The head yaws toward the player, a health bar shows only below full health, and at
 * zero health the turret explodes. Enemies lower health from outside.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Shoot : MonoBehaviour
{
    public Transform shootpoint;
    public float health = 100;
    public bool shooting;
    bool alreadyshooting;

    public GameObject modelhead; 

    public GameObject bulletprefab;
    public Transform target;
    bool gotit;

    public GameObject lightpoint;
    Vector3 targetPostition;

    public GameObject player;

    public Animator anim;
    public Image healthUI;
    public GameObject canvas;
    public GameObject explotionparticle;
    private void FixedUpdate()
    {
        if(healthUI.gameObject.activeInHierarchy)
       healthUI.fillAmount = health / 100;

        // The bar appears as soon as health differs from exactly 100.
        if(health == 100)
        {
            canvas.gameObject.SetActive(false);
        }
        else
            canvas.gameObject.SetActive(true);

        if (shooting)
        {
            if (gotit == false)
            {
                StopAllCoroutines();
                StartCoroutine(shootvoid());
                gotit = true;
            }
        }
        if (shooting == false)
        {
            StopAllCoroutines();
            gotit = false;
            anim.SetBool("Shoot", false);
        }
        if (shooting)
        {
            if(player != null)
            {
                modelhead.transform.LookAt(player.transform);
                // Keeps only the yaw, turned 180 degrees, so the head spins about the vertical
                // axis.
                modelhead.transform.eulerAngles = new Vector3(0, modelhead.transform.eulerAngles.y - 180, 0);
            }
        }
        // Once the player object is destroyed, firing stops and the beam sound is silenced.
        if (player == null)
        {
            shooting = false;
            FindObjectOfType<AudioManager>().Stop("Beam");
        }
        if (health <= 0)
        {
            Instantiate(explotionparticle, gameObject.transform.position, Quaternion.identity);
            FindObjectOfType<AudioManager>().Play("Explotion");
            Destroy(gameObject);
            // Destroy waits for the end of the frame; no later physics step may explode it again.
            enabled = false;
        }
    }
    IEnumerator shootvoid()
    {
        if (shooting == true)
        {
            anim.SetBool("Shoot", true);
            // The first shot comes 0.8 s after starting, then every 1.15 s: 0.35 s here plus the
            // next call's 0.8 s.
            yield return new WaitForSeconds(.8f);
            Instantiate(bulletprefab, shootpoint.position, modelhead.transform.rotation);
            FindObjectOfType<AudioManager>().Play("Shoot");
            yield return new WaitForSeconds(0.35f);
            StartCoroutine(shootvoid());
        }
    }
    void OnTriggerStay(Collider other)
    {
        if(other.gameObject.tag == "Enemy")
        {
            target = other.transform;
        }
    }
}
