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
		public bool IsActive() { return enabled && gameObject.activeInHierarchy; }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		Sprite _override;
		float _fill = 1f;
		public Sprite sprite { get; set; }
		/// <summary>Shown instead of sprite while set; reads back sprite when not set.</summary>
		public Sprite overrideSprite { get { return _override != null ? _override : sprite; } set { _override = value; } }
		public float fillAmount { get { return _fill; } set { _fill = System.Math.Clamp(value, 0f, 1f); } }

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

	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;
		public bool IsInteractable() { return interactable && enabled && gameObject.activeInHierarchy; }
	}

	/// <summary>value stays between minValue and maxValue.</summary>
	public class Slider : Selectable
	{
		float _min, _max = 1f, _value;
		public float minValue { get { return _min; } set { _min = value; this.value = _value; } }
		public float maxValue { get { return _max; } set { _max = value; this.value = _value; } }
		public float value { get { return _value; } set { _value = System.Math.Clamp(value, _min, System.Math.Max(_min, _max)); } }
	}

	/// <summary>Invokes onClick on a pointer click while active, enabled and interactable.</summary>
	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		public void OnPointerClick(PointerEventData eventData)
		{
			if (IsInteractable()) onClick.Invoke();
		}
	}
}
