/*
 * Stand-in for Unity (UnityEngine's art and sound components): Animation, Animator, AudioSource, AudioListener,
 * LineRenderer, Light, ParticleSystem, Mesh, MeshFilter, Gizmos and Plane. Nothing renders or sounds: they keep
 * their values, and Animation/Animator step their placeholder states each frame. Only what src/ and the host call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimationBlendMode { Blend }

    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f;
        public float weight = 1f;
        public float time;
        public bool enabled;
        public AnimationBlendMode blendMode;
        public float length { get { return clip != null ? clip.length : 0f; } }
    }

    /// <summary>Legacy animation: named states with placeholder clips; a clip stops after its length.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        static readonly List<Animation> all = new List<Animation>();
        readonly List<AnimationState> states = new List<AnimationState>();

        public AnimationClip clip;

        public Animation() { all.Add(this); }

        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip });
            if (this.clip == null) this.clip = clip;
        }

        public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
        public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

        public bool isPlaying { get { return states.Any(s => s.enabled); } }

        public bool Play()
        {
            var s = states.FirstOrDefault(x => x.clip == clip);
            return s != null && Play(s.name);
        }
        public bool Play(string animation)
        {
            var s = this[animation];
            if (s == null) return false;
            foreach (var o in states) o.enabled = false;
            s.enabled = true;
            s.time = 0f;
            return true;
        }
        /// <summary>
        /// CrossFade ignores fadeLength in this stub and switches to the state at once, unlike
        /// Unity, which blends the weights over that time; a state already playing is left to run
        /// on.
        /// </summary>
        public void CrossFade(string animation, float fadeLength)
        {
            var s = this[animation];
            if (s == null || s.enabled) return;
            Play(animation);
        }
        public void Stop() { foreach (var s in states) s.enabled = false; }

        internal static void UpdateAll(float dt)
        {
            all.RemoveAll(a => a.destroyed);
            foreach (var a in all)
            {
                if (!a.enabledState) continue;
                foreach (var s in a.states.Where(x => x.enabled))
                {
                    s.time += dt * s.speed;
                    if (s.time >= s.length) s.enabled = false;
                }
            }
        }

        internal override void CopyFrom(Component original, Func<object, object> map)
        {
            var a = (Animation)original;
            foreach (var s in a.states) AddClip(s.clip, s.name);
            clip = a.clip;
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) { return state == name; }
    }

    /// <summary>Placeholder controller: a state is current once the bool it waits for is true (AddState).</summary>
    public class Animator : Behaviour
    {
        static readonly List<Animator> all = new List<Animator>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly List<KeyValuePair<string, string>> rules = new List<KeyValuePair<string, string>>();
        string current = "Idle";

        public Animator() { all.Add(this); }

        /// <summary>Host only: the placeholder art's state that the controller reaches once whenBool is true.</summary>
        public void AddState(string state, string whenBool)
        {
            rules.Add(new KeyValuePair<string, string>(state, whenBool));
        }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name)
        {
            bool v;
            return bools.TryGetValue(name, out v) && v;
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(current); }

        internal static void UpdateAll()
        {
            all.RemoveAll(a => a.destroyed);
            foreach (var a in all)
            {
                if (!a.enabledState) continue;
                a.current = "Idle";
                foreach (var r in a.rules)
                    if (a.GetBool(r.Value)) { a.current = r.Key; break; }
            }
        }

        internal override void CopyFrom(Component original, Func<object, object> map)
        {
            rules.AddRange(((Animator)original).rules);
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// In this stub isPlaying stays true until Pause or Stop, unlike Unity, where it turns
        /// false when a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void Stop() { isPlaying = false; }

        internal override void CopyFrom(Component original, Func<object, object> map)
        {
            volume = ((AudioSource)original).volume;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public enum LightShadows { None, Hard }

    public class Light : Behaviour
    {
        public LightShadows shadows = LightShadows.None;

        internal override void CopyFrom(Component original, Func<object, object> map)
        {
            shadows = ((Light)original).shadows;
        }
    }

    public class LineRenderer : Component
    {
        readonly Vector3[] positions = new Vector3[2];

        public bool enabled = true;

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }

        internal override void CopyFrom(Component original, Func<object, object> map)
        {
            enabled = ((LineRenderer)original).enabled;
        }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true here until Stop, unlike Unity, where a non-looping system stops by
        /// itself once its duration is over and its particles are gone.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        internal override void CopyFrom(Component original, Func<object, object> map)
        {
            enableEmission = ((ParticleSystem)original).enableEmission;
        }
    }

    public class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])verts.Clone(); }
            set { verts = (Vector3[])value.Clone(); }
        }
        /// <summary>
        /// Both recalculations do nothing in this stub, unlike Unity, which rebuilds the normals
        /// and the bounds from the vertices.
        /// </summary>
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;

        internal override void CopyFrom(Component original, Func<object, object> map)
        {
            var m = ((MeshFilter)original).mesh;
            if (m != null) mesh = new Mesh { vertices = m.vertices };
        }
    }

    /// <summary>Nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}
