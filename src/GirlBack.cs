/*
 * Controls the back-view hair objects of a character. The On...Finish methods swap each default
 * hair object for its finished one. SetTangTuFinish hides the finished hair and then shows the
 * roll objects. Clicking a roll plays its wave animation and tells the stage. When four rolls have
 * finished, the stage receives OnRollRemoveAll.
 */
using UnityEngine;
using System.Collections;

public class GirlBack : CharactorBase
{
	// Animator
	private Animator _anim;


	public SpriteRenderer sprWaterOnHead;

	public GameObject goHair1Default;
	public GameObject goHair1;
	public GameObject goHair2Default;
	public GameObject goHair2;
	public GameObject goHairBG;
	public GameObject goHair3Default;
	public GameObject goHair3;
	public GameObject goHair4Default;
	public GameObject goHair4;

	public GameObject[] rollWave;

	public GameObject[] Wavehair;

	public StageBase stage;


	public void ShowWater()
	{
		// The head water starts fully transparent, so it stays invisible until SetWaterColor gives
		// it a visible alpha.
		sprWaterOnHead.color = new Color(1, 1, 1, 0);
		sprWaterOnHead.gameObject.SetActive(true);
	}

	public void SetWaterColor(Color color)
	{
		sprWaterOnHead.color = color;
	}

	public void OnWaterFinish()
	{
		goHairBG.SetActive(false);
	}

	public void OnStraitHair1Finish()
	{
		goHair1.SetActive(true);
		goHair1Default.SetActive(false);
	}

	public void OnStraitHair2Finish()
	{
		goHair2.SetActive(true);
		goHair2Default.SetActive(false);
	}

	public void OnStraitHair3Finish()
	{
		goHair3.SetActive(true);
		goHair3Default.SetActive(false);
	}

	public void OnStraitHair4Finish()
	{
		goHair4.SetActive(true);
		goHair4Default.SetActive(false);
	}

	public void SetTangTuFinish()
	{
		goHair1.SetActive(false);
		goHair2.SetActive(false);
		goHair3.SetActive(false);
		goHair4.SetActive(false);

		StartCoroutine(TangtuSet());

	}

	IEnumerator TangtuSet()
	{
		// Waiting for the end of the frame shows every roll object only after the hair objects
		// hidden in SetTangTuFinish.
		yield return new WaitForEndOfFrame();

		for(int i=0; i<rollWave.Length; ++i)
		{
			rollWave[i].SetActive(true);
		}


	}

	void Start()
	{
		_anim = gameObject.GetComponent<Animator>();
	}

	void Update()
	{

	}


	public void OnWaveStart(int index)
	{

		rollWave[index].SetActive(false);
	}

	public void OnWaveEnd(int index)
	{

		Wavehair[index].SetActive(true);
		// This clears the lock set by OnRollClick and counts the finished roll; the fourth count
		// sends OnRollRemoveAll to the stage.
		_isRolling = false;
		++_removedRollCount;
		if(_removedRollCount >= 4)
		{
			stage.SendMessage("OnRollRemoveAll");
		}
	}

	public void OnRollClick(int index)
	{

		// Clicks are ignored while a wave is running; index 2, for example, plays the state
		// girl_back_wave2.
		if (_isRolling) return;
		_isRolling = true;
		_anim.Play("girl_back_wave" + index);
		
		stage.SendMessage("OnRollClicked");

	}

	private int _removedRollCount = 0;
	private bool _isRolling = false;

}
