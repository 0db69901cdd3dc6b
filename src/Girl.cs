/*
 * Controls a dress-up character's look and progress: makeup is painted onto overlay textures,
 * clothing and hair are swapped by toggling stock objects against loaded ones, and ids and stats
 * persist in PlayerPrefs under "girl:" keys. A makeup stroke starts with an OnChoose*ToScribble
 * call, which loads a texture and sets isMakeUp. Repeated On*Hover calls then paint until a
 * PaintCompleteChecker reaches 0.95. At that point isMakeUp returns to None, and OnMakeUpFinish
 * commits the id and tells the stage object by SendMessage. Load followed by UpdateGirl reapplies
 * the saved slots, and Start must run first because it caches the Animator and armature and builds
 * the hair tables.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Girl : CharactorBase
{
    /// <summary>
    /// Slot being painted. OnMakeUpFinish sends the numeric value to the stage, so brow reports 0
    /// and blusher 4, and None reports -1.
    /// </summary>
    public enum makeUpPos {
        None = -1,
        brow = 0,
        eyeliner = 1,
        eyeShadow = 2,
        lipStick = 3,
        blusher = 4
    }

    /// <summary>
    /// Makeup ids come in pairs: the plain field is the applied choice and the _doing field is the
    /// one being painted, with -1 meaning nothing. The OnChoose*ToScribble methods set both, and
    /// OnMakeUpFinish copies the _doing value into the plain one and clears it to -1.
    /// </summary>
    int _browId = -1;
    int _doingBrowId = -1;
    int _linerId = -1;
    int _doingLinerId = -1;
    int _blusherId = -1;
    int _doingBlusherId = -1;
    int _eyeShadowId = -1;
    int _doingeyeShadowId = -1;
    int _lipstickId = -1;
    int _doingLipStickId = -1;

    /// <summary>
    /// Clothing ids, each -1 for the stock look. The id becomes a two-digit suffix in the Stage2
    /// texture names, so 5 loads files ending in _05.png.
    /// </summary>
    int _clothId = -1;
    int _pantsId = -1;
    int _dressId = -1;
    int _sockId = -1;
    int _shoesId = -1;
    int _coatId = -1;
    int _headdressId = -1;

    /// <summary>
    /// Suffix of the Stage3 facial-scrub texture, replaced by OnFacialScrubClick.
    /// </summary>
    int _facialScrubInt = 1;
    /// <summary>
    /// Pupil id, -1 for none; it is saved and reset together with the makeup ids.
    /// </summary>
    int _pupilId = -1;

    /// <summary>
    /// Hair uses 1, not -1, as its default: id 1 keeps the built-in hair meshes, and ResetHair,
    /// ResetAll and Load all fall back to 1.
    /// </summary>
    int _hairId = 1;

    /// <summary>
    /// When true, the body wears _dressId through the dress objects instead of _clothId and
    /// _pantsId. OnChangeDress sets it, and OnChangeCloth or OnChangePants clear it.
    /// </summary>
    bool _isDress = false;
    Animator _anim;

    /// <summary>
    /// Armature whose mouth meshes ChangeSpriteMesh retextures; fetched in Start.
    /// </summary>
    private Bones2D.Armature _girlArmature;

    /// <summary>
    /// browDefault is the stock brow, browEx is painted from the loaded brow texture, and browEx_1
    /// is a second canvas drawn on alongside browEx while scribbling.
    /// </summary>
    public GameObject browDefault;
    public GameObject browEx;
    public GameObject browEx_1;

    public GameObject linerDefault;
    public GameObject linerEx;

    /// <summary>
    /// blusherEx shows an applied blusher through DynamicAsset, while blusherExEx is the canvas
    /// painted during OnChooseBlusherToScribble.
    /// </summary>
    public GameObject blusherEx;
    public GameObject blusherExEx;

    private bool _isEyeClose = false;
    public GameObject eyeShadowEx;//遮罩
    public GameObject eyeShadowOpenEye;//睁眼显示

    /// <summary>
    /// While scribbling, lipStickEx is loaded from the mouth_d texture and lipStickExUp from the
    /// mouth_u texture.
    /// </summary>
    public GameObject lipStickEx;
    public GameObject lipStickExUp;
    public GameObject lipDefault;
    public GameObject lipDefaultUp;

    /// <summary>
    /// Each garment has stock pieces shown when its id is -1 and EX pieces whose DynamicAsset url
    /// points at the chosen texture. For cloth, pants and dress, the _l and _r side pieces appear
    /// only when their file exists.
    /// </summary>
    public GameObject clothDefault;
    public GameObject cloth_l_Default;
    public GameObject cloth_r_Default;

    public GameObject clothDefaultEX;
    public GameObject cloth_l_DefaultEX;
    public GameObject cloth_r_DefaultEX;

    public GameObject pantsDefault;
    public GameObject pantsDefaultEX;
    public GameObject pants_l_DefaultEX;
    public GameObject pants_r_DefaultEX;

    public GameObject dress_pantsDefaultEX;
    public GameObject dress_pants_l_DefaultEX;
    public GameObject dress_pants_r_DefaultEX;

    public GameObject dress_clothDefaultEX;
    public GameObject dress_cloth_l_DefaultEX;
    public GameObject dress_cloth_r_DefaultEX;

    /// <summary>
    /// Six stocking pieces, a left and right one each for leg, foreleg and foot, all driven by
    /// OnChangeSocks.
    /// </summary>
    public GameObject sock_l_leg;
    public GameObject sock_r_leg;
    public GameObject sock_l_foreleg;
    public GameObject sock_r_foreleg;
    public GameObject sock_l_foot;
    public GameObject sock_r_foot;

    /// <summary>
    /// shoes_u and shoesDefault are the stock shoe pieces, and the Ex pair shows a chosen shoe
    /// texture.
    /// </summary>
    public GameObject shoes_u_l;
    public GameObject shoes_u_r;
    public GameObject shoesDefault_l;
    public GameObject shoesDefault_r;
    public GameObject shoesDefault_lEx;
    public GameObject shoesDefault_rEx;

    public GameObject coat_clothDefaultEX;
    public GameObject coat_cloth_l_DefaultEX;
    public GameObject coat_cloth_r_DefaultEX;

    public GameObject headdress;

    public GameObject facialScrub;
    public GameObject pupilsEx;

    /// <summary>
    /// Face layers for the care steps: dirty is hidden by HideDirty, deadSkin after the first scrub
    /// pass, and blackRim is painted by OnScribleBlackRim.
    /// </summary>
    public GameObject dirty;
    public GameObject deadSkin;
    public GameObject blackRim;

    /// <summary>
    /// Mask layer and its current id; the id only builds the texture name and is not saved.
    /// </summary>
    public GameObject facialMask;
    int _maskId = 0;

    /// <summary>
    /// Water sprite whose colour StartWater tweens before signalling the stage.
    /// </summary>
    public SpriteRenderer sprWater;

    /// <summary>
    /// hairDefault_* are the built-in hair meshes. Each hairDefaultEx_* carries the sprite of a
    /// chosen style, and its children hold the separate colour layers.
    /// </summary>
    public GameObject hairDefault_1;
    public GameObject hairDefault_2;
    public GameObject hairDefault_3;
    public GameObject hairDefault_4;

    public GameObject hairDefaultEx_1;
    public GameObject hairDefaultEx_2;
    public GameObject hairDefaultEx_3;
    public GameObject hairDefaultEx_4;

    
    /// <summary>
    /// Per-style tables filled in Start with eight entries, read at _hairId - 1 so hair 1 to 8 maps
    /// to entries 0 to 7. _hairStylesCount is the number of style sprites (3 or 4), and
    /// _hairStylesLittleCount is the number of colour layers (1, 3 or 4).
    /// </summary>
    int[] _hairStylesCount;
    int[] _hairStylesLittleCount;
    /// <summary>
    /// Hue values read at _colorIndex and _littleColorIndex. The field is public, but Start
    /// replaces it with its own eight entries, so both indices must stay within 0 to 7.
    /// </summary>
    public int[] colors;
    int _colorIndex = 0;
    int _littleColorIndex = 0;

    public GameObject stage;

    /// <summary>
    /// Turns true once Init has swapped the hair materials. A colour set before that raises
    /// _isNeedSetColor so that Init applies the colour again.
    /// </summary>
    bool _isHairInited = false;
    public bool _isNeedSetColor = false;

    //状态属性
    string _name = "Betty";
    /// <summary>
    /// These defaults agree with the fansCount formula: 11000 fans gives a rankExp of 90.
    /// </summary>
    int _rankExp = 90;
    int _fansCount = 11000;
    public string name {
        get { return _name; }
        set { _name = value; }
    }

    int _makeUpExp = 0;
    public int makeUpExp {
        get { return _makeUpExp;}
        set { _makeUpExp = value; }
    }

    int _dressUpExp = 0;
    public int dressUpExp {
        get { return _dressUpExp; }
        set { _dressUpExp = value; }
    }

    int _hairExp = 0;
    public int hairExp {
        get { return _hairExp; }
        set { _hairExp = value; }
    }

    public int rankExp {
        get { return _rankExp; }
        set { _rankExp = value; }
    }

    public int fansCount {
        get { return _fansCount; }
        set { 
            _fansCount = value;
            // Rank is derived from fans by integer division. For example, 11000 gives 100 - 11 + 1
            // = 90, 11999 also gives 90, and 25000 gives 76. A value written straight to rankExp
            // stands until fansCount is set again.
            _rankExp = 100 - _fansCount / 1000 + 1;
        }
    }

    int _starCount = 0;
    public int starCount {
        get { return _starCount; }
        set { _starCount = value; }
    }

    int  _bigStarCount = 0;
    public int bigStarCount {
        get { return _bigStarCount; }
        set { _bigStarCount = value; }
    }

    /// <summary>
    /// Star-up display flag. IncreasStar raises it, SaveCanShowStarUp persists it, and Load reads
    /// it back.
    /// </summary>
    public bool needShowStarUp = false;

    /// <summary>
    /// Stars stop growing once they reach 100. The increment that reaches or passes 100 (for
    /// example 90 + 15) grants one big star, at most three in all.
    /// </summary>
    public void IncreasStar(int increasCount = 1) {
        if (_starCount >= 100)
        {
            return;
        }

        _starCount += increasCount;

        // Only the increment that crosses 100 gets here, since every later call stops at the
        // guard. This is the only branch that writes the star state, so increments below 100 are
        // not saved by this method.
        if (_starCount >= 100) {
            bigStarCount++;
            if (bigStarCount > 3) bigStarCount = 3;
            needShowStarUp = true;
            SaveCanShowStarUp();
            SaveStarCount();
        }
    }

    /// <summary>
    /// Writes the flag as 1 or 0 without flushing. IncreasStar follows it with SaveStarCount, whose
    /// PlayerPrefs.Save writes it to disk.
    /// </summary>
    public void SaveCanShowStarUp() {
        PlayerPrefs.SetInt("girl:needShowStarUp", needShowStarUp ? 1 : 0);
    }

    /// <summary>
    /// Clears the big-star count and saves it at once; _starCount is left as it is.
    /// </summary>
    public void OnStage5Play() {
        bigStarCount = 0;
        SaveStarCount();
    }

    /// <summary>
    /// Switches between the open-eye and closed-eye breathing clips. The early return skips the
    /// Play call when the request matches the recorded state.
    /// </summary>
    public void SetEyeClose(bool isClose = true) {
        if (isClose == _isEyeClose) return;
        _isEyeClose = isClose;
        if (isClose) {
            _anim.Play("girl_front_breath_closeeye");
        }else {
            _anim.Play("girl_front_breath");
        }
    }

    makeUpPos _isMakeUp = makeUpPos.None;
    /// <summary>
    /// Setting None first finishes the slot that was active and then clears it; the call comes
    /// before the assignment so OnMakeUpFinish still sees the old slot. Setting any other value
    /// only switches slots and does not finish the previous one.
    /// </summary>
    public makeUpPos isMakeUp {
        get { return _isMakeUp; }
        set { 
            if (value == makeUpPos.None) {
                OnMakeUpFinish(_isMakeUp);
            }
            _isMakeUp = value;
        }
    }

    public void OnNextPose() {
        // Unity's integer Random.Range excludes its upper bound, so this picks pose 1 to 5, for
        // example girl_front_pose3.
        int target = Random.Range(1, 6);
        _anim.Play("girl_front_pose" + target);
    }

    /// <summary>
    /// Commits the painted choice for pos by moving its _doing id into the applied id. Pupils have
    /// no case here. The stage is still told the slot's number for None, where no field changes.
    /// </summary>
    public void OnMakeUpFinish(makeUpPos pos) {
        switch (pos) {
            case makeUpPos.eyeliner:
                _linerId = _doingLinerId;
                _doingLinerId = -1;
                break;
            case makeUpPos.brow:
                _browId = _doingBrowId;
                _doingBrowId = -1;
                // Once a brow is committed, the stock brow stays hidden under the painted one.
                browDefault.SetActive(false);
                break;
            case makeUpPos.eyeShadow:
                _eyeShadowId = _doingeyeShadowId;
                _doingeyeShadowId = -1;
                // Reopens the eyes that OnChooseEyeShadowToScribble closed for painting.
                SetEyeClose(false);
                break;
            case makeUpPos.lipStick:
                _lipstickId = _doingLipStickId;
                _doingLipStickId = -1;
                break;
            case makeUpPos.blusher:
                _blusherId = _doingBlusherId;
                _doingBlusherId = -1;
                break;
        }

        // SendMessage calls a method named OnMakeUpFinish on the stage object's components. Under
        // Unity's default options, it logs an error when no component receives the call.
        stage.SendMessage("OnMakeUpFinish", (int)pos);

    }
    

    /// <summary>
    /// Reads the saved ids, hair choices, name, stats and star fields, falling back to the same
    /// values the fields start with. It only fills fields, so UpdateGirl must follow to show them.
    /// bigStarCount and needShowStarUp are read here but written by SaveStarCount and
    /// SaveCanShowStarUp rather than Save.
    /// </summary>
    public void Load() {
        _browId = PlayerPrefs.GetInt("girl:browId", -1);
        _linerId = PlayerPrefs.GetInt("girl:linerId", -1);
        _blusherId = PlayerPrefs.GetInt("girl:blusherId", -1);
        _lipstickId = PlayerPrefs.GetInt("girl:lipstickId", -1);
        _eyeShadowId = PlayerPrefs.GetInt("girl:eyeShadowId", -1);
        _pupilId = PlayerPrefs.GetInt("girl:pupilId", -1); 

        _clothId = PlayerPrefs.GetInt("girl:clothId", -1);
        _pantsId = PlayerPrefs.GetInt("girl:pantsId", -1);
        _dressId = PlayerPrefs.GetInt("girl:dressId", -1);
        _headdressId = PlayerPrefs.GetInt("girl:headdressId", -1);
        _sockId = PlayerPrefs.GetInt("girl:sockId", -1);
        _shoesId = PlayerPrefs.GetInt("girl:shoesId", -1);
        _coatId = PlayerPrefs.GetInt("girl:coatId", -1);
        // The dress mode is stored as an int, with any non-zero value reading as true.
        _isDress = PlayerPrefs.GetInt("girl:isDress", 0) == 0 ? false : true;

        _hairId = PlayerPrefs.GetInt("girl:hairId", 1);
        _colorIndex = PlayerPrefs.GetInt("girl:colorIndex", 0);
        _littleColorIndex = PlayerPrefs.GetInt("girl:littleColorIndex", 0);

        _name = PlayerPrefs.GetString("girl:name", "Betty");
        _makeUpExp = PlayerPrefs.GetInt("girl:makeUpExp", 0);
        _dressUpExp = PlayerPrefs.GetInt("girl:dressUpExp", 0);
        _hairExp = PlayerPrefs.GetInt("girl:hairExp", 0);
        _rankExp = PlayerPrefs.GetInt("girl:rankExp", 90);
        _fansCount = PlayerPrefs.GetInt("girl:fansCount", 11000);
        _bigStarCount = PlayerPrefs.GetInt("girl:bigStarCount", 0);

        needShowStarUp = PlayerPrefs.GetInt("girl:needShowStarUp", 0) == 0 ? false : true;
    }

    /// <summary>
    /// Writes the ids, hair, name and stats, then flushes to disk. The big-star count and star-up
    /// flag are left to their own save methods.
    /// </summary>
    public void Save() {
        PlayerPrefs.SetInt("girl:browId", _browId);
        PlayerPrefs.SetInt("girl:linerId", _linerId);
        PlayerPrefs.SetInt("girl:blusherId", _blusherId);
        PlayerPrefs.SetInt("girl:lipstickId", _lipstickId);
        PlayerPrefs.SetInt("girl:eyeShadowId", _eyeShadowId);
        PlayerPrefs.SetInt("girl:pupilId", _pupilId);

        PlayerPrefs.SetInt("girl:clothId", _clothId);
        PlayerPrefs.SetInt("girl:pantsId", _pantsId);
        PlayerPrefs.SetInt("girl:dressId", _dressId);
        PlayerPrefs.SetInt("girl:headdressId", _headdressId);
        PlayerPrefs.SetInt("girl:sockId", _sockId);
        PlayerPrefs.SetInt("girl:shoesId", _shoesId);
        PlayerPrefs.SetInt("girl:coatId", _coatId);
        PlayerPrefs.SetInt("girl:isDress", _isDress ? 1 : 0);

        PlayerPrefs.SetInt("girl:hairId", _hairId);
        PlayerPrefs.SetInt("girl:colorIndex", _colorIndex);
        PlayerPrefs.SetInt("girl:littleColorIndex", _littleColorIndex);

        PlayerPrefs.SetString("girl:name", _name);
        PlayerPrefs.SetInt("girl:makeUpExp", _makeUpExp);
        PlayerPrefs.SetInt("girl:dressUpExp", _dressUpExp);
        PlayerPrefs.SetInt("girl:hairExp", _hairExp);
        PlayerPrefs.SetInt("girl:rankExp", _rankExp);
        PlayerPrefs.SetInt("girl:fansCount", _fansCount);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// PlayerPrefs.Save writes every pending change, so a needShowStarUp value set just before is
    /// flushed too.
    /// </summary>
    public void SaveStarCount() {
        PlayerPrefs.SetInt("girl:bigStarCount", bigStarCount);
        PlayerPrefs.Save();
    }
    

    /// <summary>
    /// Clears the applied brow and redraws all six makeup slots through UpdateMakeUp, so the brow
    /// falls back to browDefault. The other makeup Reset methods follow the same pattern for their
    /// own slot.
    /// </summary>
    public void ResetBrow()
    {
        _browId = -1;
        UpdateMakeUp();
    }

    /// <summary>
    /// Shows an applied brow without a painting pass. -1 restores the stock brow. Any other id
    /// turns on the painter's isErase flag and loads Stage1/brow_NN.png into browEx, where D2 pads
    /// to two digits: 7 gives brow_07 and 12 gives brow_12.
    /// </summary>
    public void OnChangeBrow(int browId)
    {
        _browId = browId;
        if (_browId == -1)
        {
            browDefault.SetActive(true);
            browEx.SetActive(false);
            browEx_1.SetActive(false);
            return;
        }
        browDefault.SetActive(false);
        // browEx_1, the second canvas used while scribbling, stays hidden for a brow applied this
        // way.
        browEx_1.SetActive(false);
        browEx.SetActive(true);

        browEx.GetComponent<RenderTexturePainter>().enabled = true;
        browEx.GetComponent<RenderTexturePainter>().isErase = true;
        
        browEx.GetComponent<TextureLoader>().enabled = true;
        browEx.GetComponent<TextureLoader>().OnReload(
            "Stage1/brow_" + browId.ToString("D2") + ".png"
        );
    }

    public void ResetEyeLiner()
    {
        _linerId = -1;
        UpdateMakeUp();
    }

    /// <summary>
    /// Same pattern as OnChangeBrow for the eyeliner: -1 brings back linerDefault, and other ids
    /// load Stage1/eyeline_NN.png into linerEx.
    /// </summary>
    public void OnChangeEyeLiner(int linerId)
    {
        _linerId = linerId;
        if (_linerId == -1)
        {
            linerDefault.SetActive(true);
            linerEx.SetActive(false);
            return;
        }
        linerDefault.SetActive(false);
        linerEx.SetActive(true);
        linerEx.GetComponent<RenderTexturePainter>().enabled = true;
        linerEx.GetComponent<RenderTexturePainter>().isErase = true;
        linerEx.GetComponent<TextureLoader>().enabled = true;
        linerEx.GetComponent<TextureLoader>().OnReload(
            "Stage1/eyeline_" + _linerId.ToString("D2") + ".png"
        );
    }

    public void ResetLipStick()
    {
        _lipstickId = -1;
        UpdateMakeUp();
    }

    /// <summary>
    /// Builds a load request for a StreamingAssets file, clamped and with a full-rect sprite mesh,
    /// and picks the asset type from the url. Stage1/mouth_d_03.png becomes a single Sprite, while
    /// a url containing .xml after its first character becomes Sprites. LastIndexOf returns 0 when
    /// the url starts with .xml and -1 when .xml is absent, and both give Sprite.
    /// </summary>
    public ResManager.Asset CreateAsset(string url, bool textureReadonly = true) {
        ResManager.Asset asset = new ResManager.Asset();
        // 精灵网格设置
        //   FullRect    矩形网格
        //   Tight       紧密贴合网格
        asset.meshType = SpriteMeshType.FullRect;
        // 包裹模式
        //    warpMode=Repeat时 超出范围的部分重复平铺
        //    warpMode=Clamp时 超出范围的用边缘颜色填充
        asset.warpMode = TextureWrapMode.Clamp;

        // 资源加载路径 这里加载的是StreamingAssets下的资源
        asset.path = ResManager.AssetPath.StreamingAssets;

        // 加载贴图是否只读 //如果修改了加载的ui贴图 而改apk读取的ui缓存没有改 就会覆盖修改后的贴图
        asset.textureReadonly = textureReadonly;

        // 加载路径
        asset.url = url;
        if (url.LastIndexOf(".xml") > 0)
        {
            asset.type = ResManager.AssetType.Sprites;
        }
        else {
            asset.type = ResManager.AssetType.Sprite;
        }
        return asset;
    }

    /// <summary>
    /// Loads url asynchronously and, in the callback, replaces the texture of the armature mesh
    /// named meshName. The new look therefore appears only after loading completes.
    /// </summary>
    public void ChangeSpriteMesh(string url, string meshName)
    {
        ResManager.Asset asset = CreateAsset(url);
        ResManager.Instance.LoadAsset(asset, delegate (ResManager.Asset obj) {
            asset = obj;
            _girlArmature.ChangeSpriteMesh(meshName, asset.texture, null, true);
        }, null);
    }

    /// <summary>
    /// An applied lipstick changes the armature's mouth_down and mouth_up mesh textures instead of
    /// using the painted overlays. -1 hides those two overlays and returns.
    /// </summary>
    public void OnChangeLipStick(int lipStickId)
    {
        _lipstickId = lipStickId;
        if (_lipstickId == -1)
        {
            lipStickEx.SetActive(false);
            lipStickExUp.SetActive(false);
            return;
        }
        ChangeSpriteMesh("Stage1/mouth_d_" + _lipstickId.ToString("D2") + ".png", "mouth_down");
        ChangeSpriteMesh("Stage1/mouth_u_" + _lipstickId.ToString("D2") + ".png", "mouth_up");
    }

    public void ResetEyeShadow()
    {
        _eyeShadowId = -1;
        UpdateMakeUp();
    }

    /// <summary>
    /// An applied eye shadow uses two layers built from the same Stage1/eyeshadow_NN.png: the
    /// painted mask eyeShadowEx and the open-eye sprite eyeShadowOpenEye, loaded through
    /// DynamicAsset. -1 hides both.
    /// </summary>
    public void OnChangeEyeShadow(int eyeShadowId)
    {
        _eyeShadowId = eyeShadowId;
        if (_eyeShadowId == -1)
        {
            eyeShadowEx.SetActive(false);
            eyeShadowOpenEye.SetActive(false);
            return;
        }
        eyeShadowEx.SetActive(true);

        eyeShadowEx.GetComponent<RenderTexturePainter>().enabled = true;
        eyeShadowEx.GetComponent<RenderTexturePainter>().isErase = true;

        eyeShadowEx.GetComponent<TextureLoader>().enabled = true;
        eyeShadowEx.GetComponent<TextureLoader>().OnReload(
            "Stage1/eyeshadow_" + _eyeShadowId.ToString("D2") + ".png"
        );
        eyeShadowOpenEye.SetActive(true);
        eyeShadowOpenEye.GetComponent<DynamicAsset>().url = 
            "Stage1/eyeshadow_" + _eyeShadowId.ToString("D2") + ".png";
    }

    public void ResetBlusher()
    {
        _blusherId = -1;
        UpdateMakeUp();
    }

    /// <summary>
    /// An applied blusher uses only the DynamicAsset sprite blusherEx. On -1 the painted canvas
    /// blusherExEx is hidden too, and the null check lets that branch run when blusherExEx is not
    /// assigned.
    /// </summary>
    public void OnChangeBlusher(int blusherId)
    {
        _blusherId = blusherId;
        if (_blusherId == -1)
        {
            blusherEx.SetActive(false);
            if (blusherExEx != null) blusherExEx.SetActive(false);
            
            return;
        }
        blusherEx.SetActive(true);
        blusherEx.GetComponent<DynamicAsset>().url = "Stage1/blusher_" + blusherId.ToString("D2") + ".png";
    }

    public void ResetPupils()
    {
        _pupilId = -1;
        UpdateMakeUp();
    }

    /// <summary>
    /// Pupils are never painted: -1 hides pupilsEx, and other ids point it at Stage1/pupil_NN.png.
    /// </summary>
    public void OnChangePupils(int pupilsId)
    {
        _pupilId = pupilsId;
        if (_pupilId == -1)
        {
            pupilsEx.SetActive(false);
            return;
        }
        pupilsEx.SetActive(true);
        pupilsEx.GetComponent<DynamicAsset>().url = "Stage1/pupil_" + pupilsId.ToString("D2") + ".png";
    }

    /// <summary>
    /// Starts painting an eyeliner. Both ids take the choice, so the slot counts as applied at
    /// once. The texture then loads into linerEx, and isMakeUp becomes eyeliner so that
    /// OnEyeLinerHover will draw. A -1 choice instead restores the stock liner and leaves isMakeUp
    /// unchanged.
    /// </summary>
    public void OnChooseEyeLinerToScribble(int linerId)
    {
        _doingLinerId = linerId;
        _linerId = linerId;
        if (_doingLinerId == -1)
        {
            _linerId = _doingLinerId;
            linerDefault.SetActive(true);
            linerEx.SetActive(false);
            return;
        }
        // Unlike OnChangeEyeLiner, this leaves linerDefault visible and does not set isErase.
        linerEx.gameObject.SetActive(true);
        linerEx.GetComponent<RenderTexturePainter>().enabled = true;
        linerEx.GetComponent<TextureLoader>().enabled = true;
        linerEx.GetComponent<TextureLoader>().OnReload(
            "Stage1/eyeline_" + _doingLinerId.ToString("D2") + ".png"
        );

        isMakeUp = makeUpPos.eyeliner;
    }

    /// <summary>
    /// Starts painting a brow with both canvases shown. browEx_1 gets ResetCanvas so its earlier
    /// strokes are cleared, and browEx reloads the chosen texture.
    /// </summary>
    public void OnChooseBrowToScribble(int browId)
    {
        _doingBrowId = browId;
        _browId = browId;
        if (_doingBrowId == -1)
        {
            _browId = _doingBrowId;
            browDefault.SetActive(true);
            browEx.SetActive(false);
            browEx_1.SetActive(false);
            return;
        }
        browDefault.SetActive(false);
        browEx.SetActive(true);
        browEx_1.SetActive(true);
        browEx_1.GetComponent<RenderTexturePainter>().enabled = true;
        browEx_1.GetComponent<RenderTexturePainter>().ResetCanvas();
        browEx.GetComponent<RenderTexturePainter>().enabled = true;
        browEx.GetComponent<TextureLoader>().enabled = true;
        browEx.GetComponent<TextureLoader>().OnReload(
            "Stage1/brow_" + _doingBrowId.ToString("D2") + ".png"
        );

        isMakeUp = makeUpPos.brow;
    }

    /// <summary>
    /// Closes the eyes and hides the open-eye sprite so only the mask is painted. OnEyeShadowHover
    /// shows the sprite again at completion, and OnMakeUpFinish reopens the eyes. A -1 choice hides
    /// only the mask and leaves the eyes and isMakeUp as they are.
    /// </summary>
    public void OnChooseEyeShadowToScribble(int eyeShadowId)
    {
        _doingeyeShadowId = eyeShadowId;
        _eyeShadowId = eyeShadowId;
        if (_doingeyeShadowId == -1)
        {
            _eyeShadowId = _doingeyeShadowId;
            eyeShadowEx.SetActive(false);
            return;
        }

        SetEyeClose(true);

        eyeShadowEx.SetActive(true);
        eyeShadowEx.GetComponent<RenderTexturePainter>().enabled = true;
        eyeShadowEx.GetComponent<RenderTexturePainter>().ResetCanvas();
        eyeShadowEx.GetComponent<TextureLoader>().enabled = true;
        eyeShadowEx.GetComponent<TextureLoader>().OnReload(
            "Stage1/eyeshadow_" + _doingeyeShadowId.ToString("D2") + ".png"
        );

        eyeShadowOpenEye.SetActive(false);

        isMakeUp = makeUpPos.eyeShadow;
    }

    /// <summary>
    /// Loads the lower and upper lip textures into two canvases, both painted by OnLipStickHover.
    /// </summary>
    public void OnChooseLipStickToScribble(int lipStickId)
    {
        _doingLipStickId = lipStickId;
        _lipstickId = lipStickId;
        if (_doingLipStickId == -1)
        {
            _lipstickId = _doingLipStickId;
            lipStickEx.SetActive(false);
            lipStickExUp.SetActive(false);
            return;
        }
        lipStickEx.SetActive(true);
        lipStickExUp.SetActive(true);

        lipStickEx.GetComponent<RenderTexturePainter>().enabled = true;
        lipStickEx.GetComponent<TextureLoader>().enabled = true;
        lipStickEx.GetComponent<TextureLoader>().OnReload(
            "Stage1/mouth_d_" + _doingLipStickId.ToString("D2") + ".png"
        );

        lipStickExUp.GetComponent<RenderTexturePainter>().enabled = true;
        lipStickExUp.GetComponent<TextureLoader>().enabled = true;
        lipStickExUp.GetComponent<TextureLoader>().OnReload(
            "Stage1/mouth_u_" + _doingLipStickId.ToString("D2") + ".png"
        );

        isMakeUp = makeUpPos.lipStick;
    }

    /// <summary>
    /// Paints on blusherExEx and hides the applied-blusher sprite blusherEx for the length of the
    /// stroke.
    /// </summary>
    public void OnChooseBlusherToScribble(int blusherId)
    {
        _doingBlusherId = blusherId;
        _blusherId = blusherId;
        if (_doingBlusherId == -1)
        {
            _blusherId = _doingBlusherId;
            blusherEx.SetActive(false);
            blusherExEx.SetActive(false);
            return;
        }
        blusherEx.SetActive(false);
        blusherExEx.SetActive(true);
        blusherExEx.GetComponent<RenderTexturePainter>().enabled = true;
        blusherExEx.GetComponent<TextureLoader>().enabled = true;
        blusherExEx.GetComponent<TextureLoader>().OnReload(
            "Stage1/blusher_" + blusherId.ToString("D2") + ".png"
        );

        isMakeUp = makeUpPos.blusher;
    }

    /// <summary>
    /// Returns every appearance field to its default without touching any object, so UpdateGirl
    /// must follow to show the result. ResetHair, ResetMakeUp and ResetDressUp each clear one group
    /// in the same way.
    /// </summary>
    public void ResetAll()
    {
        _browId = -1;
        _linerId = -1;
        _blusherId = -1;
        _lipstickId = -1;
        _eyeShadowId = -1;
        _pupilId = -1;

        _clothId = -1;
        _pantsId = -1;
        _dressId = -1;
        _headdressId = -1;
        _sockId = -1;
        _shoesId = -1;
        _coatId = -1;
        _isDress = false;

        _hairId = 1;
        _colorIndex = 0;
        _littleColorIndex = 0;
}

    public void ResetHair() {
        _hairId = 1;
        _colorIndex = 0;
        _littleColorIndex = 0;
    }

    public void ResetMakeUp() {
        _browId = -1;
        _linerId = -1;
        _blusherId = -1;
        _lipstickId = -1;
        _eyeShadowId = -1;
        _pupilId = -1;
    }

    public void ResetDressUp() {
        _clothId = -1;
        _pantsId = -1;
        _dressId = -1;
        _headdressId = -1;
        _sockId = -1;
        _shoesId = -1;
        _coatId = -1;
        _isDress = false;
    }

    /// <summary>
    /// Counts one base item plus one for each customised piece: a coat, then the dress or the cloth
    /// as _isDress selects, then any hair other than 1. For example, coat 2 in dress mode with
    /// dress 4 and hair 3 gives 1 + 1 + 1 + 1 = 4, and all defaults give 1.
    /// </summary>
    public int GetNeedInitCount()
    {
        int count = 1;
        if (_coatId != -1) count++;
        if (_isDress)
        {
            if (_dressId != -1) count++;
        }
        else 
        {
            if (_clothId != -1) count ++;
        }
        if (_hairId != 1) count ++;

        return count;
    }
    
    /// <summary>
    /// True only for hair -1; the default hair id 1 gives false.
    /// </summary>
    public bool NeedInitByHair() {
        return _hairId == -1;
    }

    /// <summary>
    /// Counts from zero: any hair other than -1 (so the default 1 counts), the dress or cloth as
    /// _isDress selects, and a coat. All defaults give 1, and cloth 3 with coat 2 gives 3.
    /// </summary>
    public int StageNeedInitCount() {
        int count = 0;
        if (_hairId != -1) count++;
        if (_isDress)
        {
            if (_dressId != -1) count++;
        }
        else
        {
            if (_clothId != -1) count++;
        }
        if (_coatId != -1) count ++;

        return count;
    }

    /// <summary>
    /// Reapplies the six makeup slots from their applied ids, showing stock pieces for -1. The
    /// _doing ids and isMakeUp are not touched.
    /// </summary>
    public void UpdateMakeUp()
    {
        OnChangeBrow(_browId);
        OnChangeBlusher(_blusherId);
        OnChangeEyeLiner(_linerId);
        OnChangePupils(_pupilId);
        OnChangeLipStick(_lipstickId);
        OnChangeEyeShadow(_eyeShadowId);
    }

    /// <summary>
    /// Redraws the whole look from the stored fields. Only cloth and pants or the dress is applied,
    /// as _isDress says. The coat comes after the body so that its hiding of the sleeves wins, and
    /// the hair colours follow OnChangeHair.
    /// </summary>
    public void UpdateGirl()
    {
        UpdateMakeUp();

        // _isDress is false on this branch, so OnChangeCloth and OnChangePants do not switch modes
        // or call each other.
        if (!_isDress)
        {
            OnChangeCloth(_clothId);
            OnChangePants(_pantsId);
        }
        else {
            OnChangeDress(_dressId);
        }

        OnChangeHeadDress(_headdressId);
        OnChangeSocks(_sockId);
        OnChangeShoes(_shoesId);
        OnChangeCoat(_coatId);

        OnChangeHair(_hairId);
        OnSetHairColor(_colorIndex);
        OnSetLittleHairColor(_littleColorIndex);
    }

    public void ResetCloth() {
        _clothId = -1;
        OnChangeCloth(_clothId);
    }

    /// <summary>
    /// Puts on a top. The dress body pieces are hidden first. The top's EX body then loads
    /// Stage2/cloth_b_NN.png, and each sleeve appears only if its cloth_l or cloth_r file exists
    /// under the path from getSteamingAssetsPath.
    /// </summary>
    public void OnChangeCloth(int index)
    {
        _clothId = index;

        dress_clothDefaultEX.SetActive(false);
        dress_cloth_l_DefaultEX.SetActive(false);
        dress_cloth_r_DefaultEX.SetActive(false);

        //如果是裙子 切换回衣服
        if (_isDress) {
            // Cleared before OnChangePants runs, so that call skips its own dress check and does
            // not call back into this method. The saved pants then replace the dress's lower half.
            _isDress = false;
            OnChangePants(_pantsId);
        }

        if (_clothId == -1)
        {
            clothDefault.SetActive(true);
            cloth_l_Default.SetActive(true);
            cloth_r_Default.SetActive(true);

            clothDefaultEX.SetActive(false);
            cloth_l_DefaultEX.SetActive(false);
            cloth_r_DefaultEX.SetActive(false);

            return;
        }
        clothDefault.SetActive(false);
        cloth_l_Default.SetActive(false);
        cloth_r_Default.SetActive(false);

        clothDefaultEX.SetActive(true);
        clothDefaultEX.GetComponent<DynamicAsset>().url = 
            "Stage2/cloth_b_" + _clothId.ToString("D2") + ".png";

        // Side pieces are optional: when one of cloth_l_NN.png or cloth_r_NN.png is missing, only
        // the other sleeve shows.
        string spath = getSteamingAssetsPath();
        if (IsFileExists(spath + "Stage2/cloth_l_" + _clothId.ToString("D2") + ".png"))
        {
            cloth_l_DefaultEX.SetActive(true);
            cloth_l_DefaultEX.GetComponent<DynamicAsset>().url =
                "Stage2/cloth_l_" + _clothId.ToString("D2") + ".png";
        }
        else {
            cloth_l_DefaultEX.SetActive(false);
        }

        if (IsFileExists(spath + "Stage2/cloth_r_" + _clothId.ToString("D2") + ".png"))
        {
            cloth_r_DefaultEX.SetActive(true);
            cloth_r_DefaultEX.GetComponent<DynamicAsset>().url =
                "Stage2/cloth_r_" + _clothId.ToString("D2") + ".png";
        }
        else {
            cloth_r_DefaultEX.SetActive(false);
        }
    }

    public void ResetPants() {
        _pantsId = -1;
        OnChangePants(_pantsId);
    }

    /// <summary>
    /// Counterpart of OnChangeCloth for the lower body. It uses the pant_h, pant_l and pant_r
    /// textures and first clears the dress's lower pieces.
    /// </summary>
    public void OnChangePants(int index)
    {
        _pantsId = index;

        dress_pantsDefaultEX.SetActive(false);
        dress_pants_r_DefaultEX.SetActive(false);
        dress_pants_l_DefaultEX.SetActive(false);

        //如果上半部是裙子 切换回衣服
        if (_isDress)
        {
            // Cleared before calling OnChangeCloth, so that call skips its own dress branch and
            // cannot lead back here.
            _isDress = false;
            OnChangeCloth(_clothId);
        }

        if (_pantsId == -1)
        {
            pantsDefault.SetActive(true);
            pantsDefaultEX.SetActive(false);
            pants_l_DefaultEX.SetActive(false);
            pants_r_DefaultEX.SetActive(false);

            return;
        }

        pantsDefault.SetActive(false);

        pantsDefaultEX.SetActive(true);
        pantsDefaultEX.GetComponent<DynamicAsset>().url =
            "Stage2/pant_h_" + _pantsId.ToString("D2") + ".png";

        string spath = getSteamingAssetsPath();
        if (IsFileExists(spath+"Stage2/pant_l_" + _pantsId.ToString("D2") + ".png"))
        {
            pants_l_DefaultEX.SetActive(true);
            pants_l_DefaultEX.GetComponent<DynamicAsset>().url =
                "Stage2/pant_l_" + _pantsId.ToString("D2") + ".png";
        }
        else {
            pants_l_DefaultEX.SetActive(false);
        }

        if (IsFileExists(spath + "Stage2/pant_r_" + _pantsId.ToString("D2") + ".png"))
        {
            pants_r_DefaultEX.SetActive(true);
            pants_r_DefaultEX.GetComponent<DynamicAsset>().url =
                "Stage2/pant_r_" + _pantsId.ToString("D2") + ".png";
        }
        else {
            pants_r_DefaultEX.SetActive(false);
        }

    }

    /// <summary>
    /// Lower half of a dress. All pants EX pieces are hidden first. Then -1 brings back the stock
    /// pants, and other ids load Stage2/dresss_h_NN.png. The dress's lower side pieces stay hidden
    /// in both cases.
    /// </summary>
    void OnChangeDressPants()
    {
        pantsDefaultEX.SetActive(false);
        pants_l_DefaultEX.SetActive(false);
        pants_r_DefaultEX.SetActive(false);

        if (_dressId == -1)
        {
            pantsDefault.SetActive(true);

            dress_pantsDefaultEX.SetActive(false);
            dress_pants_l_DefaultEX.SetActive(false);
            dress_pants_r_DefaultEX.SetActive(false);

            return;
        }

        pantsDefault.SetActive(false);
        dress_pantsDefaultEX.SetActive(true);
        dress_pantsDefaultEX.GetComponent<DynamicAsset>().url =
            "Stage2/dresss_h_" + _dressId.ToString("D2") + ".png";

        dress_pants_l_DefaultEX.SetActive(false);
        dress_pants_r_DefaultEX.SetActive(false);
    }

    /// <summary>
    /// Tweens the water sprite's colour to opaque white over 5 seconds, then to transparent over 1
    /// second, both linear. Only after that does it send WaterFinish to the stage, about 6 seconds
    /// after the call. The first tween starts from whatever colour the sprite has at that moment.
    /// </summary>
    public void StartWater() {
        sprWater.DOColor(new Color(1, 1, 1, 1), 5)
            .SetEase(Ease.Linear).OnComplete(delegate () {
                sprWater.DOColor(new Color(1, 1, 1, 0), 1)
                    .SetEase(Ease.Linear).OnComplete(delegate () {
                        stage.SendMessage("WaterFinish");
                    });
             });
    }

    /// <summary>
    /// Upper half of a dress, shaped like OnChangeCloth. The top's EX pieces are hidden, and -1
    /// returns to the stock top. Other ids load dresss_b_NN.png, with dresss_l and dresss_r sleeves
    /// only where those files exist.
    /// </summary>
    public void OnChangeDressCloth()
    {
        cloth_l_DefaultEX.SetActive(false);
        cloth_r_DefaultEX.SetActive(false);
        clothDefaultEX.SetActive(false);
        if (_dressId == -1)
        {
            clothDefault.SetActive(true);
            cloth_l_Default.SetActive(true);
            cloth_r_Default.SetActive(true);

            dress_clothDefaultEX.SetActive(false);
            dress_cloth_l_DefaultEX.SetActive(false);
            dress_cloth_r_DefaultEX.SetActive(false);

            return;
        }
        clothDefault.SetActive(false);
        cloth_l_Default.SetActive(false);
        cloth_r_Default.SetActive(false);

        dress_clothDefaultEX.SetActive(true);
        dress_clothDefaultEX.GetComponent<DynamicAsset>().url =
            "Stage2/dresss_b_" + _dressId.ToString("D2") + ".png";

        string spath = getSteamingAssetsPath();
        if (IsFileExists(spath+"Stage2/dresss_l_" + _dressId.ToString("D2") + ".png"))
        {
            dress_cloth_l_DefaultEX.SetActive(true);
            dress_cloth_l_DefaultEX.GetComponent<DynamicAsset>().url =
                "Stage2/dresss_l_" + _dressId.ToString("D2") + ".png";
        }
        else {
            dress_cloth_l_DefaultEX.SetActive(false);
        }

        if (IsFileExists(spath + "Stage2/dresss_r_" + _dressId.ToString("D2") + ".png"))
        {
            dress_cloth_r_DefaultEX.SetActive(true);
            dress_cloth_r_DefaultEX.GetComponent<DynamicAsset>().url =
                "Stage2/dresss_r_" + _dressId.ToString("D2") + ".png";
        }
        else {
            dress_cloth_r_DefaultEX.SetActive(false);
        }
    }

    public void HideDirty() {
        dirty.SetActive(false);
    }

    /// <summary>
    /// Shows the mask layer if it is hidden and points it at Stage3/facial-mask_NN.png.
    /// </summary>
    public void OnChangemask(int index) {
        _maskId = index;
        if (!facialMask.gameObject.activeSelf) {
            facialMask.gameObject.SetActive(true);
        }
        facialMask.GetComponent<DynamicAsset>().url = "Stage3/facial-mask_" + _maskId.ToString("D2") + ".png";
    }

    public void HideMask() {
        facialMask.SetActive(false);
    }

    public void ResetDress() {
        _dressId = -1;
        OnChangeDress(_dressId);
    }

    /// <summary>
    /// Sets _isDress even for -1, so a cleared dress still counts as dress mode, with stock pieces
    /// shown, until OnChangeCloth or OnChangePants runs. The lower half is updated before the upper
    /// half.
    /// </summary>
    public void OnChangeDress(int index)
    {
        _dressId = index;
        _isDress = true;
        OnChangeDressPants();
        OnChangeDressCloth();
    }

    /// <summary>
    /// Stockings always use the foot and foreleg textures. The leg pieces are hidden first and
    /// turned back on only when stockings_leg_NN.png exists.
    /// </summary>
    public void OnChangeSocks(int index)
    {
        _sockId = index;
        if (_sockId == -1)
        {
            sock_l_leg.SetActive(false);
            sock_r_leg.SetActive(false);
            sock_l_foreleg.SetActive(false);
            sock_r_foreleg.SetActive(false);
            sock_l_foot.SetActive(false);
            sock_r_foot.SetActive(false);
            return;
        }
        sock_l_leg.SetActive(false);
        sock_r_leg.SetActive(false);
        sock_l_foreleg.SetActive(true);
        sock_r_foreleg.SetActive(true);
        sock_l_foot.SetActive(true);
        sock_r_foot.SetActive(true);


        sock_r_foot.GetComponent<DynamicAsset>().url =
            "Stage2/stockings_foot_" + _sockId.ToString("D2") + ".png";
        sock_l_foot.GetComponent<DynamicAsset>().url =
            "Stage2/stockings_foot_" + _sockId.ToString("D2") + ".png";
        sock_r_foreleg.GetComponent<DynamicAsset>().url =
            "Stage2/stockings_foreleg_" + _sockId.ToString("D2") + ".png";
        sock_l_foreleg.GetComponent<DynamicAsset>().url =
            "Stage2/stockings_foreleg_" + _sockId.ToString("D2") + ".png";

        string spath = getSteamingAssetsPath();
        if (IsFileExists(spath+"Stage2/stockings_leg_" + _sockId.ToString("D2") + ".png"))
        {
            sock_l_leg.SetActive(true);
            sock_r_leg.SetActive(true);

            sock_l_leg.GetComponent<DynamicAsset>().url =
                "Stage2/stockings_leg_" + _sockId.ToString("D2") + ".png";
            sock_r_leg.GetComponent<DynamicAsset>().url =
                "Stage2/stockings_leg_" + _sockId.ToString("D2") + ".png";
        }
    }

    /// <summary>
    /// -1 shows the stock shoe pieces, both the shoes_u and shoesDefault objects, and hides the
    /// loaded ones. Any other id does the reverse, with both feet using the same shoes_NN.png.
    /// </summary>
    public void OnChangeShoes(int index)
    {
        _shoesId = index;
        if (_shoesId == -1)
        {
            shoes_u_l.SetActive(true);
            shoes_u_r.SetActive(true);
            shoesDefault_l.SetActive(true);
            shoesDefault_r.SetActive(true);

            shoesDefault_lEx.SetActive(false);
            shoesDefault_rEx.SetActive(false);

            return;
        }

        shoes_u_l.SetActive(false);
        shoes_u_r.SetActive(false);
        shoesDefault_l.SetActive(false);
        shoesDefault_r.SetActive(false);

        shoesDefault_lEx.SetActive(true);
        shoesDefault_rEx.SetActive(true);

        shoesDefault_lEx.GetComponent<DynamicAsset>().url =
            "Stage2/shoes_" + _shoesId.ToString("D2") + ".png";
        shoesDefault_rEx.GetComponent<DynamicAsset>().url =
            "Stage2/shoes_" + _shoesId.ToString("D2") + ".png";
    }

    /// <summary>
    /// A coat covers the sleeves. With a coat on, every cloth and dress sleeve is hidden, and the
    /// coat's body and both sleeves load from the coat_b, coat_l and coat_r textures with no file
    /// check.
    /// </summary>
    public void OnChangeCoat(int index)
    {
        _coatId = index;

        if (_coatId == -1)
        {

            coat_clothDefaultEX.SetActive(false);
            coat_cloth_l_DefaultEX.SetActive(false);
            coat_cloth_r_DefaultEX.SetActive(false);

            //如果是裙子先设置裙子的图片
            // A sleeve comes back only where the cloth or dress has that side piece, as
            // OnChangeCloth and OnChangeDressCloth show it.
            string spath = getSteamingAssetsPath();
            if (_isDress)
            {
                dress_cloth_l_DefaultEX.SetActive(_dressId != -1 && IsFileExists(spath + "Stage2/dresss_l_" + _dressId.ToString("D2") + ".png"));
                dress_cloth_r_DefaultEX.SetActive(_dressId != -1 && IsFileExists(spath + "Stage2/dresss_r_" + _dressId.ToString("D2") + ".png"));
            }
            else {
                cloth_r_DefaultEX.SetActive(_clothId != -1 && IsFileExists(spath + "Stage2/cloth_r_" + _clothId.ToString("D2") + ".png"));
                cloth_l_DefaultEX.SetActive(_clothId != -1 && IsFileExists(spath + "Stage2/cloth_l_" + _clothId.ToString("D2") + ".png"));
            }
            return;
        }

        dress_cloth_l_DefaultEX.SetActive(false);
        dress_cloth_r_DefaultEX.SetActive(false);
        cloth_r_DefaultEX.SetActive(false);
        cloth_l_DefaultEX.SetActive(false);
        coat_clothDefaultEX.SetActive(true);
        coat_cloth_l_DefaultEX.SetActive(true);
        coat_cloth_r_DefaultEX.SetActive(true);


        coat_clothDefaultEX.GetComponent<DynamicAsset>().url =
            "Stage2/coat_b_" + _coatId.ToString("D2") + ".png";
        coat_cloth_l_DefaultEX.GetComponent<DynamicAsset>().url =
            "Stage2/coat_l_" + _coatId.ToString("D2") + ".png";
        coat_cloth_r_DefaultEX.GetComponent<DynamicAsset>().url =
            "Stage2/coat_r_" + _coatId.ToString("D2") + ".png";
    }

    /// <summary>
    /// -1 hides the headwear; other ids load Stage2/headwear_NN.png.
    /// </summary>
    public void OnChangeHeadDress(int index)
    {
        _headdressId = index;
        if (_headdressId == -1)
        {
            headdress.SetActive(false);
            return;
        }
        headdress.SetActive(true);
        headdress.GetComponent<DynamicAsset>().url =
            "Stage2/headwear_" + _headdressId.ToString("D2") + ".png";
    }

    /// <summary>
    /// Chooses the scrub texture and enables the painter and loader on facialScrub before scrubbing
    /// starts.
    /// </summary>
    public void OnFacialScrubClick(int index)
    {
        _facialScrubInt = index;
        facialScrub.GetComponent<RenderTexturePainter>().enabled = true;
        facialScrub.GetComponent<TextureLoader>().enabled = true;
        facialScrub.GetComponent<TextureLoader>().OnReload(
            "Stage3/facial-scrub_" + _facialScrubInt.ToString("D2") + ".png"
        );
    }

    /// <summary>
    /// One drag step of the first scrub pass: it passes 1.5 to ClickDraw, where the sprinkler pass
    /// passes 1, and feeds the checker. At 85% coverage the pass ends: the drag item goes back and
    /// is disabled, the stage is told, dead skin disappears, the painter switches to isErase, and
    /// the checker is reset for the next pass.
    /// </summary>
    public void OnScribleFacialScrub(Vector3 pos, SpriteDrag drag) {
        facialScrub.GetComponent<RenderTexturePainter>().ClickDraw(pos, null, null, 1.5f, null, null);
        facialScrub.GetComponent<PaintCompleteChecker>().ClickDraw(pos, null, false);

        if (facialScrub.GetComponent<PaintCompleteChecker>().Progress >= 0.85f)
        {
            facialScrub.GetComponent<RenderTexturePainter>().ShowScribbleComplete();
            drag.BackPosition();
            drag.enabled = false;
            drag.gameObject.SetActive(false);
            stage.SendMessage("OnScribleFacialScrubFinish");
            deadSkin.SetActive(false);
            facialScrub.GetComponent<RenderTexturePainter>().isErase = true;
            facialScrub.GetComponent<PaintCompleteChecker>().Reset();
        }
    }

    /// <summary>
    /// Second scrub pass on the same canvas and checker. It finishes at the same 85% and sends its
    /// own finish message. It neither resets the checker nor touches deadSkin.
    /// </summary>
    public void OnSprinklerScribleFacialScrub(Vector3 pos, SpriteDrag drag) {
        facialScrub.GetComponent<RenderTexturePainter>().ClickDraw(pos, null, null, 1, null, null);
        facialScrub.GetComponent<PaintCompleteChecker>().ClickDraw(pos, null, false);

        if (facialScrub.GetComponent<PaintCompleteChecker>().Progress >= 0.85f)
        {
            facialScrub.GetComponent<RenderTexturePainter>().ShowScribbleComplete();
            drag.BackPosition();
            drag.enabled = false;
            drag.gameObject.SetActive(false);
            stage.SendMessage("OnSprinklerScribleFacialScrubFinish");
        }
    }

    /// <summary>
    /// Returns the checker's progress on every call, even after finishing, so the caller can
    /// display it. At 95% the drag is ended with a null event and disabled before the stage is
    /// told.
    /// </summary>
    public float OnScribleBlackRim(Vector3 pos, UGUIDrag drag) {
        blackRim.GetComponent<RenderTexturePainter>().ClickDraw(pos);
        blackRim.GetComponent<PaintCompleteChecker>().ClickDraw(pos);

        if (blackRim.GetComponent<PaintCompleteChecker>().Progress >= 0.95f)
        {
            blackRim.GetComponent<RenderTexturePainter>().ShowScribbleComplete();
            drag.OnEndDrag(null);
            drag.enabled = false;
            stage.SendMessage("OnScribleBlackRimFinish");
        }
        return blackRim.GetComponent<PaintCompleteChecker>().Progress;
    }

    /// <summary>
    /// Style 1 is the built-in hair: the mesh pieces show, the style sprites are switched off, and
    /// all four colour layers load hair1_colu1 to hair1_colu4. Other ids hide the mesh pieces and
    /// read the Start tables at _hairId - 1. Only ids 2 to 8 are in range there, and Start must
    /// already have run.
    /// </summary>
    public void OnChangeHair(int index) {
        _hairId = index;
        if (_hairId == 1)
        {
            hairDefault_1.SetActive(true);
            hairDefault_2.SetActive(true);
            hairDefault_3.SetActive(true);
            hairDefault_4.SetActive(true);

            // Renderers are disabled rather than objects, so the child colour layers stay active.
            hairDefaultEx_1.GetComponent<SpriteRenderer>().enabled = false;
            hairDefaultEx_2.GetComponent<SpriteRenderer>().enabled = false;
            hairDefaultEx_3.GetComponent<SpriteRenderer>().enabled = false;
            hairDefaultEx_4.GetComponent<SpriteRenderer>().enabled = false;

            hairDefaultEx_1.transform.GetChild(0).gameObject.SetActive(true);
            hairDefaultEx_2.transform.GetChild(0).gameObject.SetActive(true);
            hairDefaultEx_3.transform.GetChild(0).gameObject.SetActive(true);
            hairDefaultEx_3.transform.GetChild(1).gameObject.SetActive(true);
            

            hairDefaultEx_1.transform.GetChild(0).gameObject.GetComponent<DynamicAsset>().url =
    "Stage4/haircolur/hair" + _hairId + "_colu1.png";
            hairDefaultEx_2.transform.GetChild(0).gameObject.GetComponent<DynamicAsset>().url =
    "Stage4/haircolur/hair" + _hairId + "_colu2.png";
            hairDefaultEx_3.transform.GetChild(0).gameObject.GetComponent<DynamicAsset>().url =
    "Stage4/haircolur/hair" + _hairId + "_colu3.png";
            hairDefaultEx_3.transform.GetChild(1).gameObject.GetComponent<DynamicAsset>().url =
    "Stage4/haircolur/hair" + _hairId + "_colu4.png";
            return;
        }

        hairDefault_1.SetActive(false);
        hairDefault_2.SetActive(false);
        hairDefault_3.SetActive(false);
        hairDefault_4.SetActive(false);

        hairDefaultEx_1.GetComponent<SpriteRenderer>().enabled = true;
        hairDefaultEx_2.GetComponent<SpriteRenderer>().enabled = true;
        hairDefaultEx_3.GetComponent<SpriteRenderer>().enabled = true;
        // Example: hair 7 reads entry 6, a three-piece style, so the fourth style renderer is
        // turned off.
        if (_hairStylesCount[_hairId - 1] == 4)
        {
            hairDefaultEx_4.GetComponent<SpriteRenderer>().enabled = true;
        }
        else {
            hairDefaultEx_4.GetComponent<SpriteRenderer>().enabled = false;
        }

        // The colour-layer count chooses which children show: 1 keeps only the first, 3 the first
        // three, and 4 all of them. Hair 8 has 1, hair 2 to 6 have 3, and hair 7 has 4. A count
        // outside these values leaves the children as they were.
        if (_hairStylesLittleCount[_hairId - 1] == 1) 
        {
            hairDefaultEx_1.transform.GetChild(0).gameObject.SetActive(true);
            hairDefaultEx_2.transform.GetChild(0).gameObject.SetActive(false);
            hairDefaultEx_3.transform.GetChild(0).gameObject.SetActive(false);
            hairDefaultEx_3.transform.GetChild(1).gameObject.SetActive(false);

            hairDefaultEx_1.transform.GetChild(0).gameObject.GetComponent<DynamicAsset>().url =
                "Stage4/haircolur/hair" + _hairId + "_colu1.png";
        } else if (_hairStylesLittleCount[_hairId - 1] == 3) 
        {
            hairDefaultEx_1.transform.GetChild(0).gameObject.SetActive(true);
            hairDefaultEx_2.transform.GetChild(0).gameObject.SetActive(true);
            hairDefaultEx_3.transform.GetChild(0).gameObject.SetActive(true);
            hairDefaultEx_3.transform.GetChild(1).gameObject.SetActive(false);


            hairDefaultEx_1.transform.GetChild(0).gameObject.GetComponent<DynamicAsset>().url =
    "Stage4/haircolur/hair" + _hairId + "_colu1.png";
            hairDefaultEx_2.transform.GetChild(0).gameObject.GetComponent<DynamicAsset>().url =
    "Stage4/haircolur/hair" + _hairId + "_colu2.png";
            hairDefaultEx_3.transform.GetChild(0).gameObject.GetComponent<DynamicAsset>().url =
    "Stage4/haircolur/hair" + _hairId + "_colu3.png";
        }else if (_hairStylesLittleCount[_hairId - 1] == 4)
        {
            hairDefaultEx_1.transform.GetChild(0).gameObject.SetActive(true);
            hairDefaultEx_2.transform.GetChild(0).gameObject.SetActive(true);
            hairDefaultEx_3.transform.GetChild(0).gameObject.SetActive(true);
            hairDefaultEx_3.transform.GetChild(1).gameObject.SetActive(true);

            hairDefaultEx_1.transform.GetChild(0).gameObject.GetComponent<DynamicAsset>().url =
                "Stage4/haircolur/hair" + _hairId + "_colu1.png";
            hairDefaultEx_2.transform.GetChild(0).gameObject.GetComponent<DynamicAsset>().url =
                "Stage4/haircolur/hair" + _hairId + "_colu2.png";
            hairDefaultEx_3.transform.GetChild(0).gameObject.GetComponent<DynamicAsset>().url =
                "Stage4/haircolur/hair" + _hairId + "_colu3.png";
            hairDefaultEx_3.transform.GetChild(1).gameObject.GetComponent<DynamicAsset>().url =
                "Stage4/haircolur/hair" + _hairId + "_colu4.png";
            
        }

        // All four style urls are set whatever the piece count, including the fourth when its
        // renderer is off.
        hairDefaultEx_1.gameObject.GetComponent<DynamicAsset>().url =
            "Stage4/hairstyle/hair" + _hairId + "_1.png";
        hairDefaultEx_2.gameObject.GetComponent<DynamicAsset>().url =
            "Stage4/hairstyle/hair" + _hairId + "_2.png";
        hairDefaultEx_3.gameObject.GetComponent<DynamicAsset>().url =
            "Stage4/hairstyle/hair" + _hairId + "_3.png";
        hairDefaultEx_4.gameObject.GetComponent<DynamicAsset>().url =
            "Stage4/hairstyle/hair" + _hairId + "_4.png";
    }

    /// <summary>
    /// Sets the hue of every hair piece to colors[colorIndex]; for example, index 3 sends 23.
    /// Reading MeshRenderer.materials gives each renderer its own material copies, so the change
    /// stays on these pieces. Before Init has swapped the mesh materials, the flag is raised so
    /// Init repeats the call with the stored index.
    /// </summary>
    public void OnSetHairColor(int colorIndex) {
        if (!_isHairInited) {
            _isNeedSetColor = true;
        }
        _colorIndex = colorIndex;
        hairDefault_1.transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().materials[0].SetFloat("_Hue", colors[_colorIndex]);
        hairDefault_2.transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().materials[0].SetFloat("_Hue", colors[_colorIndex]);
        hairDefault_3.transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().materials[0].SetFloat("_Hue", colors[_colorIndex]);
        hairDefault_4.transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().materials[0].SetFloat("_Hue", colors[_colorIndex]);

        hairDefaultEx_1.GetComponent<SpriteRenderer>().material.SetFloat("_Hue", colors[_colorIndex]);
        hairDefaultEx_2.GetComponent<SpriteRenderer>().material.SetFloat("_Hue", colors[_colorIndex]);
        hairDefaultEx_3.GetComponent<SpriteRenderer>().material.SetFloat("_Hue", colors[_colorIndex]);
        hairDefaultEx_4.GetComponent<SpriteRenderer>().material.SetFloat("_Hue", colors[_colorIndex]);
    }

    /// <summary>
    /// Colours only the child colour layers of the loaded style, separately from the main hue; the
    /// built-in mesh hair has no such layers.
    /// </summary>
    public void OnSetLittleHairColor(int colorIndex) {
        _littleColorIndex = colorIndex;
        hairDefaultEx_1.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().material.SetFloat("_Hue", colors[_littleColorIndex]);
        hairDefaultEx_2.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().material.SetFloat("_Hue", colors[_littleColorIndex]);
        hairDefaultEx_3.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().material.SetFloat("_Hue", colors[_littleColorIndex]);
        hairDefaultEx_3.transform.GetChild(1).gameObject.GetComponent<SpriteRenderer>().material.SetFloat("_Hue", colors[_littleColorIndex]);
    }

	/// <summary>
	/// Caches the Animator and armature and builds the hair tables and hue list. Unity calls Start
	/// before the object's first Update, and the pose, eye, lipstick and hair methods depend on
	/// what it sets.
	/// </summary>
	void Start () {
        _anim = gameObject.GetComponent<Animator>();
        _girlArmature = gameObject.GetComponent<Bones2D.Armature>();


        // Style piece counts for hair 1 to 8: six four-piece styles, then two three-piece ones.
        _hairStylesCount = new int[8];
        _hairStylesCount[0] = 4;
        _hairStylesCount[1] = 4;
        _hairStylesCount[2] = 4;
        _hairStylesCount[3] = 4;
        _hairStylesCount[4] = 4;
        _hairStylesCount[5] = 4;
        _hairStylesCount[6] = 3;
        _hairStylesCount[7] = 3;

        _hairStylesLittleCount = new int[8];
        _hairStylesLittleCount[0] = 4;
        _hairStylesLittleCount[1] = 3;
        _hairStylesLittleCount[2] = 3;
        _hairStylesLittleCount[3] = 3;
        _hairStylesLittleCount[4] = 3;
        _hairStylesLittleCount[5] = 3;
        _hairStylesLittleCount[6] = 4;
        _hairStylesLittleCount[7] = 1;

        // Replaces any inspector values with eight hues, indices 0 to 7.
        colors = new int[8];
        colors[0] = 359;
        colors[1] = 330;
        colors[2] = 246;
        colors[3] = 23;
        colors[4] = 68;
        colors[5] = 297;
        colors[6] = 182;
        colors[7] = 347;
        StartCoroutine(Init());
    }

    /// <summary>
    /// Waits for the end of the current frame, then gives each built-in hair mesh child a single
    /// material loaded from Resources/Mat/girl_tex_Mat_Hair, skipping unassigned pieces. Replacing
    /// the materials discards any hue set earlier, so a colour that OnSetHairColor flagged is
    /// applied again afterwards.
    /// </summary>
    IEnumerator Init() {
        yield return new WaitForEndOfFrame();
        Material[] materials = new Material[1];
        materials[0] = Resources.Load<Material>("Mat/girl_tex_Mat_Hair");

        if (hairDefault_1 != null) {
            hairDefault_1.transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().materials = materials;
        }
        if (hairDefault_2 != null) {
            hairDefault_2.transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().materials = materials;
        }
        if (hairDefault_3 != null) {
            hairDefault_3.transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().materials = materials;
        }
        if (hairDefault_4 != null) {
            hairDefault_4.transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().materials = materials;
        }
        _isHairInited = true;
        if (_isNeedSetColor) {
            OnSetHairColor(_colorIndex);
        }
    }

    /// <summary>
    /// Called for each pointer position and ignored unless eyeliner painting is active. At 95%
    /// coverage it shows the completed stroke and sets isMakeUp to None, which commits the liner
    /// and notifies the stage.
    /// </summary>
    public void OnEyeLinerHover(Vector3 position) {
        if (isMakeUp != makeUpPos.eyeliner) return;
        linerEx.GetComponent<RenderTexturePainter>().ClickDraw(position);
        linerEx.GetComponent<PaintCompleteChecker>().ClickDraw(position);

        if (linerEx.GetComponent<PaintCompleteChecker>().Progress >= 0.95f)
        {
            linerEx.GetComponent<RenderTexturePainter>().ShowScribbleComplete();
            isMakeUp = makeUpPos.None;
        }
    }

    /// <summary>
    /// browEx_1 is painted with every stroke, but only browEx's checker decides when the brow is
    /// done.
    /// </summary>
    public void OnBrowHover(Vector3 position) {
        if (isMakeUp != makeUpPos.brow) return;
        browEx.GetComponent<RenderTexturePainter>().ClickDraw(position);
        browEx.GetComponent<PaintCompleteChecker>().ClickDraw(position);

        browEx_1.GetComponent<RenderTexturePainter>().ClickDraw(position);

        if (browEx.GetComponent<PaintCompleteChecker>().Progress >= 0.95f)
        {
            browEx.GetComponent<RenderTexturePainter>().ShowScribbleComplete();
            browEx_1.GetComponent<RenderTexturePainter>().ShowScribbleComplete();
            isMakeUp = makeUpPos.None;
        }
    }

    public void OnEyeShadowHover(Vector3 position) {
        if (isMakeUp != makeUpPos.eyeShadow) return;
        eyeShadowEx.GetComponent<RenderTexturePainter>().ClickDraw(position);
        eyeShadowEx.GetComponent<PaintCompleteChecker>().ClickDraw(position);

        if (eyeShadowEx.GetComponent<PaintCompleteChecker>().Progress >= 0.95f)
        {
            eyeShadowEx.GetComponent<RenderTexturePainter>().ShowScribbleComplete();
            // This must run before isMakeUp is cleared, because OnMakeUpFinish resets
            // _doingeyeShadowId to -1.
            eyeShadowOpenEye.SetActive(true);
            eyeShadowOpenEye.GetComponent<DynamicAsset>().url =
                "Stage1/eyeshadow_" + _doingeyeShadowId.ToString("D2") + ".png";
            isMakeUp = makeUpPos.None;
        }
    }

    /// <summary>
    /// Both lips are painted and checked, yet only the lower lip's progress ends the stroke.
    /// </summary>
    public void OnLipStickHover(Vector3 position) {
        if (isMakeUp != makeUpPos.lipStick) return;
        lipStickEx.GetComponent<RenderTexturePainter>().ClickDraw(position);
        lipStickEx.GetComponent<PaintCompleteChecker>().ClickDraw(position);

        lipStickExUp.GetComponent<RenderTexturePainter>().ClickDraw(position);
        lipStickExUp.GetComponent<PaintCompleteChecker>().ClickDraw(position);

        if (lipStickEx.GetComponent<PaintCompleteChecker>().Progress >= 0.95f)
        {
            lipStickEx.GetComponent<RenderTexturePainter>().ShowScribbleComplete();
            lipStickExUp.GetComponent<RenderTexturePainter>().ShowScribbleComplete();
            isMakeUp = makeUpPos.None;
        }
    }

    /// <summary>
    /// Painting stays on blusherExEx, and completion does not show blusherEx again.
    /// </summary>
    public void OnBlusherHover(Vector3 position) {
        if (isMakeUp != makeUpPos.blusher) return;
        blusherExEx.GetComponent<RenderTexturePainter>().ClickDraw(position);
        blusherExEx.GetComponent<PaintCompleteChecker>().ClickDraw(position);

        if (blusherExEx.GetComponent<PaintCompleteChecker>().Progress >= 0.95f)
        {
            blusherExEx.GetComponent<RenderTexturePainter>().ShowScribbleComplete();
            isMakeUp = makeUpPos.None;
        }
    }

    void Update () {
	}
}
