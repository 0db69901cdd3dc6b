/*
 * Runs the makeup stage: a main toolbar opens one of six tool sub-bars, item buttons apply brow,
 * eyeliner, eye shadow, lipstick, blusher or pupil choices to the girl, and a back button closes
 * the sub-bar and marks that step done. _curTool ties these together. OnToolClick sets it from the
 * button's name, the item handlers and OnBackClick index _subBars, _subTools and toolList with it,
 * and OnBackClick resets it to -1. The finish button appears when isStageFinish returns true after
 * a back click.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class Stage1 : StageBase
{
    /// <summary>
    /// The order matters: OnToolClick turns a button named N into index N-1, so button "3" selects
    /// eyeShadow, which is the one index on which OnBackClick reopens the eyes.
    /// </summary>
    public enum Tools
    {
        eyeBrow, eyeLineer, eyeShadow, blusher, lipStick, pupil
    }

    public Transform btnBack;
    public Transform[] _subBars;
    public Transform[] _subTools;
    public Transform[] toolList;

    public GameObject loading;

    /// <summary>
    /// Counts Init calls against _initCount. Start replaces the default target with
    /// girl.StageNeedInitCount().
    /// </summary>
    int _initedCount = 0;
    int _initCount = 2;

    /// <summary>
    /// Holds the index of the open sub-bar, or -1 while the main toolbar is showing.
    /// </summary>
    int _curTool = -1;

    //VO用的clickCount
    int _browClickedCount = 2;
    int _eyeLinerClickedCount = 2;
    int _pulisClickedCount = 2;
    int _lipStickClikedCount = 2;
    int _blusherClickedCount = 2;
    int _eyeShadowClickedCount = 2;

    public void Init()
    {
        // Calls after the target is reached are ignored, so extra callbacks cannot push the count
        // further. A target of 0 lets the one call from Start through to hide the overlay.
        if (_initCount > 0 && _initedCount >= _initCount)
            return;

        _initedCount++;
        if (_initedCount >= _initCount)
        {
            loading.SetActive(false);
        }
    }

    /// <summary>
    /// Click 1 takes the count from 2 to 3, plays the line and resets it to 0. Clicks 2 and 3 reach
    /// 1 and 2, so click 4 plays again, and so on every third click. The other CheckPlay methods
    /// work the same way.
    /// </summary>
    public void CheckPlayBrowVo()
    {
        _browClickedCount++;
        if (_browClickedCount == 3)
        {
            _browClickedCount = 0;
            AudioManager.Instance.PlaySoundEffect("VO/3 - tools/makeup/Change my makeup style", 1f);
        }
    }
    public void CheckPlayEyeLinerVo()
    {
        _eyeLinerClickedCount++;
        if (_eyeLinerClickedCount == 3)
        {
            _eyeLinerClickedCount = 0;
            AudioManager.Instance.PlaySoundEffect("VO/3 - tools/makeup/Cool eyeliners", 1f);
        }
    }
    public void CheckPlayPupilsVo()
    {
        _pulisClickedCount++;
        if (_pulisClickedCount == 3)
        {
            _pulisClickedCount = 0;
            AudioManager.Instance.PlaySoundEffect("VO/3 - tools/makeup/I like this one!", 1f);
        }
    }
    public void CheckPlayLipStickVo()
    {
        _lipStickClikedCount++;
        if (_lipStickClikedCount == 3)
        {
            _lipStickClikedCount = 0;
            AudioManager.Instance.PlaySoundEffect("VO/3 - tools/makeup/Is this a new lipstick", 1f);
        }
    }
    public void CheckPlayBlusherVo()
    {
        _blusherClickedCount++;
        if (_blusherClickedCount == 3)
        {
            _blusherClickedCount = 0;
            AudioManager.Instance.PlaySoundEffect("VO/3 - tools/makeup/Some blush will light up your face", 1f);
        }
    }
    public void CheckPlayEyeShadowVo()
    {
        _eyeShadowClickedCount++;
        if (_eyeShadowClickedCount == 3)
        {
            _eyeShadowClickedCount = 0;
            AudioManager.Instance.PlaySoundEffect("VO/3 - tools/makeup/Which eye shadow should I pick", 1f);
        }
    }

    public void OnToolClick(GameObject go)
    {
        // Button names are 1-based numbers, so "4" gives _curTool 3 (blusher). A name that is not
        // a number makes int.Parse throw.
        _curTool = int.Parse(go.name) - 1;
        
        OnToolBarMoveOut(_toolBar);
        _subBars[_curTool].gameObject.SetActive(true);
        OnToolBarMoveIn(_subBars[_curTool]);

        // Both methods are invoked by name after the 0.5 s slide, so renaming HideToolbar or
        // ShowBackButton leaves these string calls without a target.
        Invoke("HideToolbar", 0.5f);
        Invoke("ShowBackButton",0.5f);
    }

    public void HideToolbar()
    {
        _toolBar.gameObject.SetActive(false);
    }

    public void ShowBackButton()
    {
        // Grows the button to half scale over 0.5 s and re-enables its UIButton only once the
        // tween completes.
        btnBack.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.5f).OnComplete(() =>
        {
            btnBack.gameObject.GetComponent<UIButton>().enabled = true;
        }
        );
    }

    //工具栏返回按钮
    public void OnBackClick()
    {
        //点击工具栏 箭头返回按钮报错 
        if (_curTool < 0)
        {
            return;
        }
        // The step is flagged before _curTool is cleared below, so the isStageFinish check at the
        // end counts it.
        _isStepFinish[_curTool] = true;

        Transform tool = _subTools[_curTool];
        // The null check allows a _subTools slot to be empty; OnClickPupil, for one, never uses
        // _subTools.
        if (tool != null)
        {
            tool.gameObject.SetActive(false);
        }
        // Needs each toolList entry to have a child that has its own child. That grandchild is
        // switched on before PlayPsDelay runs on the tool.
        toolList[_curTool].GetChild(0).GetChild(0).gameObject.SetActive(true);
        StartCoroutine(PlayPsDelay(toolList[_curTool]));
        OnToolBarMoveOut(_subBars[_curTool]);
        //Coroutine集体延迟 统一回调
        StartCoroutine(OnHideSubBar(_subBars[_curTool].gameObject));
        OnToolBarMoveIn(_toolBar);
        _toolBar.gameObject.SetActive(true);
        // The button is disabled and moved out here, and BackBtnBack restores it 0.55 s later.
        btnBack.gameObject.GetComponent<UIButton>().enabled = false;
        Vector3 pos = btnBack.transform.position;
        OnToolBarMoveOut(btnBack);
        StartCoroutine(BackBtnBack(pos));
        // Index 2 is eyeShadow, so the eyes are reopened when that sub-bar closes.
        if (_curTool == 2)
        {
            girl.SetEyeClose(false);
        }
        _curTool = -1;

        if (isStageFinish())
        {
            ShowFinishButton();
        }
    }

    IEnumerator OnHideSubBar(GameObject go)
    {
        yield return new WaitForSeconds(0.5f);
        go.SetActive(false);
    }

    /// <summary>
    /// After 0.55 s, shrinks the button to zero and puts it back at the position saved in
    /// OnBackClick, so the next ShowBackButton grows it from nothing in its usual place.
    /// </summary>
    IEnumerator BackBtnBack(Vector3 pos)
    {
        yield return new WaitForSeconds(0.55f);
        btnBack.transform.localScale = Vector3.zero;
        btnBack.transform.position = pos;

    }

    public void OnClickEyeBrow(GameObject go)
    {
        int id = int.Parse(go.name);
        girl.OnChooseBrowToScribble(id);
        CheckPlayBrowVo();
        checkStarCount(go.transform.position);

        // The sub-tool is shown only on the first pick after it was hidden. It starts 20 world
        // units to the right and slides back to its placed position over 0.5 s. This relies on
        // _curTool having been set by OnToolClick, since -1 is not a valid index.
        if (!_subTools[_curTool].gameObject.activeSelf)
        {
            Vector3 oldPos = _subTools[_curTool].position;
            _subTools[_curTool].position = _subTools[_curTool].position + new Vector3(20, 0, 0);
            _subTools[_curTool].gameObject.SetActive(true);
            _subTools[_curTool].DOMove(oldPos, 0.5f);
        }
    }

    public void ResetBrow()
    {
        girl.ResetBrow();
    }

    public void OnClickEyeLiner(GameObject go)
    {
        int id = int.Parse(go.name);
        girl.OnChooseEyeLinerToScribble(id);
        CheckPlayEyeLinerVo();
        checkStarCount(go.transform.position);
        if (!_subTools[_curTool].gameObject.activeSelf)
        {
            Vector3 oldPos = _subTools[_curTool].position;
            _subTools[_curTool].position = _subTools[_curTool].position + new Vector3(20, 0, 0);
            _subTools[_curTool].gameObject.SetActive(true);
            _subTools[_curTool].DOMove(oldPos, 0.5f);
        }
    }

    public void ResetEyeLiner()
    {
        girl.ResetEyeLiner();
    }

    public void OnClickEyeShadown(GameObject go)
    {
        int id = int.Parse(go.name);
        girl.OnChooseEyeShadowToScribble(id);
        CheckPlayEyeShadowVo();
        checkStarCount(go.transform.position);
        if (!_subTools[_curTool].gameObject.activeSelf)
        {
            Vector3 oldPos = _subTools[_curTool].position;
            _subTools[_curTool].position = _subTools[_curTool].position + new Vector3(20, 0, 0);
            _subTools[_curTool].gameObject.SetActive(true);
            _subTools[_curTool].DOMove(oldPos, 0.5f);
        }
    }

    public void ResetEyeShadow()
    {
        girl.ResetEyeShadow();
    }

    public void OnClickLipStick(GameObject go)
    {
        int id = int.Parse(go.name);
        girl.OnChooseLipStickToScribble(id);
        CheckPlayLipStickVo();
        checkStarCount(go.transform.position);

        // The sub-tool's image follows the chosen lipstick, so id 4 gives "Stage1/tools/4.png".
        _subTools[_curTool].gameObject.GetComponent<DynamicAsset>().url = "Stage1/tools/" + id + ".png";
        if (!_subTools[_curTool].gameObject.activeSelf)
        {
            Vector3 oldPos = _subTools[_curTool].position;
            _subTools[_curTool].position = _subTools[_curTool].position + new Vector3(20, 0, 0);
            _subTools[_curTool].gameObject.SetActive(true);
            _subTools[_curTool].DOMove(oldPos, 0.5f);
        }
    }

    public void ResetLipStick()
    {
        girl.ResetLipStick();
    }

    public void OnClickBlusher(GameObject go)
    {
        int id = int.Parse(go.name);
        girl.OnChooseBlusherToScribble(id);
        CheckPlayBlusherVo();
        checkStarCount(go.transform.position);
        if (!_subTools[_curTool].gameObject.activeSelf)
        {
            Vector3 oldPos = _subTools[_curTool].position;
            _subTools[_curTool].position = _subTools[_curTool].position + new Vector3(20, 0, 0);
            _subTools[_curTool].gameObject.SetActive(true);
            _subTools[_curTool].DOMove(oldPos, 0.5f);
        }
    }

    public void ResetBlusher()
    {
        girl.ResetBlusher();
    }

    public void OnClickPupil(GameObject go)
    {
        int id = int.Parse(go.name);
        girl.OnChangePupils(id);
        CheckPlayPupilsVo();
        checkStarCount(go.transform.position);
        // Pupils have no sub-tool to slide in, so the back button is shown right after a pick.
        ShowBackButton();
    }

    public void ResetPupils()
    {
        girl.ResetPupils();
    }


    public void OnMakeUpFinish()
    {
        ShowBackButton();
    }

    public void FinishStage()
    {
        // The makeup skill-view coroutine starts before base.FinishStage, and the girl is saved
        // only after the base call.
        _haveSkillView = true;
        StartCoroutine(ShowSkillViewIE(ProfileOverView.Type.makeUp));
        base.FinishStage();
        girl.Save();
    }

    // Use this for initialization
    new void Start()
    {
        // Loads the saved girl, then calls ResetMakeUp and UpdateGirl before base.Start runs.
        girl.Load();
        girl.ResetMakeUp();
        girl.UpdateGirl();

        base.Start();

        AudioManager.Instance.PlayBgMusic("Sounds/BGM/6 - makeup",true);
        ModuleManager.Instance.EnterModule("dailycare1.0_core_makeup", false);
        // When the count is 0, the single Init call below is what hides the loading overlay.
        _initCount = girl.StageNeedInitCount();
        if (_initCount == 0)
        {
            Init();
        }
        // Creates six flags, one per Tools value, all unfinished at the start; OnBackClick sets
        // them by _curTool.
        _isStepFinish = new bool[6];
        for(int i=0;i<6;i++)
        {
            _isStepFinish[i] = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
