// Stand-in for the Unity engine (UnityEngine): animation, audio, the camera, the immediate-mode
// GUI, renderers and gizmos. Nothing is drawn or heard: clips keep their time, sources their
// playing state, and the GUI records what it would draw for the frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }

    public sealed class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode;

        /// <summary>A blank placeholder of a clip, with its name and length (stand-in only).</summary>
        public AnimationClip(string name, float length, WrapMode wrapMode = WrapMode.Default)
        {
            this.name = name;
            this.length = length;
            this.wrapMode = wrapMode;
        }
    }

    public sealed class AnimationState
    {
        public float speed = 1f;
        public float time;
        public float length;
        public WrapMode wrapMode;
        internal bool playing;
    }

    public sealed class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip;

        /// <summary>The editor's part: puts a clip in the component's list.</summary>
        public void AddClip(AnimationClip clip, string newName)
        {
            states[newName] = new AnimationState { length = clip.length, wrapMode = clip.wrapMode };
        }

        public AnimationState this[string name] => states.TryGetValue(name, out AnimationState s) ? s : null;

        /// <summary>Plays the clip and stops the others; one already playing keeps its time.</summary>
        public void CrossFade(string animation)
        {
            AnimationState state = states[animation];
            foreach (AnimationState other in states.Values.Where(s => s != state && s.playing))
            {
                other.playing = false;
                other.time = 0f;
            }
            if (!state.playing)
            {
                state.playing = true;
                state.time = 0f;
            }
        }

        public bool IsPlaying(string name) => this[name]?.playing == true;

        internal void Advance(float dt)
        {
            foreach (AnimationState s in states.Values.Where(s => s.playing))
            {
                s.time += dt * s.speed;
                if (s.time < s.length)
                    continue;
                if (s.wrapMode == WrapMode.Loop)
                    s.time = s.length > 0f ? s.time % s.length : 0f;
                else if (s.wrapMode != WrapMode.ClampForever)
                {
                    s.playing = false;
                    s.time = 0f;
                }
            }
        }
    }

    public sealed class AudioClip : Object
    {
        public float length;

        /// <summary>A blank placeholder of a sound, with its name and length (stand-in only).</summary>
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }
        float time;

        public void Play()
        {
            isPlaying = clip != null;
            time = 0f;
        }

        public void Stop() { isPlaying = false; }

        internal void Advance(float dt)
        {
            time += dt;
            if (isPlaying && !loop && time >= clip.length)
                isPlaying = false;
        }
    }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main => Engine.Components().OfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

        /// <summary>Pixels from the bottom left of the screen; z is the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = local.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float halfWidth = halfHeight * Screen.width / Screen.height;
            return new Vector3(Screen.width / 2f * (1f + local.x / halfWidth), Screen.height / 2f * (1f + local.y / halfHeight), local.z);
        }
    }

    public static class GUI
    {
        static readonly Stack<Vector2> groups = new Stack<Vector2>();
        static Vector2 offset;

        /// <summary>What was drawn in this frame's OnGUI, in screen pixels (stand-in only: the screen).</summary>
        public static readonly List<(Rect rect, Texture image)> Drawn = new List<(Rect, Texture)>();

        public static void BeginGroup(Rect position)
        {
            groups.Push(offset);
            offset = new Vector2(offset.x + position.x, offset.y + position.y);
        }

        public static void EndGroup() { offset = groups.Pop(); }

        public static void DrawTexture(Rect position, Texture image)
        {
            Drawn.Add((new Rect(position.x + offset.x, position.y + offset.y, position.width, position.height), image));
        }

        internal static void Clear()
        {
            Drawn.Clear();
            groups.Clear();
            offset = new Vector2(0f, 0f);
        }
    }

    public sealed class Shader : Object
    {
        /// <summary>A placeholder of a shader, by name (stand-in only).</summary>
        public Shader(string name) { this.name = name; }
    }

    public sealed class Material : Object
    {
        public Shader shader;
    }

    public sealed class Renderer : Component
    {
        public Material[] materials = new Material[0];
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
