// Stand-in for the Unity engine (UnityEngine): the player loop that hosts the scripts (Engine, a
// stand-in-only class for the example and tests), Time, Input, Debug, Application and Screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's part: the scene's objects and the frames that run them.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();
        static float fixedTime;
        static int frameCount;

        /// <summary>Every error logged since the last Reset.</summary>
        public static readonly List<string> Errors = new List<string>();

        /// <summary>Empties the scene and starts time, input, layers, physics and saved data anew.</summary>
        public static void Reset()
        {
            foreach (GameObject o in objects.ToArray())
                DestroyNow(o);
            objects.Clear();
            pendingDestroys.Clear();
            routines.Clear();
            Errors.Clear();
            Time.time = fixedTime = 0f;
            frameCount = 0;
            Input.Clear();
            Physics.Clear();
            LayerMask.Clear();
            CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.Clear();
        }

        /// <summary>Keeps an object out of the scene, as a prefab that Instantiate copies.</summary>
        public static GameObject Prefab(GameObject o)
        {
            o.prefab = true;
            return o;
        }

        public static void Run(float seconds)
        {
            for (float end = Time.time + seconds - Time.frameDeltaTime / 2f; Time.time < end;)
                Frame();
        }

        /// <summary>One frame: Start, fixed steps, Update, coroutines, animation and audio, OnGUI, destroys.</summary>
        public static void Frame()
        {
            frameCount++;
            Time.deltaTime = Time.frameDeltaTime;
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour b in Behaviours().Where(b => !b.started).ToList())
            {
                b.started = true;
                Call(b, "Start");
            }
            while (fixedTime + Time.fixedDeltaTime <= Time.time + 1e-4f)
            {
                fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                Time.deltaTime = Time.frameDeltaTime;
            }
            Broadcast("Update");
            foreach (Routine r in routines.ToArray())
            {
                // Coroutines end here only when their owner or its object is destroyed, so those
                // of an inactive object keep running, whereas Unity stops them when the object is
                // deactivated.
                if (r.owner.destroyed || r.owner.gameObject.destroyed)
                    routines.Remove(r);
                else if (r.frame < frameCount && Time.time >= r.resumeAt - 1e-4f && !Advance(r))
                    routines.Remove(r);
            }
            foreach (Component c in Components().ToList())
            {
                (c as Animation)?.Advance(Time.deltaTime);
                (c as AudioSource)?.Advance(Time.deltaTime);
            }
            GUI.Clear();
            // OnGUI runs once a frame here, whereas Unity calls it several times a frame, at least
            // once for layout and once for repaint.
            Broadcast("OnGUI");
            foreach (Object o in pendingDestroys.ToArray())
                DestroyNow(o);
            pendingDestroys.Clear();
            Input.EndFrame();
        }

        internal static IEnumerable<GameObject> Active() => objects.Where(o => o.activeInHierarchy);
        internal static IEnumerable<Component> Components() => Active().SelectMany(o => o.components).Where(c => !c.destroyed);
        static IEnumerable<MonoBehaviour> Behaviours() => Components().OfType<MonoBehaviour>().Where(b => b.enabled);

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Behaviours().ToList())
            {
                if (!b.destroyed && b.started && b.gameObject.activeInHierarchy)
                    Call(b, message);
            }
        }

        /// <summary>
        /// Calls the named method, public or not, of the component; one with no parameter is called
        /// without the value, and a number is converted to the parameter's number type. A method that
        /// returns IEnumerator starts as a coroutine. An exception is logged, as Unity does.
        /// </summary>
        internal static bool Call(Component target, string name, object value = null, bool hasValue = false)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && list.All(o => o.GetBaseDefinition() != m.GetBaseDefinition())).ToList());
                methods[(type, name)] = found = list.ToArray();
            }
            MethodInfo method = found.FirstOrDefault(m => m.GetParameters().Length == (hasValue ? 1 : 0)) ?? found.FirstOrDefault();
            if (method == null)
                return false;
            ParameterInfo[] parameters = method.GetParameters();
            try
            {
                object result = method.Invoke(target, parameters.Length == 0 ? null : new[] { Convert(value, parameters[0].ParameterType) });
                if (result is IEnumerator routine)
                    StartCoroutine((MonoBehaviour)target, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
            return true;
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value) || !(value is IConvertible) || !type.IsPrimitive)
                return value;
            if (type != typeof(float) && type != typeof(double) && (value is float || value is double))
                value = Math.Truncate(System.Convert.ToDouble(value));
            return System.Convert.ChangeType(value, type);
        }

        sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public float resumeAt;
        }

        /// <summary>Runs to the first yield at once: null waits a frame, WaitForSeconds(t) waits t seconds.</summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            if (Advance(r))
                routines.Add(r);
            return new Coroutine();
        }

        static bool Advance(Routine r)
        {
            bool more;
            try
            {
                more = r.body.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
            if (more)
            {
                r.frame = frameCount;
                // Any yielded value other than WaitForSeconds waits one frame here, whereas in
                // Unity yielding a Coroutine waits until that coroutine finishes.
                r.resumeAt = r.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
            }
            return more;
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        internal static void Destroy(Object obj)
        {
            if (obj && !pendingDestroys.Contains(obj))
                pendingDestroys.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject o)
            {
                o.transform.parent = null;
                foreach (Transform child in o.transform.children.ToArray())
                    DestroyNow(child.gameObject);
                foreach (Component c in o.components)
                {
                    // OnDestroy is called here even on an object that was never active, whereas
                    // Unity calls it only on objects that have been active.
                    if (c is MonoBehaviour)
                        Call(c, "OnDestroy");
                    c.destroyed = true;
                }
                objects.Remove(o);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour)
                    Call(c, "OnDestroy");
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        /// <summary>Copies an object with its components and children into the scene; references
        /// within the copied tree are pointed at the copies.</summary>
        internal static GameObject Copy(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            copy.prefab = false;
            foreach (Component c in map.Values.OfType<Component>())
            {
                for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    {
                        if (f.GetValue(c) is Object value && map.TryGetValue(value, out Object mapped))
                            f.SetValue(c, mapped);
                    }
                }
            }
            // Awake is called here on every copied MonoBehaviour, even on an inactive copy,
            // whereas Unity calls it only once the object is active.
            foreach (Component c in map.Values.OfType<MonoBehaviour>())
                Call(c, "Awake");
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map, Transform parent = null)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component c in original.components.Skip(1))
            {
                // MemberwiseClone copies every field, private ones included, and shares arrays and
                // lists with the original, whereas Unity's Instantiate copies serialized fields
                // and duplicates serialized arrays.
                var clone = (Component)typeof(object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, null);
                if (clone is MonoBehaviour b)
                    b.started = false;
                copy.Attach(clone);
                map[c] = clone;
            }
            foreach (Transform child in original.transform.children)
                CopyTree(child.gameObject, map, copy.transform);
            return copy;
        }
    }

    public static class Time
    {
        /// <summary>The length of a frame (stand-in only; 0.02 s unless set).</summary>
        public static float frameDeltaTime = 0.02f;
        public static float deltaTime { get; internal set; } = 0.02f;
        public static float time { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
    }

    public enum KeyCode { LeftShift, RightShift }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> held = new HashSet<string>(), heldLastFrame = new HashSet<string>();
        public static int touchCount;

        /// <summary>
        /// An axis that was never set gives 0 here, whereas Unity throws an ArgumentException for
        /// an axis that is not set up.
        /// </summary>
        public static float GetAxisRaw(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetButtonDown(string buttonName) => held.Contains(buttonName) && !heldLastFrame.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => !held.Contains(buttonName) && heldLastFrame.Contains(buttonName);
        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());

        /// <summary>The device's side (stand-in only): an axis's value.</summary>
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        /// <summary>The device's side (stand-in only): a button or a key (by its KeyCode name) held or let go.</summary>
        public static void SetButton(string name, bool down)
        {
            if (down)
                held.Add(name);
            else
                held.Remove(name);
        }

        internal static void EndFrame() { heldLastFrame = new HashSet<string>(held); }

        internal static void Clear()
        {
            axes.Clear();
            held.Clear();
            heldLastFrame.Clear();
            touchCount = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message)
        {
            Engine.Errors.Add(message?.ToString());
            Console.WriteLine("Error: " + message);
        }
    }

    public enum RuntimePlatform { OSXEditor, LinuxPlayer }

    public static class Application
    {
        /// <summary>
        /// This is a fixed, settable field here, whereas in Unity it gives the name of the loaded
        /// level.
        /// </summary>
        [Obsolete("Use SceneManager.GetActiveScene().name instead.")]
        public static string loadedLevelName = "";
        /// <summary>
        /// This is a fixed field here, whereas Unity reports the platform the program runs on.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed, settable fields here, whereas Unity's Screen reports the real window
        /// size through read-only properties.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;
    }
}
