/*
 * Runs a round. Other scripts read and set the static health, drain and fill flags and kills, and
 * Update turns them into health change, heal effects and the low-health warning. Play starts from
 * Start when startbool is off, or from Startgame otherwise. A self-restarting coroutine counts
 * survival time until Defeat, which also saves a best time to PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public GameObject healparticle;
    public static bool drain = false;
    public static bool fill = false;
    public GameObject Player;
    public bool startbool;

    public static float health = 100;
    public GameObject cameras;
    public Animator anim;

    public TextMeshProUGUI killtext;
    public TextMeshProUGUI timetext;

    bool defeated;

    public static int kills;

    public TextMeshProUGUI defmin;
    public TextMeshProUGUI defsec;
    public TextMeshProUGUI highmin;
    public TextMeshProUGUI highsec;


    int timesec;
    int timemin;

    public int highscoremin;
    public int highscoresec;

    public Animator hp;

    public Slider audioslider;
    void Start()
    {
        audioslider.value = PlayerPrefs.GetFloat("Audiolevel");
        // Static fields keep their values across scene loads, so each round resets them here.
        health = 100;
        anim.SetBool("Defeat", false);
        kills = 0;
        FindObjectOfType<AudioManager>().Play("Main");
        FindObjectOfType<AudioManager>().Stop("Defeat");

        drain = false;
        fill = false;
        // With startbool set, the menu animation and a fixed camera pose wait for Startgame;
        // otherwise timing and spawning begin at once.
        if (startbool)
        {
            anim.SetBool("Startable", true);
            cameras.transform.position = new Vector3(5.3074f, 6.7053f, 30.239f);
        }
        else
        {
            StartCoroutine(starttimer());
            Spawner.spawning = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.P))
        {
            drain = true;
        }

        if (drain)
        {
            // Drain checks before subtracting, so health can end one step below zero.
            if (health > 0)
            {
                health -= 10 * Time.deltaTime;
            }
        }
        if(fill)
        {
            // Filling stops near 85 with a small overshoot: 84.9 plus 15 × 0.02 in a 0.02 s frame
            // gives 85.2.
            if(health <85)
            {
                healparticle.SetActive(true);
                health += 15 * Time.deltaTime;
            }
            else
                healparticle.SetActive(false);
        }
        else
            healparticle.SetActive(false);
        // D2 pads to two digits, so 7 kills show as Kills:07.
        killtext.text = "Kills:" + kills.ToString("D2");


        if (health < 20)
        {
            // The Warning flag guard plays the sound once when health falls below 20; at exactly
            // 20 neither branch changes anything.
            if(!hp.GetBool("Warning"))
            {
                hp.SetBool("Warning", true);
                FindObjectOfType<AudioManager>().Play("Warning");
            }
        }
        if(health>20)
        {
            hp.SetBool("Warning", false);
            FindObjectOfType<AudioManager>().Stop("Warning");
        }
    }
    public void Startgame()
    {
        anim.SetBool("Start", true);
        Spawner.spawning = true;
        FindObjectOfType<AudioManager>().Play("Button");
        StartCoroutine(starttimer());
    }
    public void Instructions()
    {
        anim.SetBool("Ins", true);
        FindObjectOfType<AudioManager>().Play("Button");
    }
    public void Back()
    {
        anim.SetBool("Ins", false);
        FindObjectOfType<AudioManager>().Play("Button");
    }
    IEnumerator starttimer()
    {
        // Each call schedules the next one, so setting defeated ends the chain at the next tick.
        if (!defeated)
        {
            // Every tick waits one second; after 59 seconds the next tick rolls over to the next
            // minute.
            yield return new WaitForSeconds(1);
            if (timesec < 59)
            {
                timesec++;
            }
            else
            {
                timemin++;
                timesec = 0;
            }
            StartCoroutine(starttimer());
            timetext.text = "Time: " + timemin.ToString("D2") + ":" + timesec.ToString("D2");
        }
    }
    public void Defeat()
    {
        // Later calls do nothing, so repeated calls from the player death or the gem end the round
        // once.
        if (!defeated)
        {
            FindObjectOfType<AudioManager>().Stop("Warning");
            FindObjectOfType<AudioManager>().Stop("Main");
            FindObjectOfType<AudioManager>().Play("Defeat");
            anim.SetBool("Defeat", true);
            defeated = true;
            Spawner.spawning = false;

            //Text for finishing site
            defmin.text = timemin.ToString("D2") + " Minutes";
            defsec.text = timesec.ToString("D2") + " Seconds";


            //Text for highscore
            if (timemin >= PlayerPrefs.GetInt("Highscoremin"))
            {
                // Minutes compare first, seconds only on a tie: against a stored 02:30, a 02:45 or
                // 03:00 run is saved and 01:59 is not; unset keys read as 0.
                if (timemin == PlayerPrefs.GetInt("Highscoremin"))
                {
                    if (timesec > PlayerPrefs.GetInt("Highscoresec"))
                    {
                        PlayerPrefs.SetInt("Highscoresec", timesec);
                        PlayerPrefs.SetInt("Highscoremin", timemin);
                    }
                }
                else
                {
                    PlayerPrefs.SetInt("Highscoresec", timesec);
                    PlayerPrefs.SetInt("Highscoremin", timemin);
                }
            }
            highmin.text = PlayerPrefs.GetInt("Highscoremin").ToString("D2") + " Minutes";
            highsec.text = PlayerPrefs.GetInt("Highscoresec").ToString("D2") + " Seconds";
        }
    }
    public void Restart()
    {
        // Start reads this value back into the slider after the reload.
        PlayerPrefs.SetFloat("Audiolevel", audioslider.value);
        SceneManager.LoadScene(0);
    }
}
