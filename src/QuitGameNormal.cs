using UnityEngine;

/// <summary>
/// Shows the quit dialog; its ExitDialog quits or hides it again.
/// </summary>
public class QuitGameNormal : MonoBehaviour {
	public static QuitGameNormal Instance;
	public GameObject exitDialog;

	void Awake () {
		// Kept across scene loads; a later copy destroys itself.
		if (Instance != null) {
			Destroy (gameObject);
		} else {
			Instance = this;
			DontDestroyOnLoad (gameObject);
		}
	}

	public void ShowUI () {
		exitDialog.SetActive (true);
	}
}
