// Stand-in for the engine's 2D rendering and animation: Camera, SpriteRenderer, Sprite, Mesh, Animator and its clips.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>An orthographic camera looking along +z; Camera.main is the first enabled one on an active object tagged "MainCamera".</summary>
    public sealed class Camera : Behaviour
    {
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;

        public static Camera main => Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>world = camera position + (screen - screen centre) * (2 * orthographicSize / Screen.height); z = camera z + screen z.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }

        internal Bounds View => new Bounds(transform.position, new Vector3(2 * orthographicSize * Screen.width / Screen.height, 2 * orthographicSize, 0));
    }

    public class Renderer : Component
    {
        [NonSerialized] bool visible;

        internal override void EngineDisable() => visible = false;

        public bool enabled { get; set; } = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        /// <summary>Sends OnBecameVisible when the bounds enter the main camera's view (again after having left it).</summary>
        internal void CheckVisible(bool haveCamera, Bounds view)
        {
            bool now = haveCamera && enabled && bounds.size != Vector3.zero && bounds.Overlaps2D(view);
            if (now && !visible)
            {
                Engine.Send(gameObject, "OnBecameVisible", false, t => null, SendMessageOptions.DontRequireReceiver);
            }
            visible = now;
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        /// <summary>The sprite's box times the lossy scale, turned with the object; the axis-aligned box around it.</summary>
        public override Bounds bounds => sprite == null ? base.bounds : Physics2D.Box(transform, sprite.width, sprite.height, Vector2.zero);
    }

    /// <summary>Placeholder art: a name and a size; pivot at the centre, one pixel is one world unit.</summary>
    public sealed class Sprite : Object
    {
        internal readonly float width, height;

        public Sprite(string name, float width, float height)
        {
            objName = name;
            this.width = width;
            this.height = height;
        }

        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(width, height, 0));
        public Rect rect => new Rect(0, 0, width, height);
    }

    public sealed class Texture2D : Object { }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Color[] colors { get; set; } = new Color[0];
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
        public int intParameter { get; set; }
        public float floatParameter { get; set; }
        public string stringParameter { get; set; }
        public SendMessageOptions messageOptions { get; set; }

        /// <summary>The argument for a receiver's parameter type, as the engine picks it.</summary>
        internal object ArgFor(Type t) => t == typeof(int) ? intParameter : t == typeof(float) ? floatParameter
            : t == typeof(string) ? stringParameter : t == typeof(AnimationEvent) ? (object)this : null;
    }

    /// <summary>Stand-in constructor: a clip is a name, a length in seconds, a loop flag and its events.</summary>
    public sealed class AnimationClip : Object
    {
        public AnimationClip(string name, float length, bool loop, params AnimationEvent[] events)
        {
            objName = name;
            this.length = length;
            isLooping = loop;
            this.events = events;
        }

        public float length { get; }
        public bool isLooping { get; }
        public AnimationEvent[] events { get; set; }
    }

    /// <summary>Stand-in constructor: the controller's states are its clips, by name; the first is the default state.</summary>
    public sealed class RuntimeAnimatorController : Object
    {
        public RuntimeAnimatorController(string name, params AnimationClip[] clips)
        {
            objName = name;
            animationClips = clips;
        }

        public AnimationClip[] animationClips { get; }
        internal AnimationClip Find(string state) => animationClips.FirstOrDefault(c => c.name == state);
    }

    /// <summary>Plays one clip at a time in scaled time while enabled and active, sending each event its time passes to
    /// the object by SendMessage. Enabling it (or activating its object, or giving it a controller) starts the default state.</summary>
    public sealed class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        [NonSerialized] AnimationClip clip;
        [NonSerialized] float clipTime;
        [NonSerialized] bool finished;
        [NonSerialized] int version;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set { controller = value; SetClip(controller?.animationClips.FirstOrDefault(), 0); }
        }

        internal override void EngineEnable() => SetClip(controller?.animationClips.FirstOrDefault(), 0);
        internal override void EngineDisable() => clip = null;

        /// <summary>Without a time, a state already playing goes on; otherwise it starts at normalizedTime.</summary>
        public void Play(string stateName) => Play(stateName, -1, float.NaN);

        public void Play(string stateName, int layer, float normalizedTime)
        {
            AnimationClip c = controller?.Find(stateName);
            if (c == null)
            {
                Debug.LogWarning("Animator on " + name + ": state '" + stateName + "' could not be found");
                return;
            }
            if (float.IsNaN(normalizedTime) && c == clip) return;
            SetClip(c, float.IsNaN(normalizedTime) ? 0 : normalizedTime * c.length);
        }

        /// <summary>Plain: a trigger plays the state of the same name, if the controller has one.</summary>
        public void SetTrigger(string name)
        {
            AnimationClip c = controller?.Find(name);
            if (c != null) SetClip(c, 0);
        }

        void SetClip(AnimationClip c, float t)
        {
            clip = c;
            clipTime = t;
            finished = false;
            version++;
        }

        internal void Advance(float dt)
        {
            if (clip == null || finished) return;
            int v = version;
            float t = clipTime + dt;
            while (true)
            {
                bool atEnd = t >= clip.length;
                float end = Math.Min(t, clip.length);
                foreach (AnimationEvent e in clip.events.OrderBy(e => e.time).ToArray())
                {
                    if (e.time >= clipTime && (e.time < end || (atEnd && e.time <= end)))
                    {
                        Engine.Send(gameObject, e.functionName, true, e.ArgFor, e.messageOptions);
                        if (v != version || !isLive) return;
                    }
                }
                if (!atEnd)
                {
                    clipTime = t;
                    return;
                }
                if (!clip.isLooping || clip.length <= 0)
                {
                    clipTime = clip.length;
                    finished = true;
                    return;
                }
                t -= clip.length;
                clipTime = 0;
            }
        }
    }
}
