/*
 * Handles presses on an information-stream ad image. It reports the click to each monitor URL of
 * the first ad entry, then either launches the deep link with its monitor list or opens target_url
 * in the Android browser with the system user agent. Start attaches ClickImg to the panel image
 * and wires the close-panel and close-browser buttons, while open and close come unchanged from
 * AdvPanelBase. Handlers share att_advRes from the base class and the
 * att_isJustCloseOpenAdvTargetBrowser flag on FenroVioAdvSystem.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class InfostreamPanel : AdvPanelBase
{
    public Button m_closePanelBtn;
    public Button m_closeBrowerBtn;
    public Image m_browserBackImage;

    private ClickImg m_clickImage;

    private void onOpenTargetUrl()
    {
        AdvDebug.Log("click image ...");

        // Empty ad_data drops the click and leaves the browser flag untouched.
        if (att_advRes.ad_data.Count == 0)
        {
            AdvDebug.LogWarning("FenroVioAdvSystem.Instance.att_advRes.ad_data.Count == 0");
            return;
        }
        // Only a warning; the link or browser step below still runs.
        if (att_advRes.ad_data[0].native_material.click_monitor_url.Count == 0)
        {
            AdvDebug.LogWarning("FenroVioAdvSystem.Instance.att_advRes.ad_data[0].native_material.click_monitor_url.Count == 0");
        }

        // click monitor 
        AdvDebug.Log("insert target moniter count : " + att_advRes.ad_data[0].native_material.click_monitor_url.Count);
        for (int i = 0; i < att_advRes.ad_data[0].native_material.click_monitor_url.Count; ++i)
        {
            FenroVioAdvSystem.Instance.httpReq(att_advRes.ad_data[0].native_material.click_monitor_url[i], "GET", "", FenroVioAdvSystem.Instance.getUa());
        }
        // The deep link wins whenever deep_link is anything but the empty string.
        if (att_advRes.ad_data[0].native_material.deep_link != "")
        {
            //deep_link && deeplink monitor有值 执行 deeplink操作，
            string deeplink_monitor_urls = "";
            // Builds a ';'-separated list with no trailing separator, e.g. URLs x and y give "x;y"
            // and none gives "".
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
            FenroVioAdvSystem.Instance.openAndroidBrowser(att_advRes.ad_data[0].native_material.target_url, FenroVioAdvSystem.Instance.getUa(), "");
        }
        // Raised after either branch; only the early return skips it.
        FenroVioAdvSystem.Instance.att_isJustCloseOpenAdvTargetBrowser = true;
    }

    private void onBrowserClose_target()
    {
        m_browserBackImage.gameObject.SetActive(false);
        FenroVioAdvSystem.Instance.att_isJustCloseOpenAdvTargetBrowser = true;
    }

    private IEnumerator coroClickImg(string url, string postContent)
    {
        // Sends postContent as a JSON POST; on error the code and body are still logged
        // afterwards.
        UnityWebRequest req = UnityWebRequest.Post(url, postContent);
        req.SetRequestHeader("Content-type", "application/json");
        yield return req.SendWebRequest();
        if (req.error != null)
        {
            AdvDebug.Log("error : " + req.error);
        }
        AdvDebug.Log("insert target responseCode : " + req.responseCode);
        AdvDebug.Log("insert target recv content : " + req.downloadHandler.text);
    }




    private void onClosePanelBtn()
    {
        close();
    }

    private void onCloseBrowserBtn()
    {
        // Browser teardown goes through the shared system before the backdrop is hidden.
        FenroVioAdvSystem.Instance.destroyBrowser();
        m_browserBackImage.gameObject.SetActive(false);
        FenroVioAdvSystem.Instance.att_isJustCloseOpenAdvTargetBrowser = true;
    }

    // Use this for initialization
    void Start()
    {
        // ClickImg is added in code, and its down event routes presses into onOpenTargetUrl.
        m_clickImage = m_panelImg.gameObject.AddComponent<ClickImg>();
        m_clickImage.att_onClickDown = onOpenTargetUrl;

        m_closePanelBtn.onClick.AddListener(onClosePanelBtn);
        m_closeBrowerBtn.onClick.AddListener(onCloseBrowserBtn);

        m_browserBackImage.gameObject.SetActive(false);
    }
}
