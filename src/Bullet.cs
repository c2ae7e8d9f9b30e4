/*
 * Moves the bullet along world Z each physics step and, on hitting an Enemy-tagged trigger, takes
 * 50 health from its Enemycon and removes itself.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float bulletspeed;

    public Rigidbody rb;
    private void FixedUpdate()
    {
        Destroy(gameObject, 6);
        transform.Translate(0, 0, bulletspeed * Time.deltaTime, Space.World);
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Enemy")
        {
           other.GetComponent<Enemycon>().health -= 50;
            Destroy(gameObject);
        }
    }
}
