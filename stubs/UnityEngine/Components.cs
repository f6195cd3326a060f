// Stand-in for Unity's renderer, physics, audio, animation and camera components: headless, they
// only hold the values the game sets and reads. Animator remembers the state it was told to play
// and its parameters and fires no animation events (the host sends those).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Camera worldCamera;
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }

    public sealed class CanvasRenderer : Component
    {
        [SerializeField] float m_Alpha = 1f;
        public void SetAlpha(float alpha) { m_Alpha = alpha; }
        public void SetColor(Color color) { m_Alpha = color.a; }
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;
        public float depth;

        public static Camera main
        {
            get
            {
                GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
                // When no object is tagged MainCamera, Unity gives null, but this stub falls back
                // to any camera it can find. It also doesn't check that the tagged camera is
                // enabled.
                return go != null ? go.GetComponent<Camera>() : (Camera)Object.FindObjectOfType(typeof(Camera));
            }
        }

        /// <summary>An orthographic camera whose view is the screen's pixels around its position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float unit = 2f * orthographicSize / Screen.height;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, p.z);
        }
    }

    public abstract class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo
    {
        internal int hash;
        internal float time;
        public float normalizedTime { get { return time; } }
        /// <summary>
        /// This is fixed at one second for every state, where Unity gives the state's length in
        /// seconds. As a result, normalizedTime is elapsed seconds times speed and keeps growing
        /// past 1.
        /// </summary>
        public float length { get { return 1f; } }
        public int fullPathHash { get { return hash; } }
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        int stateHash;
        float stateStart;
        public float speed = 1f;

        /// <summary>The name of the state it was last told to play (host and tests read it).</summary>
        public string currentState { get; private set; }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char ch in name) h = (h ^ ch) * 16777619;
                return h;
            }
        }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        /// <summary>
        /// The layer and normalizedTime arguments are ignored, so the state always starts from
        /// zero, where Unity starts it at the given normalized time.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            currentState = stateName;
            stateHash = StringToHash(stateName);
            stateStart = Time.time;
        }
        public void Play(int stateNameHash) { stateHash = stateNameHash; stateStart = Time.time; }

        public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { parameters[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { object v; return parameters.TryGetValue(id, out v) && (bool)v; }
        public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(StringToHash(name), out v) ? (float)v : 0f; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { hash = stateHash, time = (Time.time - stateStart) * speed };
        }
    }

    public sealed class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }
        public bool Play() { isPlaying = true; return true; }
        public bool Play(string animation) { isPlaying = true; return true; }
        public void Stop() { isPlaying = false; }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        /// <summary>How many times a sound was started (tests read it: nothing is heard here).</summary>
        public int timesPlayed { get; private set; }

        public void Play() { isPlaying = clip != null; if (isPlaying) timesPlayed++; }
        /// <summary>
        /// The delay is ignored and the clip starts at once, where Unity waits that many samples.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void PlayOneShot(AudioClip c) { if (c != null) timesPlayed++; }
        public void PlayOneShot(AudioClip c, float volumeScale) { PlayOneShot(c); }
        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) { isPlaying = false; }
        public void Clear() { }
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool simulated = true;
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
    }

    public sealed class CircleCollider2D : Collider2D { public float radius = 0.5f; }
    public sealed class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; }

    public static class RectTransformUtility
    {
        /// <summary>The screen point in the rectangle's local space (the camera's view is the screen's pixels).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam == null ? new Vector3(screenPoint.x, screenPoint.y, 0) : cam.ScreenToWorldPoint(screenPoint);
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
