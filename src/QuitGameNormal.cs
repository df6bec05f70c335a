using UnityEngine;

/// <summary>
/// Shows the quit dialog; its ExitDialog quits or hides it again.
/// </summary>
public class QuitGameNormal : MonoBehaviour {
	public static QuitGameNormal Instance;
	public GameObject exitDialog;

	void Awake () {
		Instance = this;
	}

	public void ShowUI () {
		exitDialog.SetActive (true);
	}
}
