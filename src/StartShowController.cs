using UnityEngine;

/// <summary>
/// Drives one posed animation; OnTakePhoto is meant as an animation event that freezes the pose and
/// asks StartShow for the next.
/// </summary>
public class StartShowController : MonoBehaviour
{
    public StartShow show;
    
	public void OnTakePhoto() {
		var anim = this.gameObject.GetComponent<Animator> ();
		anim.speed = 0.0f;
        show.OnNextPose();
	}

	public void OnNextPose(int photoCount) {
		var anim = this.gameObject.GetComponent<Animator> ();
		
		anim.speed = 1.0f;
		// Pose clips are named girl_front_exp1 onward, one above the photo count.
		anim.Play("girl_front_exp" + (photoCount + 1));
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

	}
}
