// Stand-in for the Unity engine's built-in components: renderers, box colliders and ray casts, the orthographic
// camera, audio sources and particle systems (which print one line a play, as there is no speaker or screen).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A component that knows its local-space bounds (tk2d sprites and text meshes), for colliders and visibility.</summary>
    internal interface IMeshBounds
    {
        Bounds GetBounds();
    }

    public class Renderer : Component, IMeshBounds
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public int sortingOrder;
        internal Vector3 size = Vector3.one;

        public Material material
        {
            // Returns the shared material itself, so changing it changes every renderer that
            // shares it, unlike Unity, whose getter first gives this renderer its own copy.
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }

        public Bounds GetBounds()
        {
            return new Bounds(Vector3.zero, size);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        Vector3? boxSize, boxCenter;

        IMeshBounds Source
        {
            get { return go.GetComponent<IMeshBounds>(); }
        }

        /// <summary>Unless set, the size follows the bounds of the object's sprite, text or renderer.</summary>
        public Vector3 size
        {
            get { return boxSize ?? (Source != null ? Source.GetBounds().size : Vector3.one); }
            set { boxSize = value; }
        }

        public Vector3 center
        {
            get { return boxCenter ?? (Source != null ? Source.GetBounds().center : Vector3.zero); }
            set { boxCenter = value; }
        }

        /// <summary>The world box, ignoring rotation.</summary>
        internal Bounds WorldBounds()
        {
            Vector3 s = Vector3.Scale(transform.lossyScale, size);
            return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;

        public Transform transform
        {
            get { return collider == null ? null : collider.transform; }
        }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled box collider of an active object that the ray meets in front of its origin.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit)
        {
            // Only box colliders count, near ties go to the smaller x-by-y face, and a ray
            // starting inside a box hits it at distance 0, unlike Unity, which tests every
            // collider type and misses a collider the ray starts in.
            hit = new RaycastHit();
            float best = float.MaxValue, bestArea = float.MaxValue;
            foreach (GameObject go in Engine.objects)
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.components)
                {
                    if (!(c is BoxCollider box) || !box.enabled)
                        continue;
                    Bounds b = box.WorldBounds();
                    if (!Enter(origin, direction, b, out float t))
                        continue;
                    float area = b.size.x * b.size.y;
                    if (t < best - 1e-4f || (t < best + 1e-4f && area < bestArea))
                    {
                        best = t;
                        bestArea = area;
                        hit.collider = box;
                        hit.distance = t;
                        hit.point = origin + direction * t;
                    }
                }
            }
            return hit.collider != null;
        }

        static bool Enter(Vector3 o, Vector3 d, Bounds b, out float t)
        {
            float near = 0f, far = float.MaxValue;
            t = 0f;
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z }, mins = { b.min.x, b.min.y, b.min.z }, maxs = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ds[i]) < 1e-9f)
                {
                    if (os[i] < mins[i] || os[i] > maxs[i])
                        return false;
                    continue;
                }
                float t1 = (mins[i] - os[i]) / ds[i], t2 = (maxs[i] - os[i]) / ds[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far)
                    return false;
            }
            t = near;
            return true;
        }
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled)
                            return c;
                    }
                return null;
            }
        }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        float UnitsPerPixel
        {
            get { return 2f * orthographicSize / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Always maps as an unrotated orthographic camera, even when orthographic is false,
            // unlike Unity, which projects through the perspective frustum.
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width * 0.5f) * UnitsPerPixel, c.y + (p.y - Screen.height * 0.5f) * UnitsPerPixel, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width * 0.5f, (p.y - c.y) / UnitsPerPixel + Screen.height * 0.5f, p.z - c.z);
        }

        /// <summary>The world rectangle the camera shows.</summary>
        internal Rect View()
        {
            Vector3 min = ScreenToWorldPoint(Vector3.zero), max = ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
            return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
        }
    }

    /// <summary>Sends OnBecameVisible and OnBecameInvisible as objects with bounds enter and leave the main camera's view.</summary>
    internal static class Visibility
    {
        static readonly HashSet<GameObject> seen = new HashSet<GameObject>();

        internal static void Check()
        {
            // Only the main camera's x-y rectangle is checked, once a frame, unlike Unity, which
            // reports a renderer seen by any camera.
            Camera cam = Camera.main;
            if (cam == null)
                return;
            Rect view = cam.View();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                IMeshBounds mesh = go.GetComponent<IMeshBounds>();
                if (mesh == null)
                    continue;
                bool visible = go.activeInHierarchy && InView(go, view);
                if (visible != seen.Contains(go))
                {
                    if (visible)
                        seen.Add(go);
                    else
                        seen.Remove(go);
                    foreach (Component c in go.components.ToArray())
                        if (c is MonoBehaviour)
                            Engine.Call(c, visible ? "OnBecameVisible" : "OnBecameInvisible", null, true);
                }
            }
            seen.RemoveWhere(go => go.destroyed);
        }

        /// <summary>Whether the bounds of the object's sprite, text or renderer meet the view.</summary>
        internal static bool InView(GameObject go, Rect view)
        {
            IMeshBounds mesh = go.GetComponent<IMeshBounds>();
            if (mesh == null)
                return false;
            Bounds b = mesh.GetBounds();
            Vector3 s = go.transform.lossyScale, p = go.transform.TransformPoint(b.center);
            float hw = Mathf.Abs(b.size.x * s.x) * 0.5f, hh = Mathf.Abs(b.size.y * s.y) * 0.5f;
            return p.x + hw >= view.xMin && p.x - hw <= view.xMax && p.y + hh >= view.yMin && p.y - hh <= view.yMax;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        float endsAt;

        public bool isPlaying
        {
            get { return clip != null && (loop ? endsAt > 0f : Time.unscaledTime < endsAt); }
        }

        public void Play()
        {
            if (clip == null)
                return;
            endsAt = Time.unscaledTime + clip.length;
            Console.WriteLine("sound " + clip.name + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            if (isPlaying)
                Console.WriteLine("sound " + clip.name + " stopped");
            endsAt = 0f;
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            // No sound plays and volumeScale is ignored; only the name is printed, unlike Unity,
            // which plays the clip at that volume.
            if (oneShot != null)
                Console.WriteLine("sound " + oneShot.name);
        }
    }

    public class ParticleSystem : Component
    {
        bool playing;
        public float startLifetime = 1f;
        public float emissionRate = 10f;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            // Nothing is emitted over time, and startLifetime and emissionRate change nothing
            // here, unlike a Unity particle system.
            playing = true;
            Console.WriteLine("particles " + name);
        }

        public void Stop()
        {
            playing = false;
        }

        public void Emit(int count)
        {
            Console.WriteLine("particles " + name + " x" + count);
        }
    }
}
