/*
 * Hides its own GameObject once the saved current activity equals 32.
 */
using UnityEngine;

public class SetInactiveOnFocus : MonoBehaviour {

	void Update () 
	{
		if (GameManager.instance._save._currentActivity == 32)
			gameObject.SetActive (false);
		
	}
}
