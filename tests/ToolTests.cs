/*
 * Tests CombineChildren, which after one engine step merges its children's meshes by material, and
 * SurfaceScript, which gives each surface under a marker its own material. With one material, the
 * merged mesh goes on the parent's own MeshFilter and MeshRenderer, and the children's renderers
 * are turned off. With several materials, each gets a new child named Combined mesh. The parent is
 * moved and turned, so the expected vertices show that the merge works in the parent's local
 * space. Children whose renderers are disabled are left out.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ToolTests : EngineTest
{
    /// <summary>
    /// One triangle, with indices 0, 1, 2, used by every part.
    /// </summary>
    static readonly Vector3[] Triangle = { Vector3.zero, Vector3.up, Vector3.right };

    // A parent turned a quarter about y, away from the origin, holding the combining script.
    static GameObject Parent()
    {
        GameObject parent = new GameObject("Parent");
        // The offset and quarter turn pull local coordinates away from world ones, so a merge done
        // in world space would give other vertices.
        parent.transform.position = new Vector3(10, 0, 0);
        parent.transform.rotation = Quaternion.Euler(0, 90, 0);
        return parent;
    }

    static MeshRenderer Part(GameObject parent, Vector3 localPosition, Material material)
    {
        GameObject go = new GameObject("Part");
        go.transform.parent = parent.transform;
        go.transform.localPosition = localPosition;
        // With no local rotation, a part's vertices are Triangle shifted by its localPosition.
        go.transform.localRotation = Quaternion.identity;
        Mesh mesh = new Mesh();
        mesh.vertices = Triangle;
        mesh.triangles = new[] { 0, 1, 2 };
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        MeshRenderer renderer = go.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = material;
        return renderer;
    }

    [Fact]
    public void ChildMeshesOfOneMaterialBecomeOneMeshOnTheParent()
    {
        GameObject parent = Parent();
        Material stone = new Material("stone");
        MeshRenderer a = Part(parent, new Vector3(1, 0, 0), stone);
        MeshRenderer b = Part(parent, new Vector3(0, 0, 2), stone);
        parent.AddComponent<CombineChildren>();
        Engine.Step();

        Mesh mesh = parent.GetComponent<MeshFilter>().mesh;
        // Part a at (1, 0, 0) turns Triangle into the first three vertices, and b at (0, 0, 2)
        // gives the last three, in child order.
        Assert.Equal(new[] {
            new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(2, 0, 0),
            new Vector3(0, 0, 2), new Vector3(0, 1, 2), new Vector3(1, 0, 2) }, mesh.vertices);
        // b's indices are shifted past a's 3 vertices.
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, mesh.triangles);
        MeshRenderer combined = parent.GetComponent<MeshRenderer>();
        Assert.True(combined.enabled);
        Assert.Same(stone, combined.sharedMaterial);
        Assert.False(a.enabled);
        Assert.False(b.enabled);
    }

    [Fact]
    public void EachMaterialGetsItsOwnCombinedChild()
    {
        GameObject parent = Parent();
        Material stone = new Material("stone"), grass = new Material("grass");
        Part(parent, new Vector3(1, 0, 0), stone);
        Part(parent, new Vector3(0, 0, 2), grass);
        Part(parent, new Vector3(0, 0, 3), stone);
        parent.AddComponent<CombineChildren>();
        Engine.Step();

        // With two materials, the parent gets no mesh of its own.
        Assert.Null(parent.GetComponent<MeshFilter>());
        // There are three parts, plus two combined children added after them at 3 and 4.
        Assert.Equal(5, parent.transform.childCount);
        Transform[] combined = { parent.transform.GetChild(3), parent.transform.GetChild(4) };
        Assert.All(combined, c => Assert.Equal("Combined mesh", c.name));
        // Both stone parts merge into two triangles, 6 vertices.
        Assert.Equal(6, MeshOf(combined, stone).vertices.Length);
        Assert.Equal(new Vector3(0, 0, 2), MeshOf(combined, grass).vertices[0]);
    }

    static Mesh MeshOf(Transform[] combined, Material material)
    {
        // Single throws unless exactly one combined child uses the material, so each material must
        // have one mesh.
        return combined.Single(c => c.GetComponent<MeshRenderer>().sharedMaterial == material).GetComponent<MeshFilter>().mesh;
    }

    [Fact]
    public void ChildWithDisabledRendererIsLeftOut()
    {
        GameObject parent = Parent();
        Material stone = new Material("stone");
        Part(parent, new Vector3(1, 0, 0), stone);
        // Only the part at (1, 0, 0) should reach the merged mesh.
        Part(parent, new Vector3(0, 0, 2), stone).enabled = false;
        parent.AddComponent<CombineChildren>();
        Engine.Step();

        Assert.Equal(new[] { new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(2, 0, 0) },
            parent.GetComponent<MeshFilter>().mesh.vertices);
    }

    [Theory]
    [InlineData(0, "surfaceMaterial")]
    [InlineData(1, "surfaceAlphaMaterial")]
    public void SurfaceTakesItsOwnCopyOfTheMaterialWithTheMarkersOpacity(int materialType, string asset)
    {
        GameObject marker = new GameObject("Marker");
        MarkerScript settings = marker.AddComponent<MarkerScript>();
        settings.objectScript.materialType = materialType;
        settings.objectScript.surfaceOpacity = 0.4f;
        Renderer[] surfaces = new Renderer[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject surface = new GameObject("Surface");
            surface.transform.parent = marker.transform;
            surfaces[i] = surface.AddComponent<MeshRenderer>();
            surface.AddComponent<SurfaceScript>();
        }
        Engine.Step();

        Material own = surfaces[0].sharedMaterial;
        Assert.Equal(asset, own.name);
        Assert.Equal(0.4f, own.color.a);
        // Each surface holds its own copy, named after the asset and carrying the marker's opacity
        // as alpha.
        Assert.NotSame(own, surfaces[1].sharedMaterial);
        // The asset loaded afresh keeps alpha 1, so the opacity went only onto the copies.
        Assert.Equal(1f, ((Material)Resources.Load(asset, typeof(Material))).color.a);
    }
}
