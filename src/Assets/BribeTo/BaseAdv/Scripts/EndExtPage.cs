/*
 * Fills and drives the end-of-video card for one ad result. openPage shows the root, clears the
 * cover and icon, requests both images by URL, and sets the title, description and action text
 * from the first ad entry. The image callbacks install the fetched sprites, and the cover callback
 * also wires the cover click, so the cover does nothing until its request returns. A cover click
 * fires every click monitor and tries a deeplink with its monitors joined by semicolons. It opens
 * the target URL in a browser when no deeplink ran. Closing hides the root and also closes the
 * owning video panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Net;

using UnityEngine.Video;

using AdvDef = AdvancePackage.AdvDef;

public class EndExtPage : MonoBehaviour
{
    // 实际UI使用的位置
    public RectTransform                m_root;

    public EndCoverImg                  m_endCoverImg;
    public Image                        m_endIconImg;
    public Text                         m_endTitleText;
    public Text                         m_endDescText;
    public Button                       m_closeBtn;
    public Button                       m_clickBtn;
    public Text                         m_endActionText;

    public VideoPanel                   m_parentVideoPanel;

    /// <summary>
    /// Set by openPage, and every later handler reads ad_data[0] from it, so openPage must run
    /// first and ad_data must be non-empty.
    /// </summary>
    public AdvDef.AdvRes                att_advRes { get; private set; }
    
    // 外部控制open or close
    public void                         openPage(AdvDef.AdvRes advRes) {
                                            this.att_advRes = advRes;

                                            m_root.gameObject.SetActive(true);

                                            // 这边设置cover图片
                                            this.m_endCoverImg.setSprite(null);
                                            FenroVioAdvSystem.Instance.getUrlImage( this.att_advRes.ad_data[0].video_material.end_ext.end_cover_url, "", getUrlImageSuccessCallback_coverImg );
                                            
                                            // 这边设置icon图标
                                            m_endIconImg.sprite = null;
                                            FenroVioAdvSystem.Instance.getUrlImage( this.att_advRes.ad_data[0].video_material.end_ext.end_icon_url, "", getUrlImageSuccessCallback_IconImg );
                                            
                                            m_endTitleText.text = att_advRes.ad_data[0].video_material.end_ext.end_title;
                                            m_endDescText.text = att_advRes.ad_data[0].video_material.end_ext.end_desc;

                                            // An empty action text falls back to a fixed default
                                            // label; only an exact empty string triggers this.
                                            if (att_advRes.ad_data[0].video_material.end_ext.end_action_text!="") {
                                                m_endActionText.text = att_advRes.ad_data[0].video_material.end_ext.end_action_text;
                                            }
                                            else {
                                                m_endActionText.text = "点击下载";
                                            }
                                        }

    void getUrlImageSuccessCallback_coverImg( bool isSuccess, Sprite sp, string clickUrl ) {
        if ( isSuccess == false || sp==null ) {
            AdvDebug.LogWarning("[cover img]!isSuccess || sp == null");
        }
        else {
            this.m_endCoverImg.setSprite( sp );
        }
        // close video panel  放到点击的时候
        this.m_endCoverImg.att_clickEndCoverImgDlg = this.onClickCoverImg;
    }

    void                         onClickCoverImg() {
        FenroVioAdvSystem.Instance.att_isJustCloseOpenAdvTargetBrowser = true;
        AdvDebug.LogWarning("[cover img] begin send hit monitor, but count : " + this.att_advRes.ad_data[0].video_material.video_click_monitors.Count);
        
        // 埋点
        for ( int monitor_i=0;monitor_i < this.att_advRes.ad_data[0].video_material.video_click_monitors.Count;++monitor_i ) {
            FenroVioAdvSystem.Instance.httpReq( this.att_advRes.ad_data[0].video_material.video_click_monitors[monitor_i], "GET", "", FenroVioAdvSystem.Instance.getUa() );
        }

        // 处理deeplink
        bool isDeeplink = false;
        if ( this.att_advRes.ad_data[0].video_material.video_deeplink != "" ) {
            string postString = "";
            // Joins the deeplink monitors with semicolons and no trailing separator, e.g. [a, b,
            // c] gives "a;b;c" and an empty list gives an empty string.
            for ( int monitor_cnt_i = 0; monitor_cnt_i < this.att_advRes.ad_data[0].video_material.video_deeplink_monitors.Count; ++monitor_cnt_i ) {
                if ( monitor_cnt_i < this.att_advRes.ad_data[0].video_material.video_deeplink_monitors.Count - 1 ) {
                    postString += this.att_advRes.ad_data[0].video_material.video_deeplink_monitors[monitor_cnt_i] + ";";
                }
                else {
                    postString += this.att_advRes.ad_data[0].video_material.video_deeplink_monitors[monitor_cnt_i];
                }
            }

            // The return value decides the fallback: false means the browser path below runs.
            isDeeplink = FenroVioAdvSystem.Instance.deeplinkAndroid( this.att_advRes.ad_data[0].video_material.video_deeplink, postString , "", this.att_advRes );
        }

        // 处理target url
        if ( isDeeplink == false ) {
            string postClickUrlString = "";
            for ( int post_i = 0; post_i < this.att_advRes.ad_data[0].video_material.video_click_monitors.Count; ++post_i ) {
                if ( post_i < this.att_advRes.ad_data[0].video_material.video_click_monitors.Count - 1 ) {
                    postClickUrlString += this.att_advRes.ad_data[0].video_material.video_click_monitors[post_i] + ";";
                }
                else {
                    postClickUrlString += this.att_advRes.ad_data[0].video_material.video_click_monitors[post_i];
                }
            }
            
            FenroVioAdvSystem.Instance.openAndroidBrowserNew(this.att_advRes.ad_data[0].video_material.video_target_url, FenroVioAdvSystem.Instance.getUa(), att_advRes);
        }
    }
    
        
    void asyncHttpHelperRequestComplete(System.IAsyncResult asyncResult)
    {
        // The request is taken back from AsyncState, so the call must have been started with the
        // HttpWebRequest as its state object.
        HttpWebResponse response = (asyncResult.AsyncState as HttpWebRequest).EndGetResponse(asyncResult) as HttpWebResponse;
        AdvDebug.LogWarning("AsyncHttpHelper : res.StatusCode = " + response.StatusCode);
    }
    

    void getUrlImageSuccessCallback_IconImg( bool isSuccess, Sprite sp, string clickUrl ) {
        if ( isSuccess == false || sp==null ) {
            AdvDebug.LogWarning("[icon img]!isSuccess || sp == null");
            // On failure the icon stays cleared, as openPage left it.
            return;
        }

        m_endIconImg.sprite = sp;
    }

    public void closePage() {
        m_root.gameObject.SetActive(false);
        // 联动关闭所属videPanel
        m_parentVideoPanel.close();

        FenroVioAdvSystem.Instance.att_isJustCloseOpenAdvTargetBrowser = true;
    }
    
    private void onCloseBtn() {
        this.closePage();
    }

    private void Start() {
        // Only the close button is wired here; the cover click comes from the image callback.
        m_closeBtn.onClick.AddListener(onCloseBtn);
    }


}
