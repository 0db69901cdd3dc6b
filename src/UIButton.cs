using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Click component of the game's buttons: raises onClick on a pointer click while enabled.
/// </summary>
public class UIButton : MonoBehaviour, IPointerClickHandler
{
	public UnityEvent onClick = new UnityEvent ();

	public void OnPointerClick (PointerEventData eventData)
	{
		if (enabled) {
			onClick.Invoke ();
		}
	}
}
