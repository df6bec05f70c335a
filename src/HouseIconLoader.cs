/*
 * Holds an icon reference; Start and Click do nothing, and WaitForRequest yields once.
 */
using UnityEngine;
using System.Collections;

public class HouseIconLoader : MonoBehaviour {
    public GameObject icon;
	// Use this for initialization
	void Start () {
	
	}
	
	IEnumerator WaitForRequest(WWW www)
	{
		yield return null;
	}
	
    public void Click()
    {
        
    }
	
}
