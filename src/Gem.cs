/*
 * Ends the round through GameManager.Defeat when an Enemy-tagged collider enters.
 */
using UnityEngine;

public class Gem : MonoBehaviour
{
    public GameManager gm;
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Enemy")
            gm.Defeat();
    }
}
