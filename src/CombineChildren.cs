/*
 * At startup, merges the meshes of enabled child renderers into one mesh per shared material.
 * Start groups the mesh instances by material in a hashtable, hides the source renderers, then
 * builds the combined meshes through MeshCombineUtility. With a single material the result goes
 * onto this object's own filter and renderer; otherwise each material gets a new child named
 * Combined mesh.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour {

    public bool generateTriangleStrips = true;

	// Use this for initialization
	void Start () 
    {
        Component[] filters = GetComponentsInChildren(typeof(MeshFilter));
        // Children are baked relative to this object, so the combined mesh lines up when drawn
        // under this transform.
        Matrix4x4 myTransform = transform.worldToLocalMatrix;
        Hashtable materialToMesh = new Hashtable();

        for (int i = 0; i < filters.Length; i++)
        {
            MeshFilter filter = (MeshFilter)filters[i];
            Renderer curRenderer = filters[i].GetComponent<MeshRenderer>();
            MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance();
            instance.mesh = filter.sharedMesh;
            if (curRenderer != null && curRenderer.enabled && instance.mesh != null)
            {
                // Taking the child's world matrix and then this object's inverse gives the child's
                // pose in this object's local space.
                instance.transform = myTransform * filter.transform.localToWorldMatrix;
                Material[] materials = curRenderer.sharedMaterials;
                for (int m = 0; m < materials.Length; m++)
                {
                    // Materials beyond the mesh's submeshes reuse the last submesh: with 2
                    // submeshes and 3 materials, material 2 maps to submesh 1.
                    instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);                    
                    ArrayList objects = (ArrayList)materialToMesh[materials[m]];
                    if (objects != null)
                    {
                        objects.Add(instance);
                    }
                    else
                    {
                        objects = new ArrayList ();
                        objects.Add(instance);
                        materialToMesh.Add(materials[m], objects);
                    }
                }

                // Hiding the source renderer keeps the geometry from being drawn twice alongside
                // the combined mesh.
                curRenderer.enabled = false;
            }
        }

        foreach (DictionaryEntry de in materialToMesh)
        {
            ArrayList elements=(ArrayList)de.Value;
            MeshCombineUtility.MeshInstance[] instances=(MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));

            // materialToMesh.Count does not change during this loop, so the same branch is taken
            // for every group.
            if (materialToMesh.Count == 1)
            {
                if (GetComponent(typeof(MeshFilter)) == null)
                    gameObject.AddComponent(typeof(MeshFilter));

                MeshRenderer curRenderer = gameObject.GetComponent<MeshRenderer>();
                if (curRenderer == null)
                {
                    curRenderer = gameObject.AddComponent<MeshRenderer>();
                }

                MeshFilter filter=(MeshFilter)GetComponent(typeof(MeshFilter));
                filter.mesh=MeshCombineUtility.Combine(instances,generateTriangleStrips);
                curRenderer.material=(Material)de.Key;
                curRenderer.enabled=true;
            }
            else
            {
                // The child gets an identity local pose, so vertices already in this object's
                // space render in place.
                GameObject go = new GameObject("Combined mesh");
                go.transform.parent = transform;
                go.transform.localScale = Vector3.one;
                go.transform.localRotation=Quaternion.identity;
                go.transform.localPosition = Vector3.zero;
                go.AddComponent(typeof(MeshFilter));
                MeshRenderer curRenderer = go.AddComponent<MeshRenderer>();
                curRenderer.material=(Material)de.Key;

                MeshFilter filter=(MeshFilter)go.GetComponent(typeof(MeshFilter));
                filter.mesh=MeshCombineUtility.Combine(instances,generateTriangleStrips);
            }

        }
	}
}
