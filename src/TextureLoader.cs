using UnityEngine;

/// <summary>
/// Puts a StreamingAssets image on a paintable layer's SpriteRenderer. A reload starts the layer
/// afresh: the painter's canvas and the coverage checker on this object are cleared at once, and
/// the sprite changes when the load lands.
/// </summary>
public class TextureLoader : MonoBehaviour
{
	string _url;

	public void OnReload(string url) {
		_url = url;
		GetComponent<RenderTexturePainter>().ResetCanvas();
		GetComponent<PaintCompleteChecker>().Reset();

		ResManager.Asset asset = new ResManager.Asset();
		asset.url = url;
		asset.path = ResManager.AssetPath.StreamingAssets;
		asset.type = ResManager.AssetType.Sprite;
		asset.textureReadonly = false;
		ResManager.Instance.LoadAsset(asset, delegate (ResManager.Asset loaded) {
			if (this == null || loaded.url != _url)
				return;
			GetComponent<SpriteRenderer>().sprite = loaded.sprite;
		}, null);
	}
}
