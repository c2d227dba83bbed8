/*
 * Runs the main in-game HUD window: the title screen, the settings toggles, the live score,
 * diamond and curve counters, the perfect-combo digits, the level-up effect and the settlement
 * panel. OnOpen must run first, because it finds the child panels by name, loads the sprites and
 * fills in every field that the public update methods use. After that, game code calls methods
 * such as hudSetScore, setPerfactNum and showSettlement. Button clicks are routed by object name
 * in OnClicked, and finished animations in OnAniCompleted move the screen on; for example,
 * completing "Main-" hides the title and sends MSG_GameStart. OnClose unloads the sprites that
 * OnOpen loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

namespace JALMEDEX
{
    /// <summary>
    /// Single instance reached through Window&lt;WndHud&gt;.Instance; nearly all references below
    /// stay null until OnOpen has run.
    /// </summary>
    public sealed class WndHud : Window<WndHud>
    {
        #region 游戏内接口
        /// <summary>
        /// Path the Window base uses to build this window's prefab.
        /// </summary>
        public override string PrefabName { get { return "UI/WndHud"; } }
        /// <summary>
        /// These getters return whatever OnOpen assigned, so they return null if read before the
        /// window is opened.
        /// </summary>
        public GameObject att_main_obj { get { return m_main_obj; } }
        public Text att_text_Diamond { get { return m_text_Diamond; } }

        public Button att_button_JsAds
        {
            get
            {
                return m_button_JsAds;
            }
        }

        /// <summary>
        /// Settable so other code can swap the task-hint image; OnOpen shows it only while a
        /// finished task exists.
        /// </summary>
        public Image att_image_tishi
        {
            get
            {
                return m_image_tishi;
            }
            set
            {
                m_image_tishi = value;
            }
        }

        /// <summary>
        /// Builds the view each time the window opens: panels, settings icons, digit sprites, texts
        /// and logos, in that order.
        /// </summary>
        protected override void OnOpen()
        {
            // Renders the canvas through the shared UI camera instead of as a screen overlay.
            if (mCanvas != null)
            {
                mCanvas.renderMode = RenderMode.ScreenSpaceCamera;
                mCanvas.worldCamera = UIManager.Instance.UICamera;
            }
            // Passing true includes inactive children, so panels that are disabled in the prefab
            // are still found.
            Transform[] trans = mWndObject.transform.GetComponentsInChildren<Transform>(true);
            for (int i = 0; i < trans.Length; ++i)
            {
                // Matching is by exact object name; if two children share a name, the one visited
                // later in the traversal wins.
                switch (trans[i].name)
                {
                    // Only the Main (title) panel starts visible; the other panels are switched on
                    // later by clicks, animations or public calls.
                    case "Main":
                        m_main_obj = trans[i].gameObject;
                        m_main_obj.SetActive(true);
                        break;

                    case "Settlement":
                        m_settlement_obj = trans[i].gameObject;
                        m_settlement_obj.SetActive(false);
                        break;

                    case "LvUp":
                        m_lv_up_obj = trans[i].gameObject;
                        m_lv_up_obj.SetActive(false);
                        break;
                    case "Perfect":
                        m_perfect_obj = trans[i].gameObject;
                        m_perfect_obj.SetActive(false);
                        // Cached so setPerfactNum can start the combo effect without looking it up
                        // again.
                        m_pt = m_perfect_obj.GetComponent<PerfactTime>();
                        break;

                    case "Hud":
                        m_hud_obj = trans[i].gameObject;
                        m_hud_obj.SetActive(false);
                        break;

                    case "Time":
                        m_time_obj = trans[i].gameObject;
                        m_time_obj.SetActive(false);
                        break;

                    default: break;
                }
            }

            // The button images whose overrideSprite is swapped to show the on/off state of each
            // setting.
            m_set_sound = GetButton("Button_SetSound").GetComponent<Image>();
            m_set_shock = GetButton("Button_SetShock").GetComponent<Image>();
            m_set_lang = GetButton("Button_SetLang").GetComponent<Image>();
            // The settings menu starts closed, which matches the first Button_Set click playing
            // "Main_Set+".
            m_set_opened = false;
            // Each name is both a dictionary key and a file name under UI/Texture; OnClose clears
            // the dictionary, so a later OnOpen can add the same keys without Add throwing on
            // duplicates.
            for (int i = 0; i < WndHud.SetIconNames.Length; ++i)
            {
                Sprite sp = ResourceManager.Instance.LoadObject("UI/Texture/" + WndHud.SetIconNames[i], typeof(Sprite)) as Sprite;
                m_setIcon_sprites.Add(WndHud.SetIconNames[i], sp);
            }

            if (PlayerDataManager.Instance.att_voice_is_close)
                m_set_sound.overrideSprite = m_setIcon_sprites["IconSetSoundClose"];
            else
                m_set_sound.overrideSprite = m_setIcon_sprites["IconSetSoundOpen"];

            if (PlayerDataManager.Instance.att_shock_is_close)
                m_set_shock.overrideSprite = m_setIcon_sprites["IconSetShockClose"];
            else
                m_set_shock.overrideSprite = m_setIcon_sprites["IconSetShockOpen"];


            // Any language value other than Lang_CN shows the English icon.
            if (PlayerDataManager.Instance.att_cur_language == "Lang_CN")
            {
                m_set_lang.overrideSprite = m_setIcon_sprites["IconSetCn"];
            }
            else
            {
                m_set_lang.overrideSprite = m_setIcon_sprites["IconSetEn"];
            }
            // Three digit images, Image_PerNum#0 to #2, stay hidden until a combo count is shown.
            for (int i = 0; i < m_perfect_nums.Length; ++i)
            {
                m_perfect_nums[i] = GetImage("Image_PerNum#" + i);
                m_perfect_nums[i].gameObject.SetActive(false);
            }

            // Sprites P0 to P9 are stored so that the array index equals the digit they draw.
            for (int i = 0; i < m_perfect_sprites.Length; ++i)
            {
                m_perfect_sprites[i] = ResourceManager.Instance.LoadObject("UI/Texture/P" + i, typeof(Sprite)) as Sprite;
            }

            m_text_Diamond = GetText("Text_Diamond");
            m_text_Score = GetText("Text_Score");
            m_text_Curve = GetText("Text_Curve");

            // Seeds the counter from saved data; hudAddDiamond later parses this text to add to
            // it.
            m_text_Diamond.text = PlayerDataManager.Instance.att_player_cur_diamond.ToString();
            m_text_Score.text = "0";
            m_text_Curve.text = "0";

            m_text_CurScore = GetText("Text_CurScore");
            m_text_maxScore = GetText("Text_maxScore");

            m_lvUpFront = GetSpine("Spine_LvUpFront");
            m_button_JsAds = GetButton("Button_JsAds");
            m_image_LogoEn = GetImage("Image_LogoEn");
            m_image_LogoCn = GetImage("Image_LogoCn");
            // This test is against Lang_EN, so a language value that is neither code shows the
            // Chinese logo while the settings icon above shows English.
            if (PlayerDataManager.Instance.att_cur_language == "Lang_EN")
            {
                m_image_LogoEn.gameObject.SetActive(true);
                m_image_LogoCn.gameObject.SetActive(false);
            }
            else
            {
                m_image_LogoEn.gameObject.SetActive(false);
                m_image_LogoCn.gameObject.SetActive(true);
            }
            m_image_tishi = GetImage("Image_TiShi");
            int taskid;
            // Only whether a finished task exists matters here; the task id is not used.
            if (PlayerDataManager.Instance.haveFinishTask(out taskid))
            {
                m_image_tishi.gameObject.SetActive(true);
            }
            else
            {
                m_image_tishi.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Releases both sprite sets through ResourceManager; the null checks skip any load that
        /// returned nothing.
        /// </summary>
        protected override void OnClose()
        {
            for (int i = 0; i < m_perfect_sprites.Length; ++i)
            {
                if (m_perfect_sprites[i] != null)
                {
                    ResourceManager.Instance.UnloadAsset(m_perfect_sprites[i]);
                }
            }

            foreach (KeyValuePair<string, Sprite> item in m_setIcon_sprites)
            {
                if (item.Value != null)
                {
                    ResourceManager.Instance.UnloadAsset(item.Value);
                }
            }
            m_setIcon_sprites.Clear();
        }

        protected override void OnShow()
        {

        }

        protected override void OnHide()
        {

        }
        /// <summary>
        /// vivo的退出
        /// </summary>
        void Exit()
        {
            // Builds a fresh Java bridge object on every call and invokes its Exit method with no
            // callback.
            m_java_vivo = new AndroidJavaObject("com.example.vivo.UnityAndroid");
            Debug.Log("prisabex-----exit");
            m_java_vivo.Call("Exit");
        }
        /// <summary>
        /// Same Java Exit call, but it passes an ExtGameCallBack instance so the Java side can
        /// report back.
        /// </summary>
        public void ExtGame()
        {
            Debug.Log("LZ-------->退出");
            m_java_vivo = new AndroidJavaObject("com.example.vivo.UnityAndroid");
            ExtGameCallBack exit = new ExtGameCallBack();
            m_java_vivo.Call("Exit", exit);
        }

        /// <summary>
        /// Dispatches on the clicked object's name; names not listed do nothing.
        /// </summary>
        protected override void OnClicked(GameObject go)
        {
            switch (go.name)
            {
                case "Button_Exit":
                    Debug.Log("Button_Exit");
                    ExtGame();
                    break;

                case "Button_Kefu":
                    Debug.Log("Button_Kefu");
                    // Uses the bridge object created when the window instance was constructed.
                    m_java.Call("ContactUs");
                    break;

                case "Button_Start":
                    // Only starts the transition; the game itself starts in OnAniCompleted once
                    // "Main-" finishes.
                    mAnim.Play("Main-");
                    break;

                // Returns from the settlement panel to the title: the panels go back to their
                // OnOpen state, a banner ad is requested, and MSG_GameAgain lets the game reset.
                case "Button_Again":
                    Debug.Log("again");
                    m_settlement_obj.SetActive(false);
                    m_main_obj.SetActive(true);
                    m_hud_obj.SetActive(false);
                    mAnim.Play("Main+");

                    Singleton<SDKManager>.Instance.showBannerAds();
                    Message again = new Message("MSG_GameAgain");
                    MsgManager.Instance.SendMessage(again);
                    break;

                case "Button_JsAds":
                    Message msg = new Message("MSG_GameRevive");
                    MsgManager.Instance.SendMessage(msg);
                    break;

                // Toggles between opening and closing animations, with m_set_opened recording
                // which one played last.
                case "Button_Set":
                    if (!m_set_opened)
                    {
                        mAnim.Play("Main_Set+");
                        m_set_opened = true;
                    }
                    else
                    {
                        mAnim.Play("Main_Set-");
                        m_set_opened = false;
                    }
                    Helper.PlayAudio("Set", 1);
                    break;

                case "Button_Challenge":
                    Window<WndTask>.Instance.Show();
                    Helper.PlayAudio("Click", 1);
                    break;

                case "Button_Shop":
                    Window<WndShop>.Instance.Show();
                    Helper.PlayAudio("Click", 1);
                    break;

                case "Button_Vip":
                    break;

                case "Button_Rank":
                    Helper.PlayAudio("Click", 1);
                    break;

                case "Button_Noads":
                    break;

                // The icon is set from the stored flag after setVoice runs, not flipped locally,
                // so it matches the saved setting.
                case "Button_SetSound":
                    PlayerDataManager.Instance.setVoice();
                    if (PlayerDataManager.Instance.att_voice_is_close)
                        m_set_sound.overrideSprite = m_setIcon_sprites["IconSetSoundClose"];
                    else
                        m_set_sound.overrideSprite = m_setIcon_sprites["IconSetSoundOpen"];
                    break;

                case "Button_SetShock":
                    PlayerDataManager.Instance.setShock();
                    if (PlayerDataManager.Instance.att_shock_is_close)
                        m_set_shock.overrideSprite = m_setIcon_sprites["IconSetShockClose"];
                    else
                        m_set_shock.overrideSprite = m_setIcon_sprites["IconSetShockOpen"];
                    break;

                case "Button_SetLang":
                    // Besides the icon, the title logo is switched, because OnOpen chose it from
                    // the same language setting.
                    PlayerDataManager.Instance.setLanguage();

                    if (PlayerDataManager.Instance.att_cur_language == "Lang_CN")
                    {
                        m_set_lang.overrideSprite = m_setIcon_sprites["IconSetCn"];
                        m_image_LogoEn.gameObject.SetActive(false);
                        m_image_LogoCn.gameObject.SetActive(true);
                    }
                    else
                    {
                        m_set_lang.overrideSprite = m_setIcon_sprites["IconSetEn"];
                        m_image_LogoEn.gameObject.SetActive(true);
                        m_image_LogoCn.gameObject.SetActive(false);
                    }

                    break;

                case "Button_SetRecovery":
                    break;

                case "Button_testAds":
                    Singleton<SDKManager>.Instance.testIncentivizedVideoAds();
                    break;

                case "Button_testIAds":
                    break;

                // Test buttons 1 to 8 trigger NiceVibrations patterns; button 9 uses Unity's
                // built-in Handheld.Vibrate.
                case "Button_1":
                    MoreMountains.NiceVibrations.MMVibrationManager.Vibrate();
                    break;

                case "Button_2":
                    MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.Selection);
                    break;

                case "Button_3":
                    MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.Success);
                    break;

                case "Button_4":
                    MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.Warning);
                    break;

                case "Button_5":
                    MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.Failure);
                    break;

                case "Button_6":
                    MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.LightImpact);
                    break;

                case "Button_7":
                    MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.MediumImpact);
                    break;

                case "Button_8":
                    MoreMountains.NiceVibrations.MMVibrationManager.Haptic(MoreMountains.NiceVibrations.HapticTypes.HeavyImpact);
                    break;

                case "Button_9":
                    Handheld.Vibrate();
                    break;
            }

        }

        /// <summary>
        /// Receives the name of the animation that just finished and applies the matching state
        /// change.
        /// </summary>
        protected override void OnAniCompleted(string name)
        {
            switch (name)
            {
                case "Main-":
                    {
                        m_main_obj.SetActive(false);
                        // The settings menu belongs to the hidden title panel, so it is marked
                        // closed for the next return to the title.
                        m_set_opened = false;
                        m_hud_obj.SetActive(true);
                        Message msg = new Message("MSG_GameStart");
                        MsgManager.Instance.SendMessage(msg);
                    }
                    break;

                case "Main-Time":
                    {
                        // Plays "Null" after the time animation, then hides the time object that
                        // playTime showed.
                        mAnim.Play("Null");
                        m_time_obj.SetActive(false);
                    }
                    break;

                case "daojishi":
                    {
                        mAnim.Play("Null");
                        // When the daojishi animation ends, the revive ad button is hidden.
                        m_button_JsAds.gameObject.SetActive(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// Fills in the run's score and the saved best score. The revive button shows only when the
        /// role has not yet revived, so revival is offered once per run.
        /// </summary>
        public void showSettlement()
        {
            m_settlement_obj.SetActive(true);
            m_text_CurScore.text = LevelManager.Instance.att_role.att_attribute.att_score.ToString();
            m_text_maxScore.text = PlayerDataManager.Instance.att_player_score.ToString();
            if (LevelManager.Instance.att_role.att_attribute.att_revive)
            {
                m_button_JsAds.gameObject.SetActive(false);
            }
            else
            {
                m_button_JsAds.gameObject.SetActive(true);
            }


        }

        public void hideSettlement()
        {
            m_settlement_obj.SetActive(false);
        }

        /// <summary>
        /// Plays the level-up Spine animation once on track 0, then hides the panel after 1.25 s
        /// through a one-shot timer.
        /// </summary>
        public void setLvUp()
        {
            m_lv_up_obj.SetActive(true);
            m_lvUpFront.AnimationState.SetAnimation(0, "animation", false);
            TimerManager.Instance.AddTimer(1.25f, false, 0, delegate (object[] param)
            {
                m_lv_up_obj.SetActive(false);
            }, new object[0]);
        }

        /// <summary>
        /// Shows the combo count as sprite digits; zero or negative counts do nothing, so no minus
        /// sign ever reaches the digit parsing.
        /// </summary>
        public void setPerfactNum(int num)
        {
            if (num > 0)
            {
                PlayerDataManager.Instance.Shock();

                // Three digit slots exist, so the count is capped at 999; for example, 1234
                // becomes "999" and each slot gets P9.
                if (num > 999) num = 999;

                char[] numArr = num.ToString().ToCharArray();
                // For 47, the characters '4' and '7' put P4 in slot 0 and P7 in slot 1; slots past
                // the digit count are not touched here, and hidePerfact hides all three.
                for (int i = 0; i < numArr.Length; ++i)
                {
                    int n = System.Convert.ToInt32(numArr[i].ToString());
                    m_perfect_nums[i].gameObject.SetActive(true);
                    m_perfect_nums[i].overrideSprite = m_perfect_sprites[n];
                }

                m_perfect_obj.SetActive(true);
                m_pt.Play();
            }
        }

        public void hidePerfact()
        {
            for (int i = 0; i < m_perfect_nums.Length; ++i)
            {
                m_perfect_nums[i].gameObject.SetActive(false);
            }
            m_perfect_obj.SetActive(false);
        }

        /// <summary>
        /// Adds to the number currently shown rather than to saved data; for example, "120" plus 5
        /// gives "125". The text must hold a plain integer or Convert.ToInt32 throws.
        /// </summary>
        public void hudAddDiamond(int n)
        {
            m_text_Diamond.text = (System.Convert.ToInt32(m_text_Diamond.text) + n).ToString();
            PlayerDataManager.Instance.Shock();
        }

        public void hudSetScore(int score)
        {
            m_text_Score.text = score.ToString();
        }

        public void hudSetCurve(int c)
        {
            m_text_Curve.text = c.ToString();
        }

        /// <summary>
        /// Shows the time object; OnAniCompleted hides it again once "Main-Time" finishes.
        /// </summary>
        public void playTime()
        {
            m_time_obj.SetActive(true);
            mAnim.Play("Main-Time");
        }
        #endregion

        /// <summary>
        /// Constructed together with the window instance; the Button_Kefu case calls ContactUs on
        /// it.
        /// </summary>
        AndroidJavaObject m_java = new AndroidJavaObject("com.u3d.slingskiing.unityAndroid.Views.Unity1Android");
        AndroidJavaObject m_java_vivo;


        /// <summary>
        /// Icon keys loaded in OnOpen; the lookups in OnOpen and OnClicked use these exact strings.
        /// </summary>
        static string[] SetIconNames = new string[] { "IconSetCn", "IconSetEn", "IconSetSoundOpen", "IconSetSoundClose", "IconSetShockOpen", "IconSetShockClose" };
        /*模型*/
        GameObject m_main_obj = null;
        GameObject m_settlement_obj = null;

        Text m_text_CurScore = null;
        /// <summary>
        /// Public, so this text can be reached directly as well as through showSettlement.
        /// </summary>
        public Text m_text_maxScore = null;

        bool m_set_opened = false;
        Dictionary<string, Sprite> m_setIcon_sprites = new Dictionary<string, Sprite>();
        Image m_set_sound;
        Image m_set_shock;
        Image m_set_lang;
        /*游戏内*/
        GameObject m_hud_obj = null;
        Text m_text_Diamond = null;
        Text m_text_Score = null;
        Text m_text_Curve = null;
        GameObject m_lv_up_obj = null;
        GameObject m_perfect_obj = null;
        /// <summary>
        /// Three slots, one per digit of a count up to 999.
        /// </summary>
        Image[] m_perfect_nums = new Image[3];
        /// <summary>
        /// One sprite for each digit from 0 to 9, indexed by digit value.
        /// </summary>
        Sprite[] m_perfect_sprites = new Sprite[10];
        PerfactTime m_pt;
        GameObject m_time_obj = null;
        Button m_button_JsAds;
        Spine.Unity.SkeletonGraphic m_lvUpFront;
        Image m_image_LogoCn;
        Image m_image_LogoEn;

        Image m_image_tishi;
    }

}
