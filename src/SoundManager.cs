/*
 * Plays and stops named sounds from a list configured as Sound entries. Awake builds one
 * AudioSource per entry, routed to the first mixer group matching Master, on an object kept across
 * scene loads; a second manager is destroyed. FixedUpdate copies the volume slider to the mixer's
 * Volume parameter, finding the slider again from GameManager when it is missing.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;


[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip Clip;

    [Range(0f,1f)]
    public float volume;
    [Range(.1f, 3f)]
    public float pitch;
    public bool loop;

    [HideInInspector]
    public AudioSource Source;
}
public class AudioManager : MonoBehaviour
{
    public Sound[] sounds;

    public static AudioManager instance;

    public Slider volumeslider;
    public AudioMixer am;

    private void Start()
    {
        Play("Main");
    }
    private void FixedUpdate()
    {
        if(volumeslider != null)
        {
            am.SetFloat("Volume", volumeslider.value);
        }
        if (volumeslider == null)
        {
            // After a scene reload the old slider is gone, so the new scene's slider is picked up
            // here.
            volumeslider = FindObjectOfType<GameManager>().audioslider;
            print("find");
        }
    }
    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        if (instance == null)
            instance = this;
        else
        {
            Destroy(gameObject);
        }
        foreach(Sound s in sounds)
        {
            s.Source = gameObject.AddComponent<AudioSource>();
            s.Source.outputAudioMixerGroup = am.FindMatchingGroups("Master")[0];
            s.Source.clip = s.Clip;
            s.Source.volume = s.volume;
            s.Source.pitch = s.pitch;
            s.Source.loop = s.loop;
        }
    }
    public void Play (string name)
    {
        // Array.Find returns the first entry with that name, or null, which only logs a warning.
        Sound s = Array.Find(sounds, sound=> sound.name == name);
        if(s == null)
        {
            Debug.LogWarning("Cant find sound!");
            return;
        }
        s.Source.Play();
    }
    public void Stop(string name)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        if (s == null)
        {
            Debug.LogWarning("Cant find sound!");
            return;
        }
        s.Source.Stop();
    }
}
