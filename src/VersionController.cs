using UnityEngine;

/// <summary>
/// Which game this build is, with its vehicles and garage art. Kept across scene loads; the first
/// instance stays and later copies destroy themselves.
/// </summary>
public class VersionController : MonoBehaviour
{
    public enum VersionType
    {
        Version_Bus,
        Version_Truck
    }

    public static VersionController instance;

    public VersionType version;
    /// <summary>
    /// Vehicle prefabs, indexed by the selected vehicle.
    /// </summary>
    public GameObject[] RunningCars;
    /// <summary>
    /// Garage showcase prefab; each child is one vehicle.
    /// </summary>
    public GameObject ShowCars;
    public Sprite Garage_Left;
    public Sprite Garage_Right;

    void Awake()
    {
        if (instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public bool IsVersion(VersionType type)
    {
        return version == type;
    }

    public static void LoadVersionScene()
    {
        Application.LoadLevel("GameScene");
    }
}
