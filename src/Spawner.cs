using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns one enemy per cycle at a random spawn point; the cycle gets shorter as the run goes on.
/// </summary>
public class Spawner : MonoBehaviour
{
    public Transform[] spawns;
    Transform spawnplace;

    public GameObject[] enemys;
    public static bool spawning = false;

    float rate = 10;
    bool started;

    // Start is called before the first frame update
    public void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // started keeps the loop at a single instance; it is never reset in this class.
        if (spawning == true && started == false)
        {
            StartCoroutine(spawn());
            started = true;
        }
    }
    IEnumerator spawn()
    {
        if(spawning == true)
        {
            // The wait is split around the spawn. Example: at rate 10, 5 s pass before the spawn
            // and 5 s after it.
            yield return new WaitForSeconds(rate / 2);
            spawnplace = spawns[Random.Range(0,spawns.Length)];
            Instantiate(enemys[Random.Range(0,enemys.Length)],spawnplace.position, spawnplace.rotation);
            yield return new WaitForSeconds(rate/2);
            // Shortening steps: 0.1 down to 9, 0.3 down to 7, 0.1 down to 2, then 0.01 per cycle
            // down to 1.
            if (rate > 9)
            {
                rate -= 0.1f;
            }
            else if (rate > 7)
            {
                rate -= 0.3f;
            }
            else if(rate > 2)
            {
                rate -= 0.1f;
            }
            else if(rate > 1)
            {
                rate -= 0.01f;
            }
            StartCoroutine(spawn());
        }
    }
}
