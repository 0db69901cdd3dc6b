using UnityEngine;

/// <summary>
/// Stage5 falling box (prefab Prefabs/BoxForStage5, with a BoxCollider2D). init picks its type,
/// then it falls by speed world units a second and is removed below bottomY. A click reports the
/// type to the stage and removes the box.
/// </summary>
public class DropBox : MonoBehaviour
{
	/// <summary>
	/// Types up to plus are good boxes.
	/// </summary>
	public enum Type
	{
		photo,
		plus,
		minus
	}

	public Type type;
	public float speed = 3f;
	public float bottomY = -6f;
	// One look per type, in Type order; only the chosen one is shown.
	public GameObject[] looks = new GameObject[0];

	private Stage5 _stage;

	/// <summary>
	/// With havePhoto set, a photo box is already out and photo is left out of the pick.
	/// </summary>
	public Type init(Stage5 stage, bool havePhoto) {
		_stage = stage;
		type = (Type)Random.Range(havePhoto ? (int)Type.plus : (int)Type.photo, (int)Type.minus + 1);
		for (int i = 0; i < looks.Length; i++)
			looks[i].SetActive(i == (int)type);
		return type;
	}

	void Update() {
		transform.position += new Vector3(0, -speed * Time.deltaTime, 0);
		if (transform.position.y < bottomY)
			Destroy(gameObject);
	}

	void OnMouseDown() {
		_stage.OnBoxClick(type);
		Destroy(gameObject);
	}
}
