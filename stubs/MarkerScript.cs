// Stand-in for the road tool's marker: the surface settings its road surfaces read.
using UnityEngine;

public class MarkerScript : MonoBehaviour
{
    public MarkerSettings objectScript = new MarkerSettings();
}

public class MarkerSettings
{
    public int materialType;
    public float surfaceOpacity = 1f;
}
