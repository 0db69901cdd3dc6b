// Stand-in for UnityEngine.UI (Graphic, Image, Text, Slider, Button) (Unity engine is not on this machine).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>A UI element: adding one gives its object a RectTransform, as in Unity.</summary>
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
		public RectTransform rectTransform => transform as RectTransform;
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		Sprite _override;
		public Sprite sprite { get; set; }
		/// <summary>Shown instead of sprite while set; reads back sprite when not set.</summary>
		public Sprite overrideSprite { get { return _override != null ? _override : sprite; } set { _override = value; } }

		/// <summary>Sizes the rect to the shown sprite's pixels (canvas reference of 100 pixels a unit).</summary>
		public void SetNativeSize()
		{
			Sprite s = overrideSprite;
			if (s == null) return;
			float k = 100f / s.pixelsPerUnit;
			rectTransform.sizeDelta = new Vector2(s.rect.width * k, s.rect.height * k);
		}
	}

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
	}

	/// <summary>value stays between 0 and 1.</summary>
	public class Slider : MonoBehaviour
	{
		float _value;
		public float value { get { return _value; } set { _value = System.Math.Clamp(value, 0f, 1f); } }
	}

	/// <summary>Invokes onClick on a pointer click while active and enabled.</summary>
	public class Button : MonoBehaviour, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		public void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled) onClick.Invoke();
		}
	}
}
