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
		RenderTexturePainter painter = GetComponent<RenderTexturePainter>();
		if (painter != null)
			painter.ResetCanvas();
		PaintCompleteChecker checker = GetComponent<PaintCompleteChecker>();
		if (checker != null)
			checker.Reset();

		ResManager.Asset asset = new ResManager.Asset();
		asset.url = url;
		asset.path = ResManager.AssetPath.StreamingAssets;
		asset.type = ResManager.AssetType.Sprite;
		asset.textureReadonly = false;
		ResManager.Instance.LoadAsset(asset, delegate (ResManager.Asset loaded) {
			if (this == null || loaded.url != _url)
				return;
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			if (sr != null)
				sr.sprite = loaded.sprite;
		}, null);
	}
}
