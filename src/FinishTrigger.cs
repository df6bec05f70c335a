/*
 * Finishes the level when the Player-tagged object enters this trigger. If a CheckpointLogic
 * trigger instance exists, the finish counts only once its isAllLightEnd check passes.
 */
using UnityEngine;

public class FinishTrigger : MonoBehaviour 
{
    HUDController HUD;
    void Awake()
    {
        HUD = GameObject.Find("HUDController").GetComponent<HUDController>();
    }
	void OnTriggerEnter(Collider other) {
		if (other.tag == "Player")
		{
            if (CheckpointLogic._instanceTrigger != null)
            {
                if (CheckpointLogic._instanceTrigger.isAllLightEnd())
                {
                    HUD.LevelFinished();
                }
            }
            else
            {
                HUD.LevelFinished();
            }
		}
	}
	
}
