/*
 * Stand-in for the Unity engine: cameras with perspective math, and renderers, meshes, materials,
 * textures and sprites as plain data holders. Nothing is drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Cameras map points between world, viewport and screen space through their transform and the
    /// Screen size. Renderers, meshes, materials, textures and sprites are held as plain data.
    /// Mesh.CombineMeshes really merges vertices and triangles. Reading Renderer.material swaps in
    /// a private copy the first time.
    /// </summary>
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public Color backgroundColor;
        public int cullingMask = -1;
        public float depth;

        /// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main
        {
            get { return (Camera)Engine.components.FirstOrDefault(c => c is Camera cam && !cam.destroyed && cam.enabled && cam.gameObject.activeInHierarchy && cam.CompareTag("MainCamera")); }
        }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        float HalfHeightAt(float distance) { return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); }

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            float h = HalfHeightAt(p.z), w = h * aspect;
            Vector3 local = new Vector3((p.x * 2f - 1f) * w, (p.y * 2f - 1f) * h, p.z);
            return transform.TransformPoint(orthographic ? local : local);
        }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z)); }
        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            Vector3 local = transform.InverseTransformPoint(world);
            float h = HalfHeightAt(local.z), w = h * aspect;
            if (h == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / w * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 v = WorldToViewportPoint(world);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane));
            Vector3 origin = orthographic ? near : transform.position;
            return new Ray(orthographic ? near : origin, orthographic ? transform.forward : near - origin);
        }
        public Ray ViewportPointToRay(Vector3 p) { return ScreenPointToRay(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Material() { }
        public Material(Material source) { color = source.color; mainTexture = source.mainTexture; name = source.name; }
        /// <summary>
        /// The property name is ignored: SetColor and GetColor both use the single color field,
        /// unlike Unity, which keeps a value per shader property.
        /// </summary>
        public void SetColor(string property, Color c) { color = c; }
        public Color GetColor(string property) { return color; }
    }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Color[] pixels;
        public TextureFormat format;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height; format = textureFormat;
            pixels = new Color[width * height];
        }
        /// <summary>Nothing is rendered here: the screen reads back as black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height && y + destY < height; y++)
                for (int x = 0; x < (int)source.width && x + destX < width; x++)
                    pixels[(y + destY) * width + x + destX] = Color.black;
        }
        public void Apply() { }
        /// <summary>
        /// Coordinates index the array directly, so an x past the width lands in the next row and
        /// anything outside the array throws. Unity instead clamps or repeats by wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
        public void SetPixel(int x, int y, Color c) { pixels[y * width + x] = c; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        internal static Sprite Placeholder(string name)
        {
            return new Sprite { name = name, texture = new Texture2D(1, 1), rect = new Rect(0, 0, 1, 1) };
        }
        /// <summary>
        /// The pivot is dropped here, unlike Unity, which stores it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect }; }
    }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; set; } = "";
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public int vertexCount { get { return vertices.Length; } }
        /// <summary>Appends each instance's vertices, moved by its matrix, and its triangles.</summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            var verts = new List<Vector3>();
            var tris = new List<int>();
            foreach (CombineInstance c in combine)
            {
                if (c.mesh == null) continue;
                int offset = verts.Count;
                verts.AddRange(c.mesh.vertices.Select(v => c.transform.MultiplyPoint3x4(v)));
                tris.AddRange(c.mesh.triangles.Select(t => t + offset));
            }
            vertices = verts.ToArray();
            triangles = tris.ToArray();
        }
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
    }

    public struct CombineInstance
    {
        public Mesh mesh { get; set; }
        public Matrix4x4 transform { get; set; }
        public int subMeshIndex { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>
        /// Reading mesh gives the shared mesh itself, unlike Unity, which gives this filter its own
        /// copy on first read.
        /// </summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        bool enabledValue = true;
        public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
        public Material sharedMaterial;
        public Material[] sharedMaterials = new Material[0];
        // Baked lighting is not carried by Instantiate: a copy starts unlit.
        [NonSerialized] public int lightmapIndex = -1;
        [NonSerialized] public Vector4 lightmapScaleOffset = new Vector4(1, 1, 0, 0);
        /// <summary>
        /// Visible here means enabled on an active object, while Unity reports whether any camera
        /// sees the renderer.
        /// </summary>
        public bool isVisible { get { return enabledValue && gameObject.activeInHierarchy; } }
        /// <summary>Like Unity, reading material gives this renderer its own copy.</summary>
        public Material material
        {
            get { if (!ownMaterial) { sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material(); ownMaterial = true; } return sharedMaterial; }
            set { sharedMaterial = value; ownMaterial = true; }
        }
        [NonSerialized] bool ownMaterial;
        /// <summary>
        /// Reading materials gives the shared array, unlike Unity, which makes copies for this
        /// renderer as it does for material.
        /// </summary>
        public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Dictionary<int, float> blendShapeWeights = new Dictionary<int, float>();
        public void SetBlendShapeWeight(int index, float value) { blendShapeWeights[index] = value; }
        public float GetBlendShapeWeight(int index) { return blendShapeWeights.TryGetValue(index, out float v) ? v : 0f; }
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public float startWidth = 1f, endWidth = 1f;
        public bool useWorldSpace = true;
        public int positionCount { get { return positions.Length; } set { Array.Resize(ref positions, value); } }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
        public void SetPositions(Vector3[] p) { positions = (Vector3[])p.Clone(); }
    }
    public class Projector : Behaviour { }
    /// <summary>Scene-view drawing of the editor: nothing is drawn here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
    public class Light : Behaviour { public float intensity = 1f; public Color color = Color.white; }
}
