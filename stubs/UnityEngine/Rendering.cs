// Stand-in for the Unity engine's rendering, animation and sound components: they hold the state the scripts
// set and read (sprites, colours, materials, triggers, clips) and draw or play nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here; Unity returns null when no shader has that name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
        public Material() { }
        /// <summary>
        /// Floats and texture offsets are not copied here, unlike Unity, which copies every
        /// property.
        /// </summary>
        public Material(Material source) { if (source != null) { shader = source.shader; color = source.color; renderQueue = source.renderQueue; name = source.name; } }
        public Material(Shader shader) { this.shader = shader; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public int renderQueue { get; set; } = 2000;
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { return m_Floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetTextureOffset(string name, Vector2 value) { m_Offsets[name] = value; }
        public Vector2 GetTextureOffset(string name) { return m_Offsets.TryGetValue(name, out Vector2 v) ? v : Vector2.zero; }
        /// <summary>
        /// The property name is ignored and the main colour set, unlike Unity.
        /// </summary>
        public void SetColor(string name, Color value) { color = value; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>Takes the PNG's size from its header, as the engine would on decoding it.</summary>
        public bool LoadImage(byte[] data)
        {
            // Only PNG is accepted and no pixels are kept; Unity also decodes JPG.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        /// <summary>The pivot is given as a fraction of the rect and read back in pixels, as the engine does.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), name = texture?.name ?? string.Empty }; }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; } = new Mesh();
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    public class Renderer : Component
    {
        private Material[] m_Materials = { new Material() };
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Gives the shared material itself; Unity's material getter makes a copy for this
        /// renderer.
        /// </summary>
        public Material material { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; } }
        public Material sharedMaterial { get { return material; } set { material = value; } }
        public Material[] materials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = value; } }
        public Material[] sharedMaterials { get { return m_Materials; } set { m_Materials = value; } }
        public int sortingOrder { get; set; }
        public virtual Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class MeshRenderer : Renderer { }
    public class LineRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first enabled camera is taken whatever its tag; Unity looks for the camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return Engine.RootObjects.SelectMany(g => g.GetComponentsInChildren<Camera>()).FirstOrDefault(c => c.enabled); } }
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; } = true;
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2f * orthographicSize / pixelHeight;
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - pixelWidth / 2f) * unit, p.y + (position.y - pixelHeight / 2f) * unit, position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            float unit = 2f * orthographicSize / pixelHeight;
            Vector3 p = transform.position;
            return new Vector3((position.x - p.x) / unit + pixelWidth / 2f, (position.y - p.y) / unit + pixelHeight / 2f, position.z - p.z);
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public class Motion : Object { }

    public class AnimationClip : Motion
    {
        public float length { get; set; } = 1f;
    }

    public class TrackedReference { }

    public class AnimationState : TrackedReference
    {
        public AnimationClip clip { get; internal set; }
        public string name { get { return clip != null ? clip.name : string.Empty; } }
        public float speed { get; set; } = 1f;
    }

    /// <summary>The legacy animation component: it records which clip was last asked to play.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip { get; set; }
        public List<AnimationClip> m_Clips = new List<AnimationClip>();
        public string Playing { get; private set; }
        public bool isPlaying { get { return Playing != null; } }
        public bool Play() { Playing = clip != null ? clip.name : string.Empty; return true; }
        public bool Play(string animation) { Playing = animation; return true; }
        public void Stop() { Playing = null; }
        public IEnumerator GetEnumerator()
        {
            return m_Clips.Select(c => new AnimationState { clip = c }).GetEnumerator();
        }
    }

    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

    public struct AnimatorStateInfo
    {
        private string m_Name;
        internal AnimatorStateInfo(string name) { m_Name = name ?? string.Empty; }
        public int shortNameHash { get { return Animator.StringToHash(m_Name ?? string.Empty); } }
        public bool IsName(string name) { return m_Name == name; }
    }

    /// <summary>Holds the parameters and triggers the scripts set; the state it reports is the one set by Play or a test.</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> m_Parameters = new Dictionary<string, object>();
        public float speed { get; set; } = 1f;
        public string CurrentState { get; set; } = string.Empty;
        public List<string> Triggers { get; } = new List<string>();
        public void SetTrigger(string name) { Triggers.Add(name); m_Parameters[name] = true; }
        public void ResetTrigger(string name) { m_Parameters[name] = false; }
        public void SetBool(string name, bool value) { m_Parameters[name] = value; }
        public bool GetBool(string name) { return m_Parameters.TryGetValue(name, out object v) && v is bool b && b; }
        public void SetFloat(string name, float value) { m_Parameters[name] = value; }
        public float GetFloat(string name) { return m_Parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public void SetInteger(string name, int value) { m_Parameters[name] = value; }
        public int GetInteger(string name) { return m_Parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }
        public void Play(string stateName) { CurrentState = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(CurrentState); }
        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = 17;
                foreach (char c in name) h = h * 31 + c;
                return h;
            }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; set; } = 1f;
    }

    /// <summary>Keeps what it was told to play; no sound is made.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool mute { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
