/*
 * Runs the hair salon stage as a fixed sequence of tools, followed by free styling. Wash,
 * sprinkler, drier, comb, roll and tangtu steps report back through the finish methods, some of
 * them by SendMessage from the tool scripts. Each report calls IncreaseStep, which slides finished
 * tools off the board and the next tool into board slot 4. _isStepFinish has nine flags: 0 to 5
 * for those steps, and 6 to 8 for the style, color and highlight sub-bars, which are marked when
 * their back button is pressed. Tool and option GameObjects are named with numbers, and the code
 * parses those names as indices.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Stage4 : StageBase
{
	public enum Tools
	{
		shampoo,//0
		sprinkler,//1
		hairdrier,//2
		comb,//3
		hairroll,//4
		tangtu,//5
	}
	
	/// <summary>
	/// -1 means no sub-bar is open. OnToolClick sets it from the clicked button's name minus one,
	/// and OnBackClick resets it.
	/// </summary>
	private int _curTool = -1;
	public Transform content;
	public Animator girlAnim;
	public GirlBack girlBack;

	public Transform btnBack;

	/// <summary>
	/// Indexed by _curTool, so it must hold one bar per tool button name, counting from "1".
	/// </summary>
	public Transform[] _subBars;

	public UGUIDrag dragForRoll;

	public Transform Tangtu;
	public Transform TangtuPos;
	public ParticleSystem psForTangtu;

	public Transform toolBar;
	/// <summary>
	/// Indices 0 to 5 hold the sequence tools. Indices 6 to 8 hold the sub-bar buttons, reached as
	/// _curTool + 6.
	/// </summary>
	public Transform[] toolList;
	public Transform board;
	public Image[] rollList;
	private int _rollMoveOutCount = 0;
	public Transform waterPos;

	/// <summary>
	/// Sized to nine and cleared in Start, after base.Start.
	/// </summary>
	private bool[] _isSubStepFinish;

	private Vector3 _tangtuStartPos;
	private bool _isRolling = false;
	private int _rollCount = 0;
	private int _curStep = 0;
	private Vector3 _boardPos;
	private Vector3 _girlPos;

	private bool _isPlayedRollHairVo = false;

	private int _hairStyleClickedCount = 0;//the number of click before we play a vo
	private bool _isPlayedChangeStyleVo=false;
	private bool _isPlayedHightLightVo = false;
	private bool _isPlayedLitterHighLightVo = false;
	public void PlayRollHairVo()
	{
		if (!_isPlayedRollHairVo)
		{
			_isPlayedRollHairVo = true;
			AudioManager.Instance.PlaySoundEffect("VO/3 - tools/hair/I like curly hair");
		}
	}

	public void CheckHairStyleVoPlay()
	{
		_hairStyleClickedCount++;
		// Plays the voice line on every third call, then counts again from zero.
		if (_hairStyleClickedCount >= 3)
		{
			_hairStyleClickedCount = 0;
			AudioManager.Instance.PlaySoundEffect("VO/3 - tools/hair/What kind of hairstyle will match my new look");
		}
	}

	public Sequence OnClick(Transform tran)
	{
		Sequence flow = DOTween.Sequence();
		// Each target is computed from the scale at the moment the sequence is built. The five 0.1
		// s steps therefore squash and stretch around that scale and end exactly on it: 1 becomes
		// 0.92/0.94, 1.02/1.04, 0.82/0.84, 1.12/1.14, then 1.
		flow.Append(tran.DOScale(new Vector3(tran.localScale.x * 0.92f, tran.localScale.y * 0.94f, 1), 0.1f));
		flow.Append(tran.DOScale(new Vector3(tran.localScale.x * 1.02f, tran.localScale.y * 1.04f, 1), 0.1f));
		flow.Append(tran.DOScale(new Vector3(tran.localScale.x * 0.82f, tran.localScale.y * 0.84f, 1), 0.1f));
		flow.Append(tran.DOScale(new Vector3(tran.localScale.x * 1.12f, tran.localScale.y * 1.14f, 1), 0.1f));
		flow.Append(tran.DOScale(new Vector3(tran.localScale.x * 1.00f, tran.localScale.y * 1.00f, 1), 0.1f));
		return flow;

	}



	public void OnToolClick(GameObject go)
	{
		OnClick(go.transform).OnComplete(() =>
			{
				// A button named "2" gives tool 1, which opens _subBars[1] and later marks
				// _isStepFinish[7].
				_curTool = int.Parse(go.name) - 1;
				OnToolBarMoveOut(toolBar);
				OnToolBarMoveIn(_subBars[_curTool]);
				Invoke("ShowBackButton", 0.5f);

				if (_curTool == 0)
				{
					if (!_isPlayedChangeStyleVo)
					{
						_isPlayedChangeStyleVo = true;
						AudioManager.Instance.PlaySoundEffect("VO/3 - tools/hair/Change my hairstyle");
					}
				}
				else if (_curTool == 1)
				{
					if (!_isPlayedHightLightVo)
					{
						_isPlayedHightLightVo = true;
						AudioManager.Instance.PlaySoundEffect("VO/3 - tools/hair/I want some highlights in my hair");
					}
				}
				else if (_curTool == 2)
				{
					if (!_isPlayedLitterHighLightVo)
					{
						_isPlayedLitterHighLightVo = true;
						AudioManager.Instance.PlaySoundEffect("VO/3 - tools/hair/Highlight my hair");
					}
				}


			});

	}

	public void ShowBackButton()
	{
		btnBack.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.5f).OnComplete(() =>
			{
				btnBack.gameObject.GetComponent<UIButton>().enabled = true;
			});
	}

	public void OnBackClick()
	{
		// Without this guard, a back press with no open sub-bar would index with -1 and reach
		// _isStepFinish[5].
		if (_curTool < 0)
		{
			return;
		}

		_isStepFinish[_curTool + 6] = true;

		toolList[_curTool + 6].GetChild(0).GetChild(0).gameObject.SetActive(true);
		StartCoroutine(PlayPsDelay(toolList[_curTool + 6]));

		OnToolBarMoveOut(_subBars[_curTool]);
		OnToolBarMoveIn(toolBar);
		
		// Disabled until ShowBackButton's scale tween re-enables it.
		btnBack.gameObject.GetComponent<UIButton>().enabled = false;
		// The position is saved before the button flies out, so BackBtnBack can put it back at
		// zero scale after 0.55 s, ready for the next ShowBackButton.
		Vector3 pos = btnBack.transform.position;
		OnToolBarMoveOut(btnBack);
		StartCoroutine(BackBtnBack(pos));

		_curTool = -1;
		if (isStageFinish())
		{
			ShowFinishButton();
		}
	}

	IEnumerator BackBtnBack(Vector3 pos)
	{
		yield return new WaitForSeconds(0.55f);
		btnBack.transform.localScale = Vector3.zero;
		btnBack.transform.position = pos;
	}

	private IEnumerator PlayPsDelay(Transform tran)
	{
		yield return new WaitForSeconds(0.5f);
		PlayToolPs(tran.position);
	}

	public void OnBubbleFinish()
	{
		// The wash and sprinkler steps finish together, so a single IncreaseStep moves both off
		// the board.
		_isStepFinish[0] = true;
		_isStepFinish[1] = true;

		toolList[1].GetChild(0).GetChild(0).gameObject.SetActive(true);
		PlayToolPs(toolList[1].transform.position);

		checkStarCount(toolList[1].transform.position);
		IncreaseStep();

	}

	public void OnDrierFinish()
	{
		_isStepFinish[2] = true;
		girlBack.OnWaterFinish();

		toolList[2].GetChild(0).GetChild(0).gameObject.SetActive(true);
		PlayToolPs(toolList[2].transform.position);
		
		checkStarCount(toolList[2].transform.position);
		IncreaseStep();
	}

	public void ShowWater()
	{
		girlBack.ShowWater();

		toolList[0].GetChild(0).GetChild(0).gameObject.SetActive(true);
		PlayToolPs(toolList[0].transform.position);
		checkStarCount(toolList[0].transform.position);

		// Unlocks the sprinkler by enabling its drag and making its image fully opaque.
		toolList[1].GetChild(0).gameObject.GetComponent<UGUIDrag>().enabled = true;
		toolList[1].GetChild(0).gameObject.GetComponent<Image>().color = new Color(1f, 1f,1f, 1f);
	}

	public void OnCombFinish()
	{
		_isStepFinish[3] = true;

		toolList[3].GetChild(0).GetChild(0).gameObject.SetActive(true);
		PlayToolPs(toolList[3].transform.position);
		checkStarCount(toolList[3].transform.position);
		IncreaseStep();
	}

	public void OnRollHair(GameObject go)
	{
		if (_isRolling)
			return;
		_isRolling = true;
		// The spot number from the object's name selects the "girl_back_straight" clip. The spot's
		// collider is then disabled so that spot cannot be rolled twice.
		int spot = int.Parse(go.name);

		go.GetComponent<BoxCollider2D>().enabled = false;
		dragForRoll.OnEndDrag(null);

		dragForRoll.enabled = false;

		dragForRoll.gameObject.SetActive(false);

		AudioManager.Instance.PlaySoundEffect("Sounds/Sounds/Pour Cereal");
		girlAnim.Play("girl_back_straight" + spot);
		_rollCount++;
		// _isRolling blocks further rolls for 2.1 s, until EnableRollDrag brings the roll drag
		// back.
		Invoke("EnableRollDrag", 2.1f);
	}

	public void OnRollClicked()
	{
		FingerScript.HideFinger(finger.gameObject);
		// The image at the current index starts transparent and fades in over one second. Each
		// call uses the next entry, so calls must not exceed rollList.Length.
		rollList[_rollMoveOutCount].color = new Color(1, 1, 1, 0);
		rollList[_rollMoveOutCount].gameObject.SetActive(true);
		rollList[_rollMoveOutCount].DOFade(1f, 1f);
		AudioManager.Instance.PlaySoundEffect("Sounds/Sounds/Pour Cereal");
		_rollMoveOutCount++;
	}

	public void EnableRollDrag()
	{
		_isRolling = false;
		dragForRoll.gameObject.SetActive(true);
		dragForRoll.enabled = true;
		// Four completed rolls finish step 4.
		if (_rollCount >= 4)
		{
			_isStepFinish[4] = true;
			PlayToolPs(toolList[4].transform.position);
			checkStarCount(dragForRoll.transform.position);
			IncreaseStep();
		}
	}

	public void OnRollRemoveAll()
	{
		_isStepFinish[5] = true;
		PlayToolPs(toolList[5].transform.position);
		toolList[5].GetChild(0).GetChild(0).gameObject.SetActive(true);
		Invoke("ChangeScene", 0.5f);

	}

	public void ChangeScene()
	{

		board.DOMove(board.position + new Vector3(-20f, 0, 0), 0.5f);
		toolList[4].DOMove(toolList[4].position + new Vector3(-20f,0, 0), 0.5f);
		// The back view slides to x = 20 and is then replaced by the front girl. Start moved that
		// girl 20 units right, and here she slides back to her saved position before the tool bar
		// returns.
		girlBack.transform.DOMoveX(20f, 1f).OnComplete(() =>
			{
				girlBack.gameObject.SetActive(false);
				girl.gameObject.SetActive(true);

				girl.transform.DOMove(_girlPos, 1f).OnComplete(() =>
					{
						OnToolBarMoveIn(toolBar);

					});
			});
	}

	public void OnTangTuStart(GameObject go)
	{

		go.GetComponent<UGUIDrag>().OnEndDrag(null);
		go.GetComponent<UGUIDrag>().enabled = false;
		FingerScript.HideFinger(finger.gameObject);
		go.gameObject.SetActive(false);

		checkStarCount(go.transform.position);

		_tangtuStartPos = Tangtu.position;
		Tangtu.DOMove(TangtuPos.position, 0.5f).OnComplete(() =>
		{
			psForTangtu.Play();
			Invoke("OnTangtuFinish", 4f);

			AudioManager.Instance.PlayMusic("Sounds/Sounds/hairSteam");
			// Brings the roll tool back to board slot 4 while the steam plays. OnTangtuFinish runs
			// four seconds later.
			toolList[4].DOMove(board.GetChild(4).position, 0.5f);
		});
	}

	public void OnTangtuFinish()
	{
		girlAnim.Play("girl_back_wave_breath_2");
		girlBack.SetTangTuFinish();

		AudioManager.Instance.StopMusicByPath("Sounds/Sounds/hairSteam");

		Tangtu.DOMove(_tangtuStartPos, 0.5f).OnComplete(() =>
		{

			FingerScript.doUpdownFinger(finger, waterPos.position);
		});
	}

	public void IncreaseStep()
	{ 
		_curStep++;
		// _curStep counts finish reports: 1 after washing, 2 after drying, 3 after combing, 4
		// after rolling. Each case slides the finished tool 20 units left and moves the next one
		// into board slot 4.
		switch (_curStep)
		{
			case 1:
				toolList[0].DOMove(toolList[0].position + new Vector3(-20f, 0, 0), 0.5f);
				toolList[1].DOMove(toolList[1].position + new Vector3(-20f, 0, 0), 0.5f);
				toolList[2].DOMove(board.GetChild(4).position, 0.5f);
				break;
			case 2:
				toolList[2].DOMove(toolList[2].position + new Vector3(-20f, 0, 0), 0.5f);
				toolList[3].DOMove(board.GetChild(4).position, 0.5f);
				break;
			case 3:
				toolList[3].DOMove(toolList[3].position + new Vector3(-20f, 0, 0), 0.5f);
				toolList[4].DOMove(board.GetChild(4).position, 0.5f);
				break;
			case 4:
				toolList[4].DOMove(toolList[4].position + new Vector3(-20f, 0, 0), 0.5f);
                toolList[5].DOMove(board.GetChild(4).position, 0.5f).OnComplete(() =>
					{
                        // The handler is attached once the tangtu reaches the board, and it
                        // replays the finger hint on every drag start.
                        toolList[5].GetChild(0).gameObject.GetComponent<UGUIDrag>().OnBeginDragAction += (UGUIDrag arg1, PointerEventData arg2) =>
						{
							FingerScript.doUpdownFinger(finger, waterPos.position);
						};
	                    
				});
				break;
		}

	}

	public void InitScrollBar()
	{
		_boardPos = board.transform.position;
		// The board starts 20 units to the right and slides back to its saved place. Only then are
		// the first two tools moved into slots 0 and 1.
		board.position += new Vector3(20f, 0, 0);
		board.transform.DOMove(_boardPos, 0.5f).OnComplete(() =>
		{
			toolList[0].transform.DOMove(board.GetChild(0).position, 0.5f);
			toolList[1].transform.DOMove(board.GetChild(1).position, 0.5f);
		});
	}

	public void OnChangeHair(GameObject go)
	{
		int hairId = int.Parse(go.name);
		CheckHairStyleVoPlay();
		checkStarCount(go.transform.position);
		girl.OnChangeHair(hairId);
    }
    
	public void OnSetHairColor(GameObject go)
	{
		int hairColor = int.Parse(go.name) - 1;
		checkStarCount(go.transform.position);
		girl.OnSetHairColor(hairColor);
	}

	public void OnSetLittleHairColor(GameObject go)
	{
		int hairColor = int.Parse(go.name) - 1;
		checkStarCount(go.transform.position);
		girl.OnSetLittleHairColor(hairColor);
	}

	public void FinishStage()
	{
		_haveSkillView = true;
		StartCoroutine(ShowSkillViewIE(ProfileOverView.Type.hair));
		base.FinishStage();
		girl.Save();
	}

	// Use this for initialization
	void Start()
	{
		girl.Load();
		girl.ResetHair();
		girl.UpdateMakeUp();
		Invoke("OnHideGirl", 0.5f);
		ModuleManager.Instance.EnterModule("dailycare1.0_core_hairsalon");
        AudioManager.Instance.PlayBgMusic("Sounds/BGM/7 - dressup, change bg, decorate photo");

        

		// The saved position is where ChangeScene returns the front girl.
		_girlPos = girl.transform.position;
		girl.transform.position += new Vector3(20f, 0, 0);
		base.Start();
		
		_isStepFinish = new bool[9];
		for (int i = 0; i < 9 ; i++)
		{
			_isStepFinish[i] = false;
		}
		
		InitScrollBar();
		
	}

	public void OnHideGirl()
	{
	}

	// Update is called once per frame
	void Update()
	{
		base.Update();

	}
}
