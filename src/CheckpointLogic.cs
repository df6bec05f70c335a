using UnityEngine;

/// <summary>
/// A level's checkpoint: one light goes out each time the Player passes through its trigger.
/// </summary>
public class CheckpointLogic : MonoBehaviour
{
    /// <summary>
    /// The shown level's checkpoint, null when it has none.
    /// </summary>
    public static CheckpointLogic _instanceTrigger;
    public GameObject[] lights;

    void Awake()
    {
        _instanceTrigger = this;
    }

    void OnDestroy()
    {
        if (_instanceTrigger == this)
            _instanceTrigger = null;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            foreach (GameObject lamp in lights)
            {
                if (lamp.activeSelf)
                {
                    lamp.SetActive(false);
                    break;
                }
            }
        }
    }

    public bool isAllLightEnd()
    {
        foreach (GameObject lamp in lights)
        {
            if (lamp.activeSelf)
                return false;
        }
        return true;
    }
}
