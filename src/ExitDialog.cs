/*
 * Backs an exit prompt: one handler quits the application and the other just hides the dialog.
 */
using UnityEngine;

public class ExitDialog : MonoBehaviour {

    // Use this for initialization
    void Start()
    {
         
    }

    public void ExitGame()
    {
        Application.Quit();
    }

    public void Cancel()
    {
        gameObject.SetActive(false);
    }
}
