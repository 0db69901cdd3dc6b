using UnityEngine;

/// <summary>
/// Home's quit box: yes quits the app, no hides the box and tells Home OnCloseQuitBox.
/// </summary>
public class QuitGame : MonoBehaviour
{
	public void Show ()
	{
		gameObject.SetActive (true);
	}

	public void OnYes ()
	{
		Application.Quit ();
	}

	public void OnNo ()
	{
		SendMessageUpwards ("OnCloseQuitBox", SendMessageOptions.DontRequireReceiver);
		gameObject.SetActive (false);
	}
}
