using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pop-up (Prefabs/ProfileOverView) about the girl. Skill mode, after a stage: raises one skill by
/// skillStep, saves her and tells the stage OnSkillHide on close. Profile mode, on the map: photo,
/// name, skills, rank and fans; a new name is saved and reported upwards as OnChangeName.
/// </summary>
public class ProfileOverView : MonoBehaviour
{
	public enum Type
	{
		makeUp,
		dressUp,
		hair
	}

	public const int skillStep = 10;

	public Image photo;
	public Text txtName;
	public Text txtMakeUp;
	public Text txtDressUp;
	public Text txtHair;
	public Text txtRank;
	public Text txtFans;

	Girl _girl;
	bool _isSkill;

	public void InitSkill (Girl girl, Type type)
	{
		_girl = girl;
		_isSkill = true;
		if (type == Type.makeUp) {
			girl.makeUpExp += skillStep;
		} else if (type == Type.dressUp) {
			girl.dressUpExp += skillStep;
		} else {
			girl.hairExp += skillStep;
		}
		girl.Save ();
		Refresh ();
	}

	public void InitProfile (Girl girl, Sprite sprPhoto)
	{
		_girl = girl;
		_isSkill = false;
		photo.sprite = sprPhoto;
		Refresh ();
	}

	void Refresh ()
	{
		txtName.text = _girl.name;
		txtMakeUp.text = _girl.makeUpExp.ToString ();
		txtDressUp.text = _girl.dressUpExp.ToString ();
		txtHair.text = _girl.hairExp.ToString ();
		txtRank.text = _girl.rankExp.ToString ();
		txtFans.text = _girl.fansCount.ToString ();
	}

	/// <summary>
	/// Called by the name field when editing ends; an empty name is ignored.
	/// </summary>
	public void OnNameEdit (string newName)
	{
		if (string.IsNullOrEmpty (newName) || newName == _girl.name) {
			return;
		}
		_girl.name = newName;
		_girl.Save ();
		txtName.text = newName;
		SendMessageUpwards ("OnChangeName", SendMessageOptions.DontRequireReceiver);
	}

	public void OnClose ()
	{
		SendMessageUpwards (_isSkill ? "OnSkillHide" : "OnHidePop", SendMessageOptions.DontRequireReceiver);
		Destroy (gameObject);
	}
}
