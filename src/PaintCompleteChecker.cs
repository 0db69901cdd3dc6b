using UnityEngine;

/// <summary>
/// Measures how much of a paintable layer has been covered. The layer's SpriteRenderer bounds are
/// split into a gridSize x gridSize grid; ClickDraw maps a screen point through the camera (else
/// Camera.main) into the layer and marks (or, with isErase, clears) every cell whose centre lies
/// within the brush. The brush radius is brushSize times the layer's larger side, so it does not
/// depend on the image's pixel size. Progress is the share of cells marked.
/// </summary>
public class PaintCompleteChecker : MonoBehaviour
{
	public float brushSize = 0.25f;
	public int gridSize = 64;

	bool[] _cells;

	public float Progress {
		get { return Share(_cells); }
	}

	public void ClickDraw(Vector3 screenPos, Camera cam = null, bool isErase = false) {
		_cells = Mark(_cells, gridSize, gameObject, screenPos, cam, brushSize, !isErase);
	}

	public void Reset() {
		_cells = null;
	}

	/// <summary>
	/// The grid work shared with RenderTexturePainter: marks the cells of obj's sprite bounds under
	/// a round brush at the screen point and returns the (possibly new) grid.
	/// </summary>
	public static bool[] Mark(bool[] cells, int n, GameObject obj, Vector3 screenPos, Camera cam, float radiusShare, bool value) {
		if (cells == null)
			cells = new bool[n * n];
		SpriteRenderer sr = obj.GetComponent<SpriteRenderer>();
		if (cam == null)
			cam = Camera.main;
		if (sr.sprite == null)
			return cells;
		Bounds b = sr.bounds;
		Vector3 min = b.min;
		Vector3 size = b.size;
		Vector3 p = cam.ScreenToWorldPoint(screenPos);
		float r = radiusShare * Mathf.Max(size.x, size.y);
		for (int j = 0; j < n; j++) {
			float dy = min.y + (j + 0.5f) * size.y / n - p.y;
			for (int i = 0; i < n; i++) {
				float dx = min.x + (i + 0.5f) * size.x / n - p.x;
				if (dx * dx + dy * dy <= r * r)
					cells[j * n + i] = value;
			}
		}
		return cells;
	}

	public static float Share(bool[] cells) {
		if (cells == null)
			return 0;
		int count = 0;
		foreach (bool c in cells)
			if (c) count++;
		return count / (float)cells.Length;
	}
}
