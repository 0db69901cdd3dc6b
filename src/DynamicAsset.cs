using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Shows an image from StreamingAssets on this object's Image or SpriteRenderer. Setting url
/// loads it (when autoLoad), and so does enabling the component, so an object can wait disabled
/// with its url set and show it when turned on. While the component is off or its object is
/// inactive nothing loads. onInited is raised after each load that lands; a load overtaken by a
/// newer url is dropped.
/// </summary>
public class DynamicAsset : MonoBehaviour
{
	public bool autoLoad = true;
	public bool cacheAsset = false;
	public UnityEvent onInited = new UnityEvent();

	string _url;

	public string url {
		get { return _url; }
		set {
			_url = value;
			if (autoLoad)
				Load();
		}
	}

	void OnEnable() {
		Load();
	}

	void Load() {
		if (string.IsNullOrEmpty(_url) || !enabled || !gameObject.activeInHierarchy)
			return;
		ResManager.Asset asset = new ResManager.Asset();
		asset.url = _url;
		asset.path = ResManager.AssetPath.StreamingAssets;
		asset.type = ResManager.AssetType.Sprite;
		ResManager.Instance.LoadAsset(asset, OnLoaded, null, cacheAsset);
	}

	void OnLoaded(ResManager.Asset asset) {
		if (this == null || asset.url != _url)
			return;
		Image image = GetComponent<Image>();
		if (image != null) {
			image.sprite = asset.sprite;
		} else {
			SpriteRenderer sr = GetComponent<SpriteRenderer>();
			if (sr != null)
				sr.sprite = asset.sprite;
		}
		onInited.Invoke();
	}
}
