/*
 * Draws a beam from beamsite to the turret the player stands beside and drives shared GameManager
 * flags from trigger contacts. Entering a Turretsite sets drain, starts the parent Shoot firing
 * and records its lightpoint; leaving undoes all three. Update grows the line only while a turret
 * is held and the renderer is on.
 */
using UnityEngine;

public class Charge : MonoBehaviour
{
    GameObject turret;
    public LineRenderer lineRenderer;
    public float speed = 1.0F;
    public float lineDrawSpeed;
    private float startTime;
    private float journeyLength;
    public GameObject beamsite;
    public GameObject beamparticle;
    private void Update()
    {
        if (turret != null && lineRenderer.enabled == true)
        {
            journeyLength = Vector3.Distance(beamsite.transform.position, turret.transform.position);

            // The beam tip advances at speed units per second from startTime; speed 1 over a
            // 4-unit gap gives fraction 0.5 after 2 s, and Lerp clamps past 1 so the tip then
            // stays on the turret.
            float distCovered = (Time.time - startTime) * speed;

            float fracJourney = distCovered / journeyLength;

            lineRenderer.SetPosition(0, beamsite.transform.position);
            lineRenderer.SetPosition(1, Vector3.Lerp(beamsite.transform.position, turret.transform.position, fracJourney));

            beamparticle.SetActive(true);
            beamparticle.transform.position = beamsite.transform.position;
            beamparticle.transform.LookAt(turret.transform.position);
        }
        else
            beamparticle.SetActive(false);
    }
    public void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Turretsite")
        {
            FindObjectOfType<AudioManager>().Play("Beam");
            startTime = Time.time;
            lineRenderer.enabled = true;
            GameManager.drain = true;
            turret = other.transform.parent.GetComponent<Shoot>().lightpoint;
            other.transform.parent.gameObject.GetComponent<Shoot>().shooting = true;
        }
        // Healthfill only toggles GameManager.fill, which GameManager uses to refill health below
        // 85.
        if(other.gameObject.tag == "Healthfill")
        {
            GameManager.fill = true;
        }
    }
    public void OnTriggerExit(Collider other)
    {
        if (other.gameObject.tag == "Turretsite")
        {
            FindObjectOfType<AudioManager>().Stop("Beam");
            turret = null;
            lineRenderer.enabled = false;
            GameManager.drain = false;
            other.transform.parent.gameObject.GetComponent<Shoot>().shooting = false;
        }
        if(other.gameObject.tag == "Healthfill")
        {
            GameManager.fill = false;
        }
    }
}
