/*
 * Moves the player by rigidbody from the input axes while shared health is positive and turns it
 * to one of eight fixed headings from the WASD keys. With no key held every constraint is frozen;
 * any key restores only frozen rotation. Once health reaches zero, Die plays the death animation,
 * ends the round through GameManager.Defeat after 1.5 s and removes the player a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerCont : MonoBehaviour
{
    private Rigidbody rb;
    public float speed;
    public Animator anim;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        float horizontal = Input.GetAxis("Horizontal");
        float vertical = Input.GetAxis("Vertical");

        // The axes are not normalised, so with both at 1 the step is about 1.41 times a straight
        // one.
        Vector3 direction = new Vector3(horizontal, 0, vertical);
        if (GameManager.health > 0)
        {
            rb.MovePosition(rb.position + direction * speed * Time.deltaTime);
        }

        // Only the first held key in W, S, D, A order sets the heading here, so W with S faces
        // forward.
        if (Input.GetKey(KeyCode.W))
        {
            transform.eulerAngles = new Vector3(0, 0, 0);
            // Clearing then freezing rotation lifts the FreezeAll set when idle while keeping the
            // body upright.
            rb.constraints = RigidbodyConstraints.None;
            rb.constraints = RigidbodyConstraints.FreezeRotation;
            anim.SetBool("Walking", true);
        }
        else if (Input.GetKey(KeyCode.S))
        {
            transform.eulerAngles = new Vector3(0, 180, 0);
            anim.SetBool("Walking", true);
            rb.constraints = RigidbodyConstraints.None;
            rb.constraints = RigidbodyConstraints.FreezeRotation;
        }
        else if (Input.GetKey(KeyCode.D))
        {
            transform.eulerAngles = new Vector3(0, 90, 0);
            anim.SetBool("Walking", true);
            rb.constraints = RigidbodyConstraints.None;
            rb.constraints = RigidbodyConstraints.FreezeRotation;

        }
        else if (Input.GetKey(KeyCode.A))
        {
            transform.eulerAngles = new Vector3(0, -90, 0);
            anim.SetBool("Walking", true);
            rb.constraints = RigidbodyConstraints.None;
            rb.constraints = RigidbodyConstraints.FreezeRotation;
        }
        else
        {
            anim.SetBool("Walking", false);
            // With no key held, position and rotation freeze, so the body neither slides nor tips
            // when input stops.
            rb.constraints = RigidbodyConstraints.FreezeAll;
        }
        // These run after the single-key chain and override it: W with D ends at 45 degrees.
        if(Input.GetKey(KeyCode.W) && Input.GetKey(KeyCode.D))
        {
            transform.eulerAngles = new Vector3(0, 45, 0);
        }
        if (Input.GetKey(KeyCode.W) && Input.GetKey(KeyCode.A))
        {
            transform.eulerAngles = new Vector3(0, -45, 0);
        }
        if (Input.GetKey(KeyCode.S) && Input.GetKey(KeyCode.D))
        {
            transform.eulerAngles = new Vector3(0, 135, 0);
        }
        if (Input.GetKey(KeyCode.S) && Input.GetKey(KeyCode.A))
        {
            transform.eulerAngles = new Vector3(0, -135, 0);
        }
        if(GameManager.health <= 0)
        {
            StartCoroutine(Die());
        }
    }
    IEnumerator Die()
    {
        anim.SetBool("Dead", true);
        yield return new WaitForSeconds(1.5f);
        FindObjectOfType<GameManager>().Defeat();
        Destroy(gameObject, 1);
    }
}
