using UnityEngine;

/// <summary>
/// Empty component: it holds no state and runs no code in Start or Update.
/// </summary>
public class HairRoll : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
