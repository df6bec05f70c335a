/*
 * Unity component whose only data is one public string, terrainid, settable per object.
 */
using UnityEngine;
public class EasyRoads3DTerrainID : MonoBehaviour {

	public string terrainid;
}
