/*
 * Runs the spa stage, a StageBase with six tools indexed as in Tools. _isStepFinish records each
 * tool's completion. InitScroll unlocks the toolbar: first only soap, then the other five once
 * soap finishes. Each finish handler marks its step and activates the tool's first grandchild. It
 * also plays particles, awards toolFinishStarCount stars and shows the finish button when
 * isStageFinish reports true. Tool buttons are numbered by GameObject name, 1-based, and these map
 * onto indices in _subBars, toolList and _isStepFinish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Stage3 : StageBase
{
    /// <summary>
    /// Index order matters: handlers hard-code soap 0, facialscrub 1, pimples 2, blackrim 3,
    /// facialmask 4, water 5.
    /// </summary>
    public enum Tools
    {
        soap,
        facialscrub,
        pimples,
        blackrim,
        facialmask,
        water,
    }

    public Transform btnMaskBack;
    public Transform btnBack;
    public Transform[] _subBars;
    public FacialScrub facialScrub;
    public Transform sprinkler;
    public ParticleSystem psForMask;
    public Transform steam;

    public Transform[] toolList;

    public ParticleSystem psForUnlock;

    /// <summary>
    /// -1 means no sub bar is open; OnBackClick does nothing in that state.
    /// </summary>
    private int _curTool = -1;

    public void OnToolClick(GameObject go)
    {
        // A name of "3" gives index 2, the pimples sub bar; a non-numeric name makes int.Parse
        // throw FormatException.
        _curTool = int.Parse(go.name) - 1;
        OnToolBarMoveOut(_toolBar);
        OnToolBarMoveIn(_subBars[_curTool]);
    }

    public void OnToolUseEvent(GameObject go)
    {
         // The tool's drag is ended and then disabled before its sub bar opens.
         go.GetComponent<UGUIDrag>().OnEndDrag(null);
        go.GetComponent<UGUIDrag>().enabled = false;
        _curTool = int.Parse(go.name) - 1;
        OnToolBarMoveOut(_toolBar);
        OnToolBarMoveIn(_subBars[_curTool]);         
        // The mask tool applies mask 1 at once and shows its own back button.
        if (_curTool == 4)
        {
            OnChooseFacialMaskDefault();
        }

    }


    public void ShowBackButton()
    {
        btnBack.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.5f).OnComplete(() => { btnBack.gameObject.GetComponent<UIButton>().enabled = true; });
    }

    public void ShowMaskBackButton()
    {
        btnMaskBack.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.5f).OnComplete(() => { btnMaskBack.gameObject.GetComponent<UIButton>().enabled = true; });
    }

    public void OnBackClick()
    {
        if (_curTool < 0)
        {
            return;
        }
        // Marks whichever tool is open as finished, without checking what was done with it.
        _isStepFinish[_curTool] = true;
        OnToolBarMoveOut(_subBars[_curTool]);
        OnToolBarMoveIn(_toolBar);
        btnBack.gameObject.GetComponent<UIButton>().enabled = false;
        OnToolBarMoveOut(btnBack);
        // The position is captured before the move-out so BackBtnBack can restore it at zero
        // scale, ready for ShowBackButton to scale it in again.
        Vector3 pos = btnBack.transform.position;
        StartCoroutine(BackBtnBack(pos));
        _curTool = -1;

        if (isStageFinish())
        {
            ShowFinishButton();
        }
    }

    IEnumerator BackBtnBack(Vector3 pos, Transform button = null)
    {
        if (button == null)
        {
            button = btnBack;
        }
        yield return new WaitForSeconds(0.55f);
        button.localScale = Vector3.zero;
        button.position = pos;
    }

    public void OnMakeUpFinish()
    {
        ShowBackButton();
    }


    public void OnBubbleStepOneFinish()
    {
        PlayToolPs(Vector3.zero);
    }

    public void OnBubbleFinish()
    {
        _isStepFinish[0] = true;
        toolList[0].GetChild(0).GetChild(0).gameObject.SetActive(true);
        toolList[0].GetChild(0).gameObject.GetComponent<UGUIDrag>().enabled = false;
        // Greys all six tools and locks their drags, then enables drags on 1 to 5 and restores
        // colour on 0 to 5; soap stays locked.
        InitScroll(1, 6);
        StartCoroutine(PlayPsDelay(toolList[0]));
        star.StarFly(toolList[0].position, toolFinishStarCount);
        girl.IncreasStar(toolFinishStarCount);
        girl.HideDirty();
    }

    /// <summary>
    /// Step 1 is not marked here; the sprinkler is moved to the world origin and step 1 completes
    /// in OnSprinklerScribleFacialScrubFinish.
    /// </summary>
    public void OnScribleFacialScrubFinish()
    {
        OnToolBarMoveOut(_subBars[_curTool]);
        _curTool = -1;
        sprinkler.DOMove(Vector3.zero, 0.5f);
    }

    public void OnSprinklerScribleFacialScrubFinish()
    {
        OnToolBarMoveIn(_toolBar);
        _isStepFinish[1] = true;
        toolList[1].GetChild(0).GetChild(0).gameObject.SetActive(true);
        OnAddStar(toolList[1]);
        StartCoroutine(PlayPsDelay(toolList[1]));

        if (isStageFinish())
        {
            ShowFinishButton();
        }
    }

    public void OnAddStar(Transform tran)
    {
        StartCoroutine(AddStar(tran.position));
    }

    IEnumerator AddStar(Vector3 pos)
    {
        yield return new WaitForSeconds(.5f);
        star.StarFly(pos, toolFinishStarCount);
        girl.IncreasStar(toolFinishStarCount);
    }

    public void OnMaskBackClick()
    {
        _isStepFinish[4] = true;
        toolList[4].GetChild(0).GetChild(0).gameObject.SetActive(true);
        OnToolBarMoveOut(_subBars[4]);
        AudioManager.Instance.PlaySoundEffect("VO/3 - tools/spa/I really need to take a break");
        btnMaskBack.gameObject.GetComponent<UIButton>().enabled = false;
        Vector3 pos = btnMaskBack.transform.position;
        OnToolBarMoveOut(btnMaskBack);
        StartCoroutine(BackBtnBack(pos,btnMaskBack));
        _curTool = -1;
        psForMask.Play();
        // The mask finishes 4 s later in MaskFinish, found by name through Invoke, so renaming
        // that method breaks this call.
        Invoke("MaskFinish", 4f);

    }

    public void MaskFinish()
    {
        
        girl.HideMask();
        OnToolBarMoveIn(_toolBar);
        OnAddStar(toolList[4]);
        StartCoroutine(PlayPsDelay(toolList[4]));

        if (isStageFinish())
        {
            ShowFinishButton();
        }


    }

    public void OnChooseFacialScrub(GameObject go)
    {
        int index = int.Parse(go.name);
        facialScrub.Init(index);
        checkStarCount(go.transform.position);
        girl.OnFacialScrubClick(index);
    }

    public void OnScribleBlackRimFinish()
    {
        _isStepFinish[3] = true;
        toolList[3].GetChild(0).GetChild(0).gameObject.SetActive(true);
        toolList[3].GetChild(0).gameObject.GetComponent<UGUIDrag>().enabled = false;
        PlayToolPs(toolList[3].position);
        star.StarFly(toolList[3].position, toolFinishStarCount);
        girl.IncreasStar(toolFinishStarCount);

        if (isStageFinish())
        {
            ShowFinishButton();
        }
    }

    public void OnPimplesFinish(GameObject go)
    {
        go.GetComponent<UGUIDrag>().enabled = false;
        _isStepFinish[2] = true;
        toolList[2].GetChild(0).GetChild(0).gameObject.SetActive(true);
        StartCoroutine(PlayPsDelay(toolList[2]));
        star.StarFly(go.transform.position, toolFinishStarCount);
        girl.IncreasStar(toolFinishStarCount);

        if (isStageFinish())
        {
            ShowFinishButton();
        }
    }

    public void OnChooseFacialMaskDefault()
    {
        ShowMaskBackButton();
        girl.OnChangemask(1);
    }

    public void OnChooseFacialMask(GameObject go)
    {
        ShowMaskBackButton();
        int _index = int.Parse(go.name);
        checkStarCount(go.transform.position);
        girl.OnChangemask(_index);
    }

    public void OnWaterStart(GameObject go)
    {
        go.GetComponent<UGUIDrag>().OnEndDrag(null);
        go.GetComponent<UGUIDrag>().enabled = false;
        // Water awards its stars when it starts. Its step is only marked done in WaterFinish.
        star.StarFly(go.transform.position, toolFinishStarCount);
        girl.IncreasStar(toolFinishStarCount);
        OnToolBarMoveOut(_toolBar); 
        AudioManager.Instance.PlaySoundEffect("VO/3 - tools/spa/Face steaming is so relaxing");
        Vector3 origin = steam.transform.position;
        // The steam starts 20 units to the right and slides back, and its loop sound begins after
        // it arrives.
        steam.transform.position = steam.transform.position + new Vector3(20, 0, 0);
        steam.gameObject.SetActive(true);
		steam.transform.DOMove (origin, 0.5f).OnComplete (() => {
			AudioManager.Instance.PlayMusic ("Sounds/Sounds/faceSteam");
		}
		);
        girl.StartWater();
    }

    public void WaterFinish()
    {
        steam.DOScale(Vector3.zero, .5f).OnComplete(() => { steam.gameObject.SetActive(false); }); 
		AudioManager.Instance.StopMusicByPath ("Sounds/Sounds/faceSteam");
        _isStepFinish[5] = true;
        toolList[5].GetChild(0).GetChild(0).gameObject.SetActive(true);
        OnToolBarMoveIn(_toolBar); 
        StartCoroutine(PlayPsDelay(toolList[5]));

        if (isStageFinish())
        {
            ShowFinishButton();
        }
    }

    public void FinishStage()
    {
        _haveSkillView = true;
        // The skill view coroutine is started before base.FinishStage runs, and the girl is saved
        // last.
        StartCoroutine(ShowSkillViewIE(ProfileOverView.Type.makeUp));
        base.FinishStage();
        girl.Save();
    }

    public void InitScroll(int startIndex, int endIndex)
    {
        // Traced: InitScroll(0, 1) enables and colours tool 0 only, leaving 1 to 5 grey and
        // locked; endIndex is capped at 6.
        if (endIndex > 6)
        {
            endIndex = 6;
        }
        for (int i = 0; i < 6; i++)
        {
            toolList[i].GetChild(0).gameObject.GetComponent<UGUIDrag>().enabled = false;
            toolList[i].GetChild(0).gameObject.GetComponent<UnityEngine.UI.Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
        }
        for (int i = 0; i < endIndex; i++)
        {
            if (i >= startIndex)
            {
                toolList[i].GetChild(0).gameObject.GetComponent<UGUIDrag>().enabled = true;
            }
            toolList[i].GetChild(0).gameObject.GetComponent<UnityEngine.UI.Image>().color = new Color(1f, 1f, 1f, 1f);
        }
    }





    void Start()
    {
        girl.Load();
        base.Start();
        ModuleManager.Instance.EnterModule("dailycare1.0_noncore_spa", false);
        AudioManager.Instance.PlayBgMusic("Sounds/BGM/5 - spa", true);
        // Sized from the enum, giving six entries, one per tool.
        _isStepFinish = new bool[Enum.GetValues(typeof(Tools)).Length];

        for (int i = 0; i < Enum.GetValues(typeof(Tools)).Length; i++)
        {
            _isStepFinish[i] = false;
        }
        InitScroll(0, 1);

    }

    void Update()
    {
        base.Update();
    }



}
