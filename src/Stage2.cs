/*
 * Runs the dress-up stage with seven tool sub-bars over a main toolbar. A numbered tool button
 * sets _curTool, slides its sub-bar in and shows the back button. Item buttons parse their own
 * name as an id, change that part of the girl, play a shine sound, move the dress particle system
 * to the changed part, play a random feedback animation and count toward a common voice line.
 * OnBackClick marks the open step finished, returns to the main toolbar and shows the finish
 * button once isStageFinish returns true.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class Stage2 : StageBase
{
    /// <summary>
    /// The order matches the 1-based tool button names: "3" gives index 2 (dress) and "7" gives
    /// index 6 (headdress), the two indices that get their own voice line.
    /// </summary>
    public enum Tools
    {
        cloth, hip,dress, sock, shoes, coat,headdress
    }
    public Transform btnBack;
    public Transform[] _subBars;
    public Transform[] toolList;
    public ParticleSystem psForDress;
    public Animator girlAnim;

    int _curTool = -1;

    //角色点击次数
    int _clickCount = 2;
    //dress vo
    int _clickDressCount = 1;
    //headDress vo
    int _clickHeadDressCount = 1;

    /// <summary>
    /// Plays on every call; unlike CheckPlayCommonVo, there is no counter.
    /// </summary>
    public void CheckPlayDressVO()
    {
        AudioManager.Instance.PlaySoundEffect("VO/3 - tools/dressup/Beautiful dress", 1f);
    }

    public void CheckPlayHeaddressVO()
    {
        AudioManager.Instance.PlaySoundEffect("VO/3 - tools/dressup/Add some headwear", 1f);
    }

    /// <summary>
    /// Starting from 2, the first change plays the common line and resets the count to 0. After
    /// that, every third change plays it.
    /// </summary>
    public void CheckPlayCommonVo()
    {
        _clickCount++;
        if(_clickCount == 3)
        {
            CommonManager.Instance.PlayCommonVO();
            _clickCount = 0;
        }
    }

    public void OnToolClick(GameObject go)
    {
        // A name such as "7" gives _curTool 6. Unlike in Stage1, the main toolbar is not
        // deactivated here.
        _curTool = int.Parse(go.name) - 1;

        OnToolBarMoveOut(_toolBar);
        OnToolBarMoveIn(_subBars[_curTool]);
        _subBars[_curTool].gameObject.SetActive(true);
        // Invoked by name after 0.5 s, so the method must keep the name ShowBackButton.
        Invoke("ShowBackButton",0.5f);
        if (_curTool == 2)
        {
            CheckPlayDressVO();
        }
        else if (_curTool == 6)
        {
            CheckPlayHeaddressVO();
        }
    }

    IEnumerator OnHideSubBar(GameObject go)
    {
        yield return new WaitForSeconds(0.5f);
        go.SetActive(false);
    }

    public void ShowBackButton()
    {
        // Grows the button to half scale over 0.5 s and re-enables its UIButton only when the
        // tween completes.
        btnBack.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.5f).OnComplete(() =>
        {
            btnBack.gameObject.GetComponent<UIButton>().enabled = true;
        }
        );
    }

    public void OnBackClick()
    {
        if (_curTool < 0)
        {
            return;
        }
        // The step is flagged before _curTool is cleared, so the isStageFinish check below counts
        // it.
        _isStepFinish[_curTool] = true;

        // Assumes each toolList entry has a child with its own child. That grandchild is switched
        // on before PlayPsDelay.
        toolList[_curTool].GetChild(0).GetChild(0).gameObject.SetActive(true);
        StartCoroutine(PlayPsDelay(toolList[_curTool]));
        OnToolBarMoveOut(_subBars[_curTool]);
        OnToolBarMoveIn(_toolBar);
        btnBack.gameObject.GetComponent<UIButton>().enabled = false;
        Vector3 pos = btnBack.transform.position;
        OnToolBarMoveOut(btnBack);
        StartCoroutine(OnHideSubBar(_subBars[_curTool].gameObject));
        StartCoroutine(BackBtnBack(pos));

        _curTool = -1;
        if (isStageFinish())
        {
            ShowFinishButton();
        }
    }

    /// <summary>
    /// After 0.55 s, the button is shrunk to zero and put back at the position saved before it
    /// moved out, ready for the next ShowBackButton.
    /// </summary>
    IEnumerator BackBtnBack(Vector3 pos)
    {
        yield return new WaitForSeconds(0.55f);
        btnBack.transform.localScale = Vector3.zero;
        btnBack.transform.position = pos;
    }

    public void OnMakeUpFinish()
    {
        ShowBackButton();
    }

    public void PlayFeedBack()
    {
        // Random.Range with ints excludes the upper bound, so this plays girl_front_feedback1 or
        // girl_front_feedback2.
        girlAnim.Play("girl_front_feedback" + Random.Range(1, 3).ToString());
    }

    public void OnResetCloth()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Sounds/shiny", 1f);
        girl.ResetCloth();
    }

    /// <summary>
    /// Each change runs in this order: star check at the button, girl update, shine sound, particle
    /// burst at the changed part, feedback animation and voice counter. The other change handlers
    /// differ only in which girl part the particles move to.
    /// </summary>
    public void OnChangeClothClick(GameObject go)
    {
        int id = int.Parse(go.name);
        checkStarCount(go.transform.position);
        girl.OnChangeCloth(id);
        AudioManager.Instance.PlaySoundEffect("Sounds/Sounds/shiny", 1f);
        psForDress.transform.position = girl.clothDefault.transform.position;
        psForDress.Play();
        PlayFeedBack();
        CheckPlayCommonVo();
    }

    public void OnResetPants()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Sounds/shiny", 1f);
        girl.ResetPants();
    }

    public void OnChangePants(GameObject go)
    {
        int id = int.Parse(go.name);
        checkStarCount(go.transform.position);
        girl.OnChangePants(id);
        AudioManager.Instance.PlaySoundEffect("Sounds/Sounds/shiny", 1f);
        psForDress.transform.position = girl.pantsDefault.transform.position;
        psForDress.Play();
        PlayFeedBack();
        CheckPlayCommonVo();
    }

    public void OnResetDress()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Sounds/shiny", 1f);
        girl.ResetDress();
    }

    public void OnChangDress(GameObject go)
    {
        int id = int.Parse(go.name);
        checkStarCount(go.transform.position);
        girl.OnChangeDress(id);
        AudioManager.Instance.PlaySoundEffect("Sounds/Sounds/shiny", 1f);
        psForDress.transform.position = girl.clothDefault.transform.position;
        psForDress.Play();
        PlayFeedBack();
        CheckPlayCommonVo();
    }

    public void OnChangeSock(GameObject go)
    {
        int id = int.Parse(go.name);
        checkStarCount(go.transform.position);
        girl.OnChangeSocks(id);
        AudioManager.Instance.PlaySoundEffect("Sounds/Sounds/shiny", 1f);
        psForDress.transform.position = girl.sock_r_foreleg.transform.position;
        psForDress.Play();
        PlayFeedBack();
        CheckPlayCommonVo();
    }

    public void OnChangeShoes(GameObject go)
    {
        int id = int.Parse(go.name);
        checkStarCount(go.transform.position);
        girl.OnChangeShoes(id);
        AudioManager.Instance.PlaySoundEffect("Sounds/Sounds/shiny", 1f);
        psForDress.transform.position = girl.shoesDefault_l.transform.position;
        psForDress.Play();
        PlayFeedBack();
        CheckPlayCommonVo();
    }

    public void OnChangeCoat(GameObject go)
    {
        int id = int.Parse(go.name);
        checkStarCount(go.transform.position);
        girl.OnChangeCoat(id);
        AudioManager.Instance.PlaySoundEffect("Sounds/Sounds/shiny", 1f);
        psForDress.transform.position = girl.coat_clothDefaultEX.transform.position;
        psForDress.Play();
        PlayFeedBack();
        CheckPlayCommonVo();
    }

    public void OnChangeHeadDress(GameObject go)
    {
        int id = int.Parse(go.name);
        checkStarCount(go.transform.position);
        girl.OnChangeHeadDress(id);
        AudioManager.Instance.PlaySoundEffect("Sounds/Sounds/shiny", 1f);
        psForDress.transform.position = girl.headdress.transform.position;
        psForDress.Play();
        PlayFeedBack();
        CheckPlayCommonVo();
    }

    public void FinishStage()
    {
        // The coroutine uses the dress-up profile type and starts before base.FinishStage, and the
        // save follows the base call.
        _haveSkillView = true;
        StartCoroutine(ShowSkillViewIE(ProfileOverView.Type.dressUp));
        base.FinishStage();
        girl.Save();
    }

    // Use this for initialization
    new void Start()
    {
        // Loads the saved girl and calls ResetDressUp and UpdateGirl before base.Start.
        girl.Load();
        girl.ResetDressUp();
        girl.UpdateGirl();
        base.Start();
        ModuleManager.Instance.EnterModule("dailycare1.0_core_dressup", false);
        AudioManager.Instance.PlayBgMusic("Sounds/BGM/4 - dressup", true);
        // Creates seven flags, one per Tools value, indexed by _curTool in OnBackClick.
        _isStepFinish = new bool[7];
        for (int i = 0; i < 7; i++)
        {
            _isStepFinish[i] = false;
        }
    }

    /// <summary>
    /// Hides the base Update and forwards to it each frame.
    /// </summary>
    new void Update()
    {
        base.Update();
    }
}
