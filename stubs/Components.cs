// Stand-in for the Unity engine: the built-in components the game scripts use (2D physics, sprites,
// lights, sound, the animator, UI text) and SceneManager. Only the members the scripts call,
// plus the inspector values the example sets.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Moved by the host each frame by its velocity; drag slows it as Unity's does.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        public float mass = 1;
        public float drag;

        /// <summary>Changes the velocity by force / mass x deltaTime; a kinematic body ignores it.</summary>
        public void AddForce(Vector2 force)
        {
            if (!isKinematic) velocity += force * (Time.deltaTime / mass);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        /// <summary>The other side's collider.</summary>
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    /// <summary>A blank placeholder sprite: what shows is whether it is drawn, and how.</summary>
    public class SpriteRenderer : Behaviour
    {
        public bool flipX;
        public int sortingOrder;
        public Color color = new Color(1, 1, 1, 1);

        internal override string Show() => !enabled ? "sprite hidden"
            : $"sprite{(flipX ? " flipX" : "")} order={sortingOrder} alpha={color.a:0.##}";
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
        public float spotAngle = 30;

        internal override string Show() => $"light intensity={intensity:0.##} spotAngle={spotAngle:0.#}";
    }

    /// <summary>Playing prints a line naming the sound's object.</summary>
    public class AudioSource : Behaviour
    {
        public void Play() => Host.Say("sound " + gameObject.name);
    }

    /// <summary>Holds the parameters the scripts set; there is no state machine to consume a trigger.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly List<string> triggers = new List<string>();

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out var v) ? v : 0;
        public void SetTrigger(string name) => triggers.Add(name);

        internal override string Show() => "animator " + string.Join(" ", floats.Select(p => $"{p.Key}={p.Value:0.##}"))
            + (triggers.Count > 0 ? " triggers=" + string.Join(",", triggers) : "");
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;

        internal override string Show() => enabled ? $"text \"{text}\"" : null;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Clears the scene and builds the named one at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Host.next = sceneName;
    }
}
