using UnityEngine;

/// <summary>
/// The paint canvas over a layer: the same coverage grid as PaintCompleteChecker over the layer's
/// sprite bounds. ClickDraw paints a round brush of brushScale times brushSize (a share of the
/// layer's larger side) at the screen point, or wipes it when isErase. ShowScribbleComplete
/// fills the whole canvas and ResetCanvas empties it; Progress is the share painted. No pixels
/// are drawn.
/// </summary>
public class RenderTexturePainter : MonoBehaviour
{
	public bool isErase = false;
	public float brushSize = 0.25f;
	public int gridSize = 64;

	bool[] _cells;

	public float Progress {
		get { return PaintCompleteChecker.Share(_cells); }
	}

	/// <summary>
	/// pen, drawMaterial and target stand for the brush texture, its material and the render
	/// target; the coverage grid does not use them.
	/// </summary>
	public void ClickDraw(Vector3 screenPos, Camera cam = null, Texture pen = null, float brushScale = 1f, Material drawMaterial = null, RenderTexture target = null) {
		_cells = PaintCompleteChecker.Mark(_cells, gridSize, gameObject, screenPos, cam, brushSize * brushScale, !isErase);
	}

	public void ShowScribbleComplete() {
		_cells = new bool[gridSize * gridSize];
		for (int i = 0; i < _cells.Length; i++)
			_cells[i] = true;
	}

	public void ResetCanvas() {
		_cells = null;
	}
}
