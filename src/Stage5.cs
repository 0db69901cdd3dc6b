/*
 * Runs a photo-shoot stage in two phases: a mini game, then decoration. After a 3-2-1-GO
 * countdown, Update spawns falling boxes every interval seconds, and OnBoxClick moves the slider
 * and, on photo boxes, captures up to three frames into _texs. Once the slider reaches 1.0 and
 * three photos exist, the game stops and a choose view opens. The chosen frame becomes the sprite
 * for the decoration canvas, where tool bars, stickers, effects and backgrounds are applied. When
 * every step in _isStepFinish is set, OnFinishClick captures the framed area and hands it to
 * shareView.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Stage5 : StageBase
{
    //小游戏环节
    public Transform count;

    public Transform btnPlay;
    public Transform btnBack;

    public Transform[] _subBars;
    public Transform[] toolList;
    
    public Transform boxParent;
    /// <summary>
    /// Seconds between box waves; Update compares the accumulated _passTime against it.
    /// </summary>
    public float interval = 0.5f;
    public Slider ps;
    public Animator girlAnim;

    /// <summary>
    /// Reusable render target for the in-game captures, sized to the canvas pixel rect in Start.
    /// </summary>
    private RenderTexture _rt;

    private Transform _choosePic;

    /// <summary>
    /// Time since the last box wave; it grows only while _isPlaying is true.
    /// </summary>
    private float _passTime;
    /// <summary>
    /// Number of photos captured so far, from 0 to 3; it also serves as the 1-based slot for _texs
    /// and the picture slots.
    /// </summary>
    private int _photoClickedCount;
    private bool _isPlaying;

    /// <summary>
    /// Holds the three captured frames; a frame is later picked by the number parsed from a
    /// picture's name.
    /// </summary>
    private Texture2D[] _texs;

    //装饰环节
    public Transform scaler;
    public Canvas can;
    public DynamicAsset bgAsset;
    public Camera photoCamera;
    public Transform picParent;
    public Transform btnPicChoose;
    public Image sprPicForDecorate;
    public GameObject goBgForDecorate;
    public Transform effectTool;
    public GameObject stickTemp;
    public DynamicAsset effect;
    public CountUpEffect shareView;
    public Camera cameraForFinish;
    public Canvas photoCanvas;
    public BoxCollider2D colForPic;
    public GameObject loading;
    public Image imgAnim;
    public Image flash;
    public Transform content;
    public Transform photoChooseView;

    private bool _isPlayClick;
    private bool _isCloseClicked;

    /// <summary>
    /// Index of the open tool bar, or -1 when none is open; OnBackClick returns early on -1.
    /// </summary>
    private int _curTool = -1;

    /// <summary>
    /// Seconds a spawned photo box keeps _havePhoto set; after that, CreateBox clears the flag on
    /// its next wave.
    /// </summary>
    private const float photoExsitTime = 10f;
    private float _photoCreatedTime;
    private bool _havePhoto;
    /// <summary>
    /// Minimum seconds between accepted photo captures; _passTimeForTakePhoto is compared against
    /// it.
    /// </summary>
    private float _takephotoCoolDown = 1.5f;

    public Transform howToPlay;

    public void OnCloseClick() //关闭小游戏提示
    {
        // The flag lets the countdown start only once, even if close is tapped again during the
        // 0.5 s shrink.
        if (_isCloseClicked)
            return;
        
        _isCloseClicked = true;
        
        howToPlay.DOScale(0, 0.5f).OnComplete(delegate() {
            OnPlaySmallGame();   
        });
    }

    public void OnToolClick(GameObject go)
    {
        // Tool buttons are named by their 1-based number, so a button named "2" selects index 1 in
        // _subBars and toolList.
        _curTool = int.Parse(go.name) - 1;

        OnToolBarMoveOut(_toolBar);
        OnToolBarMoveIn(_subBars[_curTool]);

        Invoke("ShowBackButton", 0.5f);
    }

    public void ShowBackButton()
    {
        btnBack.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.5f).OnComplete(() => {
            btnBack.gameObject.GetComponent<UIButton>().enabled = true;
        });
    }


    public void OnBackClick()
    {
        if (_curTool < 0)
            return;

        // Closing a tool's bar is what counts its step as done; isStageFinish below depends on
        // these flags.
        _isStepFinish[_curTool] = true;

        if (toolList[_curTool] != null)
        {
            // Tool index 2 shows its marker on a different child path than the other tools.
            if (_curTool != 2)
                toolList[_curTool].GetChild(0).GetChild(0).gameObject.SetActive(true);
            else
                toolList[_curTool].GetChild(1).gameObject.SetActive(true);

            StartCoroutine(PlayPsDelay(toolList[_curTool]));
        }
      

        OnToolBarMoveOut(_subBars[_curTool]);


        btnBack.gameObject.GetComponent<UIButton>().enabled = false;
        // The position is saved before the button moves out, so BackBtnBack can put it back hidden
        // for the next ShowBackButton.
        Vector3 pos = btnBack.transform.position;
        OnToolBarMoveOut(btnBack);

        StartCoroutine(BackBtnBack(pos));

        // Tool 0 is the bar opened at start, so leaving it leads to the play button rather than
        // back to the tool bar.
        if (_curTool == 0)
            btnPlay.DOScale(Vector3.one, 1.0f);
        else
            OnToolBarMoveIn(_toolBar);

        _curTool = -1;
        if (isStageFinish())
            ShowFinishButton();
    }

    private IEnumerator BackBtnBack(Vector3 pos)
    {
        // Waits 0.55 s, then resets the button to zero scale at its old spot.
        yield return new WaitForSeconds(0.55f);
        btnBack.transform.localScale = Vector3.zero;
        btnBack.transform.position = pos;
    }

    public void OnPicClick(GameObject go)
    {
        // The confirm button pops in only on the first pick; later picks just move the selection
        // marker.
        if (!btnPicChoose.gameObject.activeSelf)
        {
            btnPicChoose.transform.localScale = Vector3.zero;
            btnPicChoose.gameObject.SetActive(true);
            btnPicChoose.transform.DOScale(Vector3.one, 0.5f).OnComplete(() => btnPicChoose.GetComponent<HeartBeatEffect>().enabled = true);
        }

        _choosePic = go.transform;

        // Only the first three siblings are checked, one for each captured photo, and child 0 of
        // each acts as the selection marker.
        for (int i = 0, n = 3; i < n; i++)
        {
            Transform t = go.transform.parent.GetChild(i);

            if (t != _choosePic)
                t.GetChild(0).gameObject.SetActive(false);
        }

        _choosePic.GetChild(0).gameObject.SetActive(true);
    }

    public void OnFinishClick()
    {
        HideFinishButton();

        OnToolBarMoveOut(_toolBar);
        // Multi-touch stays off from here on; only the completion in OnMakeSurePic turns it back
        // on.
        GlobalManager.Instance.multiTouchEnabled = false;
        Input.multiTouchEnabled = false;
        ShowUIMask();
        cameraForFinish.enabled = true;
        Texture2D resTex = OnTakePhoto(cameraForFinish);
        cameraForFinish.enabled = false;
        stickTemp.transform.parent.gameObject.SetActive(false);

        Transform t1 = GameObject.Find("LeftBottom").transform;
        Transform t2 = GameObject.Find("RightTop").transform;

        Vector3 v1 = Camera.main.WorldToScreenPoint(t2.position);
        Vector3 v2 = Camera.main.WorldToScreenPoint(t1.position);

        float width = v1.x - v2.x;
        float height = v1.y - v2.y;
        // The rect starts at zero because the captured texture is already cropped to the framed
        // area.
        Rect r = new Rect(Vector2.zero, new Vector2(width, height));

        // The int overload excludes 2000, so 500 to 1999 fans are added and then saved.
        girl.fansCount += UnityEngine.Random.Range(500, 2000);
        girl.Save();

        shareView.Show();
        shareView.Init(resTex, r);
    }


    public Texture2D OnTakePhoto(Camera cam)
    {
        // Renders the given camera into a canvas-sized RenderTexture and copies out only the
        // screen area between the LeftBottom and RightTop markers. For example, markers at screen
        // (100, 50) and (700, 450) give a 600x400 texture read from origin (100, 50). Screen
        // points come from Camera.main, while pixels come from the camera passed in.
        photoCanvas.worldCamera = cam;
        Transform t1 = GameObject.Find("LeftBottom").transform;
        Transform t2 = GameObject.Find("RightTop").transform;
        Vector3 v1 = Camera.main.WorldToScreenPoint(t2.position);
        Vector3 v2 = Camera.main.WorldToScreenPoint(t1.position);
        float width = v1.x - v2.x;
        float height = v1.y - v2.y;
        RenderTexture rt = new RenderTexture(Mathf.CeilToInt(can.pixelRect.width), Mathf.CeilToInt(can.pixelRect.height), 0);
        Rect r = new Rect(Camera.main.WorldToScreenPoint(t1.position), new Vector2(width, height));
        cam.targetTexture = rt;
        cam.Render();
        cam.targetTexture = null;
        // ReadPixels reads from the active RenderTexture, so it must be set before the read and
        // cleared after.
        RenderTexture.active = rt;

        Texture2D virtualPhoto = new Texture2D(Mathf.CeilToInt(width), Mathf.CeilToInt(height), TextureFormat.ARGB32, false);
        virtualPhoto.ReadPixels(r, 0, 0);
        virtualPhoto.Apply();

        RenderTexture.active = null;

        Destroy(rt);

        // The canvas camera goes back to Camera.main so later rendering works as before the
        // capture.
        photoCanvas.worldCamera = Camera.main;

        return virtualPhoto;
    }
    #region 装饰条的图片选择按钮回调
    public void OnMakeSurePic()
    {
        btnPicChoose.gameObject.GetComponent<UIButton>().enabled = false;
        btnPicChoose.GetComponent<HeartBeatEffect>().enabled = false;
        btnPicChoose.transform.DOScale(Vector3.zero, 0.5f);

        photoChooseView.DOScale(Vector3.zero, 0.5f).OnComplete(() => {
            _choosePic.DOMove(Vector3.zero, 0.5f).OnComplete(() => {
                goBgForDecorate.SetActive(true);
                picParent.gameObject.SetActive(false);

                // The characters after the first five in the chosen picture's name are parsed as
                // its 1-based slot, so a name ending in "3" uses _texs[2].
                Sprite spr = Sprite.Create(_texs[int.Parse(_choosePic.name.Substring(5)) - 1], can.pixelRect, new Vector2(0.5f, 0.5f));

                for (int i = 0, n = content.childCount; i < n; i++)
                    content.GetChild(i).GetChild(0).gameObject.GetComponent<Image>().overrideSprite = spr;
                
                Debug.Log("spr.rect =====[tw]:" + spr.rect);
                sprPicForDecorate.overrideSprite = spr;

                // Keeps the image height and sets its width from the sprite's aspect ratio: a
                // 1920x1080 sprite on a 500-high image gives a width of about 888.9. The collider
                // is then set to the same size.
                float rate = spr.rect.width / spr.rect.height;
                sprPicForDecorate.rectTransform.sizeDelta = new Vector2(sprPicForDecorate.rectTransform.sizeDelta.y * rate, 
                                                                                      sprPicForDecorate.rectTransform.sizeDelta.y);

                colForPic.size = sprPicForDecorate.rectTransform.sizeDelta;
                Debug.Log("sprPicForDecorate.rectTransform.sizeDelta1 =====[tw]:" + sprPicForDecorate.rectTransform.sizeDelta);
                InitEffectTool();
                sprPicForDecorate.transform.DOScale(Vector3.one, 0.5f).OnComplete(delegate() {
                    OnToolBarMoveIn(_toolBar);
                    GlobalManager.Instance.multiTouchEnabled = true;
                    Input.multiTouchEnabled = true;
                });
            });
        });
    }
    #endregion

    public void OnPlaySmallGame()
    {
        AudioManager.Instance.PlaySoundEffect("Sounds/Sounds/3", 1.0f, 0.5f);
        // Each step scales the counter in over 1 s and resets it to zero before the next image and
        // sound; game play begins only in the innermost callback.
        count.DOScale(Vector3.one, 1.0f).SetEase(Ease.InOutExpo).OnComplete(() =>
        {
            count.transform.localScale = Vector3.zero;
            AudioManager.Instance.PlaySoundEffect("Sounds/Sounds/2", 1.0f, 0.5f);
            count.gameObject.GetComponent<DynamicAsset>().url = "UI/Stage/uiicon/5/2n.png";
            count.DOScale(Vector3.one, 1.0f).SetEase(Ease.InOutExpo).OnComplete(() =>
            {
                count.transform.localScale = Vector3.zero;
                AudioManager.Instance.PlaySoundEffect("Sounds/Sounds/1", 1.0f, 0.5f);
                count.gameObject.GetComponent<DynamicAsset>().url = "UI/Stage/uiicon/5/1n.png";
                count.DOScale(Vector3.one, 1.0f).SetEase(Ease.InOutExpo).OnComplete(() =>
                {
                    count.transform.localScale = Vector3.zero;
                    AudioManager.Instance.PlaySoundEffect("Sounds/Sounds/GO", 1.0f, 0.5f);
                    count.gameObject.GetComponent<DynamicAsset>().url = "UI/Stage/uiicon/5/GO!.png";
                    count.GetComponent<RectTransform>().sizeDelta = new Vector2(310, 151);
                    count.DOScale(Vector3.one, 1.0f).SetEase(Ease.InOutExpo).OnComplete(() =>
                    {
                        count.transform.localScale = Vector3.zero;

                        ps.transform.DOScale(Vector3.one, 0.5f);

                        _isPlaying = true;
                        // The coroutine keeps running while _isPlaying is true, so clearing the
                        // flag in OnBoxClick ends it.
                        StartCoroutine(TakePhotoEffect());

                        picParent.DOScale(Vector3.one, 0.5f);
                    });
                });
            });
        });
    }

    public void OnPlayClick()
    {
        if (_isPlayClick)
            return;

        _isPlayClick = true;

        btnPlay.gameObject.GetComponent<UIButton>().enabled = false;
        btnPlay.DOScale(Vector3.zero, 0.5f).OnComplete(() =>
        {
            // Opening the how-to-play panel leads to OnCloseClick, which starts the countdown.
            howToPlay.DOScale(1, 0.5f);
        });
    }

    public void InitEffectTool()
    {
        Image img = effectTool.GetChild(1).gameObject.GetComponent<Image>();
        img.overrideSprite = Sprite.Create(_texs[int.Parse(_choosePic.name.Substring(5)) - 1], can.pixelRect, new Vector2(0.5f, 0.5f));
    }

    new public void ShowPhotoView()
    {
        // Swaps the photo canvas camera only for the base call, then returns it to Camera.main.
        photoCanvas.worldCamera = cameraForPhotoPop;
        base.ShowPhotoView();
        photoCanvas.worldCamera = Camera.main;

    }


    public void OnEffectClick(GameObject go)
    {
        int id = int.Parse(go.name);

        effect.gameObject.SetActive(true);
        // D2 pads the id to two digits, so a button named "3" loads lv_03.png.
        effect.url = "Stage5/lv_" + id.ToString("D2") + ".png";
    }

    public bool checkIsLittleGameFinish()
    {
       
        // The game ends only when both the slider reaches 1.0 and three photos have been captured.
        if (ps.value >= 1.0f && _photoClickedCount >= 3)
            return true;
        return false;
    }

    private float _passTimeForTakePhoto = 0f;

    IEnumerator TakePhotoEffect()
    {
        girl.OnNextPose();
        while (_isPlaying)
        {
            // Each 2.5 s cycle zooms the scaler to between 0.5 and 0.85 and moves the camera to
            // match. offsetY maps that range onto 0 to 1, so a scale of 0.675 lifts the camera by
            // 0.5.
            float offsetScale = Random.Range(0.5f, 0.85f);
            scaler.DOScale(new Vector3(offsetScale, offsetScale, 1f), 1f);

            float offsetX = Random.Range(-0.5f, 0.5f);
            float offsetY = (offsetScale - 0.5f) / 0.35f;
            Vector3 offsetVec = new Vector3(offsetX, offsetY, -10f);

            Camera.main.transform.DOMove(offsetVec, 1.0f);
            yield return new WaitForSeconds(2.5f);
        }

        // Reached once _isPlaying turns false; the camera and scaler return to their resting
        // values in 0.2 s.
        girlAnim.Play("girl_front_breath");
        Camera.main.transform.DOMove(new Vector3(0f, 0f, -10f), 0.2f);
        scaler.DOScale(new Vector3(0.5f, 0.5f, 1f), 0.2f);
    }


    public void OnBoxClick(DropBox.Type type)
    {
        if (!_isPlaying)   
            return;

        // Types up to plus in the DropBox.Type order raise the slider by 0.1; every later type
        // lowers it by 0.1.
        if (type <= DropBox.Type.plus)
        {
            ps.DOValue(ps.value + 0.1f, 0.1f);
            Debug.Log("OnBoxClick:progress++");

            // The cooldown is 1.5 s, longer than the 0.7 s flash, so _photoClickedCount is still
            // this photo's number when the closures below read it.
            if (type == DropBox.Type.photo && _photoClickedCount < 3 && _passTimeForTakePhoto >= _takephotoCoolDown)
            {
                _passTimeForTakePhoto = 0f;
                AudioManager.Instance.PlaySoundEffect("Sounds/UI/button_camera", 1.0f, 0f);
                AudioManager.Instance.PlaySoundEffect("VO/3 - tools/photo/How about this pose", 1.0f, 0.5f);
                _photoClickedCount++;
                photoCamera.targetTexture = _rt;
                photoCamera.Render();
                photoCamera.targetTexture = null;
                RenderTexture.active = _rt;
                // The captured frame goes into the slot for this photo: the first capture fills
                // _texs[0].
                _texs[_photoClickedCount - 1] = new Texture2D(Mathf.CeilToInt(can.pixelRect.width), Mathf.CeilToInt(can.pixelRect.height), TextureFormat.ARGB32, false);
                _texs[_photoClickedCount - 1].ReadPixels(can.pixelRect, 0, 0);
                _texs[_photoClickedCount - 1].Apply();
                RenderTexture.active = null;

                Sprite spr = Sprite.Create(_texs[_photoClickedCount - 1], can.pixelRect, Vector2.zero);

                imgAnim.overrideSprite = spr;
                flash.DOFade(1f, 0.2f).OnComplete(delegate() {
                    flash.DOFade(0f, 0.5f).OnComplete(delegate() {
                        imgAnim.gameObject.SetActive(true);
                        Vector3 pos = imgAnim.transform.position;
                        imgAnim.transform.DOMove(picParent.GetChild(_photoClickedCount - 1).position, 0.5f);
                        imgAnim.transform.DOScale(Vector3.zero, 0.5f).OnComplete(delegate() {
                            imgAnim.gameObject.SetActive(false);
                            imgAnim.transform.localScale = Vector3.one;
                            imgAnim.transform.position = pos;
                        });

                        // The choose-view and picture slots keep their width and take a height of
                        // width divided by the photo's aspect ratio.
                        float rate = spr.rect.width / spr.rect.height;

                        photoChooseView.GetChild(1).GetChild(_photoClickedCount - 1).gameObject.GetComponent<Image>().overrideSprite = spr;
                        photoChooseView.GetChild(1).GetChild(_photoClickedCount - 1).gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(photoChooseView.GetChild(1).GetChild(_photoClickedCount - 1).gameObject.GetComponent<RectTransform>().sizeDelta.x,
                            photoChooseView.GetChild(1).GetChild(_photoClickedCount - 1).gameObject.GetComponent<RectTransform>().sizeDelta.x / rate);
                        photoChooseView.GetChild(1).GetChild(_photoClickedCount - 1).GetChild(0).GetComponent<RectTransform>().sizeDelta =
                            photoChooseView.GetChild(1).GetChild(_photoClickedCount - 1).gameObject.GetComponent<RectTransform>().sizeDelta;

                        picParent.GetChild(_photoClickedCount - 1).gameObject.GetComponent<Image>().overrideSprite = spr;
                        picParent.GetChild(_photoClickedCount - 1).GetComponent<RectTransform>().sizeDelta = new Vector2(picParent.GetChild(_photoClickedCount - 1).GetComponent<RectTransform>().sizeDelta.x,
                                                                                                                            picParent.GetChild(_photoClickedCount - 1).GetComponent<RectTransform>().sizeDelta.x / rate);

                        picParent.GetChild(_photoClickedCount - 1).DOScale(Vector3.one, 0.5f);
                    });                    
                });

            }
                
            
            // The finish check runs only on positive boxes and reads the slider's current value
            // while the tween is still running.
            if (checkIsLittleGameFinish())
            {
                _isPlaying = false;

                ps.gameObject.SetActive(false);

                // Clearing _isPlaying stops box spawning in Update and ends the zoom coroutine
                // after its current wait.
                OnToolBarMoveOut(picParent);

                Invoke("OnInitDecorate", 0.5f);
            }
        }
        else
        {
            Debug.Log("OnBoxClick:progress--");
            ps.DOValue(ps.value - 0.1f, 0.05f);
        }
    }

    public void OnInitDecorate()
    {
        // The three picture buttons become clickable now, and the choose view follows 4 s later.
        for (int i = 0; i < 3; i++)
            picParent.GetChild(i).gameObject.GetComponent<Button>().enabled = true;
        Invoke("ShowChooseView", 4f);
    }

    public void ShowChooseView()
    {
        photoChooseView.gameObject.SetActive(true);
        photoChooseView.DOScale(Vector3.one, 0.5f);
    }

    public void CreateBox()
    {
        // The int overload of Random.Range excludes its upper bound, so each wave spawns 1 or 2
        // boxes.
        int num = Random.Range(1, 3);

        // The photo flag is cleared only here, at the start of a wave, after a photo box has
        // existed for photoExsitTime seconds.
        if (_photoCreatedTime >= photoExsitTime)
            _havePhoto = false;

        for (int i = 0; i < num; i++)
        {
            GameObject go = Instantiate(Resources.Load<GameObject>("Prefabs/BoxForStage5"));
            go.transform.SetParent(boxParent);
            go.transform.localPosition = new Vector3(Random.Range(-250f, 250f), 0, 0);

            go.transform.localScale = Vector3.one;
            go.SetActive(true);

            DropBox box = go.GetComponent<DropBox>();

            // _havePhoto is passed to each box, and a returned photo type sets the flag again and
            // restarts its timer.
            DropBox.Type type = box.init(this, _havePhoto);

            if (type == DropBox.Type.photo)
            {
                _havePhoto = true;
                _photoCreatedTime = 0f;
            }
        }
    }

    public void OnChangeBackGround(GameObject go)
    {
        int id = int.Parse(go.name);

        // Background files are picked by two-digit id, as with effects.
        bgAsset.url = "Stage5/background_" + id.ToString("D2") + ".png";
	}

    public void OnStickerClick(GameObject go)
    {
        int id = int.Parse(go.name);

        GameObject st = Instantiate(stickTemp);

        // Each sticker is a copy of the template, placed under the template's parent, which
        // OnFinishClick hides after capture.
        st.GetComponent<Sticker>().Init(id, stickTemp.transform.parent);
        st.GetComponent<Sticker>().Show();
    }


    void Start()
    {
        base.Start();

        ModuleManager.Instance.EnterModule("dailycare1.0_core_photoshoot", false);

        AudioManager.Instance.PlayBgMusic("Sounds/BGM/8 - photo taking", true);

        girl.Load();
        girl.UpdateGirl();
        girl.OnStage5Play();
        _toolBar.DOKill(false);

        HideUIMask();

        // There are three decoration steps, and each must be set by OnBackClick before the finish
        // button appears.
        _isStepFinish = new bool[3];

        for (int i = 0; i < 3; i++)
            _isStepFinish[i] = false;

        _rt = new RenderTexture(Mathf.CeilToInt(can.pixelRect.width), Mathf.CeilToInt(can.pixelRect.height), 0);

        // Starts with tool 0 open, matching the sub bar that OnStartGame moves in.
        _curTool = 0;


        _texs = new Texture2D[3];

        // OnStartGame runs here only when the girl reports NeedInitByHair.
        if (girl.NeedInitByHair())
        {
            OnStartGame();
        }
    }

    public void OnStartGame()
    {
        loading.SetActive(false);
        OnToolBarMoveIn(_subBars[0]);

        Invoke("ShowBackButton", 0.5f);
        AudioManager.Instance.PlaySoundEffect("VO/3 - tools/photo/It's show time!", 1.0f, 0.5f);
    }


    // Update is called once per frame
    void Update()
    {
        base.Update();

        if (_isPlaying)
        {
            // Box waves and the photo cooldown advance only during play, so no time builds up
            // before the countdown ends.
            _passTime += Time.deltaTime;

            if (_passTime >= interval)
            {
                _passTime = 0;
                CreateBox();
            }

            _passTimeForTakePhoto += Time.deltaTime;

            if (_havePhoto)
                _photoCreatedTime += Time.deltaTime;
        }
    }
}
