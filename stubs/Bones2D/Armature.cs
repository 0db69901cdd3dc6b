// Stand-in for Bones2D's Armature (the skeleton renderer is not on this machine): only the sprite swap the game calls.
using UnityEngine;

namespace Bones2D
{
	/// <summary>
	/// The skeleton's root component. Its parts are child objects named after their meshes, each
	/// drawn by a SpriteRenderer.
	/// </summary>
	public class Armature : MonoBehaviour
	{
		/// <summary>
		/// Puts the whole texture as the sprite of the part named spriteMeshName (searched anywhere
		/// under the armature, active or not) and, when given, its material. isReset is the
		/// skeleton's mesh-rebuild flag; parts here are plain sprites, so there is nothing to rebuild.
		/// Returns false when no such part (or texture) exists.
		/// </summary>
		public bool ChangeSpriteMesh(string spriteMeshName, Texture2D texture, Material material = null, bool isReset = true)
		{
			Transform part = FindPart(transform, spriteMeshName);
			if (part == null || texture == null) return false;
			SpriteRenderer sr = part.GetComponent<SpriteRenderer>();
			if (sr == null) return false;
			sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			if (material != null) sr.material = material;
			return true;
		}

		static Transform FindPart(Transform t, string name)
		{
			for (int i = 0; i < t.childCount; i++)
			{
				Transform c = t.GetChild(i);
				if (c.name == name) return c;
				Transform found = FindPart(c, name);
				if (found != null) return found;
			}
			return null;
		}
	}
}
