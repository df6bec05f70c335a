/*
 * Gives this surface its own copy of a material loaded from Resources. The copy is opaque when the
 * parent MarkerScript's objectScript.materialType is 0 and uses the alpha material otherwise, with
 * its alpha set from that object's surfaceOpacity.
 */
using UnityEngine;

public class SurfaceScript : MonoBehaviour {
	void Start () 
	{
		Material m_NewMaterial;

		if(transform.parent.GetComponent<MarkerScript>().objectScript.materialType ==0)
		{
			m_NewMaterial = (Material) Instantiate(Resources.Load("surfaceMaterial", typeof(Material)));
		}
		else
		{
			m_NewMaterial = (Material) Instantiate(Resources.Load("surfaceAlphaMaterial", typeof(Material)));
		}
	    
		Color c = m_NewMaterial.color;
		c.a = transform.parent.GetComponent<MarkerScript>().objectScript.surfaceOpacity;
		m_NewMaterial.color = c;
		GetComponent<Renderer>().sharedMaterial = m_NewMaterial;
	}
}
