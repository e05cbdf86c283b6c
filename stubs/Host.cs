// Stand-in for the Unity engine: the host that runs the scripts. It builds the registered scenes,
// runs the frame loop as Unity does (Awake, Start, 2D contacts, Update, then destroys and scene
// loads at the end of the frame) and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Scene builders by name, for SceneManager.LoadScene.</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        /// <summary>Every line printed while running: logs and sounds, with the frame number.</summary>
        public static readonly List<string> Said = new List<string>();
        public static bool quit;
        public static int frame;

        internal static List<GameObject> scene = new List<GameObject>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static string next;
        static HashSet<(CircleCollider2D, CircleCollider2D)> contacts = new HashSet<(CircleCollider2D, CircleCollider2D)>();

        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Clears the scene, builds the named one and wakes it.</summary>
        public static void Load(string name)
        {
            scene = new List<GameObject>();
            contacts.Clear();
            doomed.Clear();
            next = null;
            Scenes[name]();
            Wake();
        }

        /// <summary>Sets a serialized field by name, as the scene loader does.</summary>
        public static void Set(Object target, string field, object value) =>
            target.GetType().GetField(field, Members).SetValue(target, value);

        /// <summary>Takes an object out of the scene, to serve as a prefab for Instantiate.</summary>
        public static T Prefab<T>(T component) where T : Component
        {
            Remove(component.gameObject);
            return component;
        }

        /// <summary>
        /// Runs one frame. Words such as Horizontal1=-1 set an axis; any other word is a button or
        /// key pressed in this frame.
        /// </summary>
        public static void Frame(string input)
        {
            frame++;
            Input.axes.Clear();
            Input.pressed.Clear();
            foreach (var word in input.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                var pair = word.Split('=');
                if (pair.Length == 2) Input.axes[pair[0]] = float.Parse(pair[1], CultureInfo.InvariantCulture);
                else Input.pressed.Add(word);
            }

            Wake();
            foreach (var b in Behaviours())
                if (b.enabled && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            Physics();
            foreach (var b in Behaviours())
                if (b.enabled && b.started && b.gameObject.activeInHierarchy) Call(b, "Update");

            foreach (var go in doomed.OfType<GameObject>())
            {
                go.destroyed = true;
                go.transform.SetParent(null);
                Remove(go);
            }
            doomed.Clear();
            if (next != null) Load(next);
        }

        /// <summary>A line for each active object: its position and what a player sees of it.</summary>
        public static string Screen()
        {
            var text = new StringBuilder();
            foreach (var go in Live())
            {
                text.Append(go.name).Append(' ').Append((Vector2)go.transform.position);
                foreach (var shown in go.components.Select(c => c.Show()).Where(s => s != null))
                    text.Append(" | ").Append(shown);
                text.AppendLine();
            }
            return text.ToString();
        }

        internal static void Say(string what)
        {
            var line = $"frame {frame}: {what}";
            Said.Add(line);
            Console.WriteLine(line);
        }

        internal static List<GameObject> Live() => scene.Where(g => g.activeInHierarchy).ToList();

        static List<MonoBehaviour> Behaviours() => Live().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();

        /// <summary>Awake, once, for the behaviours of objects that are active for the first time.</summary>
        internal static void Wake()
        {
            foreach (var b in Behaviours())
                if (!b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
        }

        static void Call(Component c, string message, params object[] args) =>
            c.GetType().GetMethod(message, Members)?.Invoke(c, args);

        static void Remove(GameObject go)
        {
            scene.Remove(go);
            foreach (var child in go.transform.children) Remove(child.gameObject);
        }

        /// <summary>
        /// Moves the bodies, then sends the contacts that began or ended: trigger messages where
        /// either side is a trigger, collision messages otherwise, to both sides.
        /// </summary>
        static void Physics()
        {
            var live = Live().SelectMany(g => g.components).ToList();
            foreach (var body in live.OfType<Rigidbody2D>())
            {
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
                body.velocity = body.velocity * (1 / (1 + body.drag * Time.deltaTime));
            }

            var colliders = live.OfType<CircleCollider2D>().Where(c => c.enabled).ToList();
            var now = new HashSet<(CircleCollider2D, CircleCollider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    var a = colliders[i];
                    var b = colliders[j];
                    var gap = ((Vector2)(a.transform.position - b.transform.position)).magnitude;
                    if (a.gameObject != b.gameObject && gap < a.radius + b.radius) now.Add((a, b));
                }
            var begun = now.Where(p => !contacts.Contains(p)).ToList();
            var ended = contacts.Where(p => !now.Contains(p)).ToList();
            contacts = now;
            foreach (var p in begun) Contact(p, "Enter");
            foreach (var p in ended) Contact(p, "Exit");
        }

        static void Contact((CircleCollider2D a, CircleCollider2D b) pair, string phase)
        {
            var trigger = pair.a.isTrigger || pair.b.isTrigger;
            Send(pair.a.gameObject, pair.b, trigger, phase);
            Send(pair.b.gameObject, pair.a, trigger, phase);
        }

        static void Send(GameObject to, Collider2D other, bool trigger, string phase)
        {
            if (to.destroyed) return;
            object arg = trigger ? other : new Collision2D { collider = other };
            foreach (var c in to.components.ToList())
                Call(c, (trigger ? "OnTrigger" : "OnCollision") + phase + "2D", arg);
        }
    }
}
