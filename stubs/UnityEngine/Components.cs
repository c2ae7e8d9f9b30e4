// Stand-in for the Unity engine: the physics, rendering, animation, audio, UI and scene members that
// the game's scripts call. They keep their state; nothing is drawn or heard.
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum RigidbodyConstraints { None = 0, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Stored but never applied. This Rigidbody also has no gravity or velocity, unlike
        /// Unity's.
        /// </summary>
        public RigidbodyConstraints constraints;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        internal abstract float Reach { get; }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override float Reach => radius;
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
    }

    public class LineRenderer : Component
    {
        public bool enabled = true;
        Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class Light : Behaviour
    {
        public Color color;
    }

    public class Material : Object
    {
        public Color color;
    }

    /// <summary>A blank placeholder: silence of the given length.</summary>
    public class AudioClip : Object
    {
        public float length = 1;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1;
        public bool loop;
        public AudioMixerGroup outputAudioMixerGroup;
        float end = -1;
        public void Play() => end = loop ? float.MaxValue : Time.time + (clip?.length ?? 0);
        public void Stop() => end = -1;
        public bool isPlaying => Time.time < end;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new();
        readonly AudioMixerGroup[] groups;
        public AudioMixer(params string[] groupNames) => groups = groupNames.Select(n => new AudioMixerGroup { name = n }).ToArray();
        /// <summary>
        /// Returns true and stores any name, whereas Unity returns false for a parameter the mixer
        /// does not expose.
        /// </summary>
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);
        public AudioMixerGroup[] FindMatchingGroups(string subPath) => groups.Where(g => g.name == subPath).ToArray();
    }
}

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        /// <summary>
        /// A bare field: unlike Unity's Slider, it has no clamping to a range and no onValueChanged
        /// event.
        /// </summary>
        public float value;
    }

    public class Image : MonoBehaviour
    {
        public float fillAmount = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Host.Load(sceneBuildIndex);
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}
