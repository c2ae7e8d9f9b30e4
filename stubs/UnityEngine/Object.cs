// Stand-in for the Unity engine: objects, components and transforms, with only the members that the
// game's scripts call. The frame loop that runs them is in Host.cs.
using System.Collections;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) => o is null || o.destroyed;
        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => a is null || b is null ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        internal Object Copy() => (Object)MemberwiseClone();

        public static void Destroy(Object obj, float t = 0) => Host.Destroy(obj, t);
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => Host.Instantiate(original, position, rotation);
        public static T[] FindObjectsOfType<T>() where T : Object => Host.Scene().SelectMany(g => g.components).OfType<T>().ToArray();
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        /// <summary>
        /// A component passed here throws InvalidCastException, whereas Unity applies the call to
        /// that component's root GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new();
        internal bool active = true, prefab, kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Only the flag changes here; the OnEnable and OnDisable messages that Unity sends are not
        /// called.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T AddComponent<T>() where T : Component, new()
        {
            // Awake is not called here, unlike Unity; the next Host.Frame calls it.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
        /// <summary>
        /// Unlike Unity, a path containing '/' is not resolved; only an exact name matches.
        /// </summary>
        public static GameObject Find(string name) => Host.Scene().FirstOrDefault(g => g.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public void StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Host.StopCoroutines(this);
        public static void print(object message) => Debug.Log(message);
    }

    /// <summary>Children follow their parent's position; rotations are kept apart.</summary>
    public class Transform : Component
    {
        Transform parentTransform;
        Vector3 localPosition, euler;

        public Transform parent
        {
            get => parentTransform;
            set { var keep = position; parentTransform = value; position = keep; }
        }
        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }
        public Quaternion rotation { get => Quaternion.Euler(euler.x, euler.y, euler.z); set => euler = value.eulerAngles; }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => euler = value; }
        public Vector3 forward
        {
            get
            {
                float pitch = euler.x * MathF.PI / 180, yaw = euler.y * MathF.PI / 180;
                return new Vector3(MathF.Sin(yaw) * MathF.Cos(pitch), -MathF.Sin(pitch), MathF.Cos(yaw) * MathF.Cos(pitch));
            }
        }
        // Space.World is the only space that the scripts move in.
        public void Translate(float x, float y, float z, Space relativeTo) => position += new Vector3(x, y, z);
        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition)
        {
            var d = worldPosition - position;
            euler = new Vector3(-MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)) * 180 / MathF.PI, MathF.Atan2(d.x, d.z) * 180 / MathF.PI, 0);
        }
    }
}
