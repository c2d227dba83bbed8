/*
 * Shows a fixed-height banner ad at the top or bottom of its parent and turns a press on the image
 * into tracking requests plus either a deep link or a browser launch. Start attaches a ClickImg to
 * the panel image and wires both close buttons. open sizes and places the image from the banner
 * config on FenroVioAdvSystem. Every handler reads only the first entry of att_advRes.ad_data. The
 * click handler, once past its empty-data check, and both browser-close handlers raise
 * att_isJustCloseOpenAdvTargetBrowser on the shared system.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class BannerPanel : AdvPanelBase
{
    public RectTransform m_fullScreenBrowserRectTran;
    public Button m_closePanelBtn;
    public Button m_closeBrowerBtn;
    public Image m_browserBackImage;

    private ClickImg m_clickImage;
    /// <summary>
    /// Seconds of unscaled time since the last roll reset; zeroed in open.
    /// </summary>
    private float m_accumTimeForRoll;

    private void onOpenTargetUrl()
    {
        AdvDebug.Log("click image ...");

        // With no ad entry there is nothing to report or open, so the click is dropped and the
        // browser flag stays untouched.
        if (att_advRes.ad_data.Count == 0)
        {
            AdvDebug.LogWarning("FenroVioAdvSystem.Instance.att_advRes.ad_data.Count == 0");
            return;
        }
        // Missing click monitors only log a warning; the deep link or browser step still runs.
        if (att_advRes.ad_data[0].native_material.click_monitor_url.Count == 0)
        {
            AdvDebug.LogWarning("FenroVioAdvSystem.Instance.att_advRes.ad_data[0].native_material.click_monitor_url.Count == 0");
        }

        // click monitor 
        AdvDebug.Log("banner target moniter count : " + att_advRes.ad_data[0].native_material.click_monitor_url.Count);
        // Sends one GET per click-monitor URL, each carrying the system user agent.
        for (int i = 0; i < att_advRes.ad_data[0].native_material.click_monitor_url.Count; ++i)
        {
            AdvDebug.Log("----request" + att_advRes.ad_data[0].native_material.click_monitor_url[i]);
            FenroVioAdvSystem.Instance.httpReq(att_advRes.ad_data[0].native_material.click_monitor_url[i], "GET", "", FenroVioAdvSystem.Instance.getUa());
        }
        // A non-empty deep_link takes priority; target_url is used only when deep_link is exactly
        // the empty string.
        if (att_advRes.ad_data[0].native_material.deep_link != "")
        {
            //deep_link && deeplink monitor有值 执行 deeplink操作，
            string deeplink_monitor_urls = "";
            // Joins the monitor URLs with ';' and no trailing separator, e.g. [a, b, c] gives
            // "a;b;c"; an empty list gives "".
            for (int i = 0; i < att_advRes.ad_data[0].native_material.deep_link_monitor_url.Count; ++i)
            {
                if (i < att_advRes.ad_data[0].native_material.deep_link_monitor_url.Count - 1)
                {
                    deeplink_monitor_urls += att_advRes.ad_data[0].native_material.deep_link_monitor_url[i] + ";";
                }
                else
                    deeplink_monitor_urls += att_advRes.ad_data[0].native_material.deep_link_monitor_url[i];
            }
            FenroVioAdvSystem.Instance.deeplinkAndroid(att_advRes.ad_data[0].native_material.deep_link,
                deeplink_monitor_urls, "", att_advRes);
        }
        else
        {
            AdvDebug.Log("target_url : " + att_advRes.ad_data[0].native_material.target_url);
            //no deep_link，只执行第三步，打开浏览器
            FenroVioAdvSystem.Instance.openAndroidBrowser(att_advRes.ad_data[0].native_material.target_url, "", "");
        }

        // Raised after either branch; only the early return above skips it.
        FenroVioAdvSystem.Instance.att_isJustCloseOpenAdvTargetBrowser = true;
    }

    /// <summary>
    /// Posts postContent as a JSON body; on error the response code and body are still logged
    /// afterwards.
    /// </summary>
    private IEnumerator coroClickImg(string url, string postContent)
    {
        UnityWebRequest req = UnityWebRequest.Post(url, postContent);
        req.SetRequestHeader("Content-type", "application/json");
        yield return req.SendWebRequest();
        if (req.error != null)
        {
            AdvDebug.Log("error : " + req.error);
        }
        AdvDebug.Log("banner target responseCode : " + req.responseCode);
        AdvDebug.Log("banner target recv content : " + req.downloadHandler.text);
    }

    private void onBrowserClose_target()
    {
        m_browserBackImage.gameObject.SetActive(false);
        FenroVioAdvSystem.Instance.att_isJustCloseOpenAdvTargetBrowser = true;
    }

    private void onClosePanelBtn()
    {
        close();
    }

    private void onCloseBrowserBtn()
    {
        FenroVioAdvSystem.Instance.destroyBrowser();
        // Unlike onBrowserClose_target, this also tears down the browser through the shared system
        // before hiding the backdrop.
        m_browserBackImage.gameObject.SetActive(false);
        FenroVioAdvSystem.Instance.att_isJustCloseOpenAdvTargetBrowser = true;
    }

    private void updateRoll()
    {
        if (!isOpen())
            return;

        // Unscaled time keeps counting while Time.timeScale is 0.
        m_accumTimeForRoll += Time.unscaledDeltaTime;
        // The counter returns to 0 once it reaches m_rollTime; with 5 s that happens roughly every
        // 5 s while the panel is open, and a closed panel freezes the count.
        if (m_accumTimeForRoll >= FenroVioAdvSystem.Instance.getAdgCfg().m_cfg_banner.m_rollTime)
        {
            m_accumTimeForRoll = 0.0f;
        }
    }

    public bool isOpen()
    {
        // activeSelf checks only the root's own flag, so a root under an inactive parent still
        // counts as open.
        return m_uiroot.gameObject.activeSelf;
    }

    public override void open(object param)
    {
        base.open(param);
        m_accumTimeForRoll = 0.0f;

        // 设置位置
        Rect rcPanenl = m_panelImg.transform.parent.gameObject.GetComponent<RectTransform>().rect;
        // banner_height / 2 is integer division, giving 100 below.
        int banner_height = 200;

        m_panelImg.rectTransform.sizeDelta = new Vector2(rcPanenl.width, banner_height);

        switch ((AdvDef.BannerShowPosType)FenroVioAdvSystem.Instance.getAdgCfg().m_cfg_banner.m_showPosType)
        {
            case AdvDef.BannerShowPosType.e_top:
                {
                    // Offsets from the parent centre: for a 1920-high parent, top gives y = 960 -
                    // 100 = 860, and bottom gives -860.
                    m_panelImg.transform.localPosition = new Vector3(0.0f, rcPanenl.height / 2 - banner_height / 2, 0.0f);
                    break;
                }
            case AdvDef.BannerShowPosType.e_bottom:
                {
                    m_panelImg.transform.localPosition = new Vector3(0.0f, -rcPanenl.height / 2 + banner_height / 2, 0.0f);
                    break;
                }
            default:
                {
                    // An unknown position type leaves the image where it was, though already
                    // resized.
                    AdvDebug.LogWarning("please set adv cfg file at bannel show pos");
                    break;
                }
        }
    }

    public override void close()
    {
        base.close();
    }

    // Use this for initialization
    void Start()
    {
        // ClickImg is added in code, and its att_onClickDown routes presses into onOpenTargetUrl.
        m_clickImage = m_panelImg.gameObject.AddComponent<ClickImg>();
        m_clickImage.att_onClickDown = onOpenTargetUrl;

        m_closePanelBtn.onClick.AddListener(onClosePanelBtn);
        m_closeBrowerBtn.onClick.AddListener(onCloseBrowserBtn);

        // The backdrop starts hidden.
        m_browserBackImage.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        updateRoll();
    }
}
