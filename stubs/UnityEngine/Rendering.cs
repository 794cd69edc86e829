// Stand-in for Unity's cameras, renderers, materials, textures, meshes, lights, particles and gizmos: they keep their state and draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal override void OnEnabledSet() => EngineHost.Report("camera", name + (enabled ? " on" : " off"));

        /// <summary>
        /// Fixed at 60 with no setter here, while Unity's field of view can be set.
        /// </summary>
        public float fieldOfView { get; } = 60f;
        public float farClipPlane { get; set; } = 1000f;
        public float aspect => (float)pixelWidth / pixelHeight;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        /// <summary>Half the width and height of the view at depth 1.</summary>
        private Vector2 HalfView
        {
            get
            {
                float halfHeight = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                return new Vector2(halfHeight * aspect, halfHeight);
            }
        }

        /// <summary>Viewport coordinates of a world point: (0,0) bottom left, (1,1) top right, z the depth.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            Vector2 half = HalfView;
            if (Mathf.Abs(local.z) < 1E-6f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(0.5f + local.x / (local.z * half.x) * 0.5f, 0.5f + local.y / (local.z * half.y) * 0.5f, local.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);

        public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z);

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector2 half = HalfView;
            Vector3 local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, 1f);
            return new Ray(transform.position, transform.rotation * local);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }

    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }

    public class AudioClip : Object
    {
        public float length { get; set; }

        /// <summary>A blank clip of a given length: the stand-in plays nothing, it only times.</summary>
        public static AudioClip Create(string name, float length) => new AudioClip { name = name, length = length };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        [NonSerialized]
        private float PlayedSeconds;
        [NonSerialized]
        private bool Playing;

        public bool isPlaying => Playing;

        public void Play()
        {
            StartPlaying();
            EngineHost.Report("audio", (clip != null ? clip.name : "(no clip)") + " on " + name);
        }

        /// <summary>For the audio library's stand-in, which reports its own sounds.</summary>
        internal void StartPlaying()
        {
            Playing = true;
            PlayedSeconds = 0f;
        }

        public void Stop() => Playing = false;

        internal override void EngineUpdate()
        {
            if (!Playing || clip == null) return;
            PlayedSeconds += Time.deltaTime * Mathf.Abs(pitch);
            if (PlayedSeconds >= clip.length)
            {
                if (loop) PlayedSeconds -= clip.length;
                else Playing = false;
            }
        }
    }

    public class Light : Behaviour
    {
        public float intensity { get; set; } = 1f;
    }

    public class Shader : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Sprite : Object
    {
    }

    /// <summary>Keeps colours, floats and the main texture by property name.</summary>
    public class Material : Object
    {
        private readonly Dictionary<string, Color> Colors = new Dictionary<string, Color>();
        private readonly Dictionary<string, float> Floats = new Dictionary<string, float>();

        /// <summary>
        /// The shader argument is ignored and not kept, unlike Unity, whose material holds its
        /// shader.
        /// </summary>
        public Material(Shader shader) { }

        public Material(Material source)
        {
            name = source.name;
            foreach (KeyValuePair<string, Color> p in source.Colors) Colors[p.Key] = p.Value;
            foreach (KeyValuePair<string, float> p in source.Floats) Floats[p.Key] = p.Value;
            mainTexture = source.mainTexture;
        }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Texture mainTexture { get; set; }

        public void SetColor(string propertyName, Color value) => Colors[propertyName] = value;
        public Color GetColor(string propertyName) => Colors.TryGetValue(propertyName, out Color c) ? c : Color.white;
        public void SetFloat(string propertyName, float value) => Floats[propertyName] = value;
        public float GetFloat(string propertyName) => Floats.TryGetValue(propertyName, out float f) ? f : 0f;
    }

    public class Mesh : Object
    {
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
        [NonSerialized]
        private Material InstanceMaterial;

        /// <summary>A copy of the shared material, made on first use, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (InstanceMaterial == null)
                {
                    InstanceMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
                    InstanceMaterial.name = (sharedMaterial != null ? sharedMaterial.name : "Default") + " (Instance)";
                    sharedMaterial = InstanceMaterial;
                }
                return InstanceMaterial;
            }
        }

        /// <summary>
        /// The bounds are the transform's position and scale, not the extent of a mesh as Unity
        /// gives.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class LineRenderer : Renderer
    {
        [NonSerialized]
        private Vector3[] Positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position) => Positions[index] = position;
    }

    public class ParticleSystem : Component
    {
    }

    public class LODGroup : Component
    {
    }

    public class TextMesh : Component
    {
        private string TextValue = "";

        /// <summary>Each new text is reported, as the player would see it change.</summary>
        public string text
        {
            get => TextValue;
            set => Engine.SetText(this, ref TextValue, value);
        }

        public Color color { get; set; } = Color.white;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }
}
