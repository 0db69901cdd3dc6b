using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pop-up (Prefabs/PhotoPopUp) showing what the stage's photo camera sees inside rect.
/// </summary>
public class PhotoPopUp : MonoBehaviour
{
	public Image photo;

	Camera _camera;
	Rect _rect;

	public void Init (Camera camera, Rect rect)
	{
		_camera = camera;
		_rect = rect;
	}

	/// <summary>
	/// Renders the camera into a texture of the rect's size and puts it on the photo image.
	/// </summary>
	public void Show ()
	{
		int width = Mathf.CeilToInt (_rect.width);
		int height = Mathf.CeilToInt (_rect.height);
		RenderTexture rt = new RenderTexture (width, height, 24);
		_camera.targetTexture = rt;
		_camera.Render ();
		RenderTexture.active = rt;
		Texture2D texture = new Texture2D (width, height, TextureFormat.RGBA32, false);
		texture.ReadPixels (_rect, 0, 0);
		texture.Apply ();
		_camera.targetTexture = null;
		RenderTexture.active = null;
		Destroy (rt);
		photo.sprite = Sprite.Create (texture, new Rect (0, 0, width, height), new Vector2 (0.5f, 0.5f));
	}

	public void OnClose ()
	{
		Destroy (gameObject);
	}
}
