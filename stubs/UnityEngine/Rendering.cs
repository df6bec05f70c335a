// Stand-in for the game engine's rendering data, with no drawing: materials, renderers, meshes,
// textures, sprites, and terrains with their height data.
using System;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }
    }

    public class Renderer : Behaviour
    {
        public Material[] sharedMaterials = new Material[0];
        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; }
        }
        /// <summary>
        /// Unlike Unity, where reading material gives this renderer its own copy of the shared
        /// material, this stub returns and sets the shared one, so a color changed through it
        /// changes on every renderer sharing it.
        /// </summary>
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Mesh : Object
    {
        int[][] submeshes = { new int[0] };
        public Vector3[] vertices = new Vector3[0];
        public Vector3[] normals = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int subMeshCount
        {
            get { return submeshes.Length; }
            set { Array.Resize(ref submeshes, value); }
        }
        public int[] triangles
        {
            get { return submeshes[0] ?? new int[0]; }
            set { submeshes = new[] { value }; }
        }
        public int[] GetTriangles(int submesh) { return submeshes[submesh] ?? new int[0]; }
        public void SetTriangles(int[] triangles, int submesh) { submeshes[submesh] = triangles; }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData;
        public void Flush() { }
    }

    public class TerrainData : Object
    {
        float[,] heights = new float[1, 1];
        public Vector3 size = new Vector3(1, 1, 1);

        public int heightmapResolution
        {
            get { return heights.GetLength(0); }
            // Unity clamps a set resolution to a power of two plus one between 33 and 4097; this
            // stub takes any value as given and clears the heights.
            set { heights = new float[value, value]; }
        }

        /// <summary>Heights in 0..1, indexed [y, x], from (xBase, yBase) on.</summary>
        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            for (int y = 0; y < values.GetLength(0); y++)
                for (int x = 0; x < values.GetLength(1); x++)
                    heights[yBase + y, xBase + x] = values[y, x];
        }

        /// <summary>The height in world units at sample (x, y), clamped to the map.</summary>
        public float GetHeight(int x, int y)
        {
            int last = heightmapResolution - 1;
            return heights[Math.Clamp(y, 0, last), Math.Clamp(x, 0, last)] * size.y;
        }

        /// <summary>The height between samples at (x, y) in 0..1 of the terrain's size.</summary>
        public float GetInterpolatedHeight(float x, float y)
        {
            int last = heightmapResolution - 1;
            float fx = Mathf.Clamp01(x) * last, fy = Mathf.Clamp01(y) * last;
            int x0 = (int)fx, y0 = (int)fy;
            float tx = fx - x0, ty = fy - y0;
            float h0 = Mathf.Lerp(GetHeight(x0, y0), GetHeight(x0 + 1, y0), tx);
            float h1 = Mathf.Lerp(GetHeight(x0, y0 + 1), GetHeight(x0 + 1, y0 + 1), tx);
            return Mathf.Lerp(h0, h1, ty);
        }

        public Vector3 GetInterpolatedNormal(float x, float y)
        {
            int last = heightmapResolution - 1;
            float dx = 1f / last;
            float sx = size.x * dx, sz = size.z * dx;
            float hx = GetInterpolatedHeight(x + dx, y) - GetInterpolatedHeight(x - dx, y);
            float hz = GetInterpolatedHeight(x, y + dx) - GetInterpolatedHeight(x, y - dx);
            return new Vector3(-hx / (2 * sx), 1, -hz / (2 * sz)).normalized;
        }
    }
}
