/*
 * Plays a video ad for the first entry of the ad resource's ad_data in a Unity UI panel, fires the
 * tracking URLs attached to each stage, and after playback leads to a landing step.
 * getAndPlayVideo creates a VideoPlayer when needed and prepares the URL; the prepareCompleted
 * handler picks the vertical or horizontal RawImage, sends impression and play monitors, starts
 * playback, opens the panel and starts the timed tracer coroutine. m_playTimeCd is the shared
 * state: it is set to the clip length, counted down in Update in unscaled time, shown on both
 * close buttons, and read by delayTrace to stop early. When it reaches zero, onPlayEnd takes the
 * first available step among an HTML landing page, a landing image, an end HTML page and an end
 * page, or else closes. close zeroes the countdown, hides both video images, stops the player and
 * sends close monitors.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Net;

using UnityEngine.Video;

using AdvDef = AdvancePackage.AdvDef;

/// <summary>
/// Every stage after preparation reads att_advRes.ad_data[0] without checking that the list has an
/// entry; only close and onClickLpImg check the count.
/// </summary>
public class VideoPanel : AdvPanelBase {
    // video player
    private VideoPlayer                 m_vp;
    public AudioSource                  m_audioSource;
    
    /// <summary>
    /// Shown for clips whose declared width is at most their height.
    /// </summary>
    public RawImage                     m_vpImg_vertical;   
    /// <summary>
    /// Shown for clips whose declared width is greater than their height.
    /// </summary>
    public RawImage                     m_vpImg_horizontal;
    /// <summary>
    /// Points at whichever of the two images getVideoSuccess enabled; it stays null until then,
    /// which keeps Update from copying the video texture.
    /// </summary>
    private RawImage                    m_vpImg;
    
    /// <summary>
    /// Both close buttons show the remaining whole seconds in a child object named Text, which
    /// setBtnText requires.
    /// </summary>
    public Button                       m_closePanelBtn_ver;
    public Button                       m_closePanelBtn_hor;
    
    /// <summary>
    /// Wired in Start to onBrowserClose.
    /// </summary>
    public Button                       m_closeBrowserBtn;

    // link page
    public ClickImg                     m_lpClickImg;
    /// <summary>
    /// Wired in Start to onCloseLpImgBtn, which hides the landing image.
    /// </summary>
    public Button                       m_closeLpClickBtn;
    
    /// <summary>
    /// Hidden in Start and by the browser close handlers; nothing in this class shows it.
    /// </summary>
    public Image                        m_browserBackImage;
    
    // ads page
    public EndExtPage                   m_endExtPage;
    
    // 缓存数据
    private float                       m_playTimeCd;

    /// <summary>
    /// Clearing the countdown keeps Update from counting down or ending a previous clip before the
    /// next one is prepared.
    /// </summary>
    public override void                init( AdvDef.AdvRes res ) {
                                            base.init(res);

                                            m_playTimeCd = 0;
    }
    /// <summary>
    /// Order matters: zeroing m_playTimeCd first halts the Update countdown, so onPlayEnd cannot
    /// fire after closing, and makes delayTrace stop at its next check.
    /// </summary>
    public override void                close() {
                                            // 做视频关闭操作，重置视频面板数据状态
                                            base.close();

                                            m_playTimeCd = 0;
                                            
                                            // 再利用close关闭组件
                                            this.closeVideoPanel();

                                            // 停表state
                                            if (m_vp!=null) {
                                                // m_vp exists only after getAndPlayVideo has run
                                                // once, hence the null check.
                                                m_vp.Stop();
                                            }

                                            // 发送监测 不用保证成功
                                            if (this.att_advRes != null && this.att_advRes.ad_data.Count > 0 ) {

                                                // Close monitors are fired without waiting for or
                                                // checking results; an empty list only logs a
                                                // warning.
                                                if ( this.att_advRes.ad_data[0].video_material.video_close_monitors.Count == 0 ) {
                                                    AdvDebug.LogWarning("this.att_advRes.ad_data[0].video_material.video_close_monitors.cout == 0");
                                                }
                                                foreach ( string close_monitor in this.att_advRes.ad_data[0].video_material.video_close_monitors ) {
                                                    // Each URL gets a GET with an empty body and the ad
                                                    // system's user agent.
                                                    FenroVioAdvSystem.Instance.httpReq( close_monitor, "GET", "", FenroVioAdvSystem.Instance.getUa() );
                                                }
                                            }
    }

    /// <summary>
    /// Hides both video surfaces but leaves m_vpImg pointing at the last one, so Update keeps
    /// assigning its texture while it is hidden.
    /// </summary>
    void                                closeVideoPanel() {
                                            this.m_vpImg_vertical.gameObject.SetActive(false);
                                            this.m_vpImg_horizontal.gameObject.SetActive(false);
    }

    /// <summary>
    /// Remaining playback seconds; 0 when nothing is playing or the countdown has finished.
    /// </summary>
    public float                        getPlayTimeCd() {
                                            return m_playTimeCd;
    }


    /// <summary>
    /// Returns false only when assigning the URL throws; true means preparation has started, not
    /// that the video loaded, and the panel opens later in getVideoSuccess.
    /// </summary>
    public bool                         getAndPlayVideo(string url) {
                                            if (m_vp==null) {
                                                // The player is created once on this GameObject and
                                                // reused by later calls, so the prepareCompleted
                                                // handler is attached only once.
                                                m_vp = this.gameObject.AddComponent<VideoPlayer>();
                                                // Playback must wait for Prepare to finish, so the
                                                // panel can pick its orientation before the clip
                                                // starts.
                                                m_vp.playOnAwake = false;
                                                m_vp.prepareCompleted += getVideoSuccess;
                                            }

                                            try {
                                                m_vp.url = url;
                                            }catch {
                                                AdvDebug.Log("can not play video of address : " + url );
                                                return false;
                                            }
                                            // Prepare is asynchronous; when it completes,
                                            // prepareCompleted calls getVideoSuccess.
                                            m_vp.Prepare();
                                            return true;
    }
    void                        getVideoSuccess(VideoPlayer vp) {
                                    // Orientation comes from the size declared in the ad data, not
                                    // from the decoded clip: 720x1280 and 1000x1000 both use the
                                    // vertical image, 1280x720 the horizontal one.
                                    AdvDebug.Log( "getVideoSuccess ...");
                                    // 这边再打开视频面板
                                    if ( this.att_advRes.ad_data[0].video_material.video_width <= this.att_advRes.ad_data[0].video_material.video_height  ) {
                                        this.m_vpImg_vertical.gameObject.SetActive(true);
                                        m_vpImg = m_vpImg_vertical;
                                    }
                                    else {
                                        this.m_vpImg_horizontal.gameObject.SetActive(true);
                                        m_vpImg = m_vpImg_horizontal;
                                    }

        // 发送监测 不用保证成功
        if ( this.att_advRes.ad_data[0].video_material.video_imp_monitors.Count == 0 ) {
                                            AdvDebug.LogWarning("this.att_advRes.ad_data[0].video_material.video_imp_monitors.count == 0");
        }
        // Impression monitors go out before playback starts, one GET per URL.
        foreach ( string imp_monitor in this.att_advRes.ad_data[0].video_material.video_imp_monitors ) {
                                                AdvDebug.LogWarning("after video [video_imp_monitors] url : " + imp_monitor);
            FenroVioAdvSystem.Instance.httpReq( imp_monitor, "GET", "", FenroVioAdvSystem.Instance.getUa() );
        }


                                    // The countdown starts at the clip length in seconds, for
                                    // example 15.7, and the buttons show its truncated value, 15.
                                    m_vp.Play();
                                    m_playTimeCd = (float)m_vp.length;
                                                
                                    string closeBtnInitTextStr = ((int)m_playTimeCd).ToString();
                                    setBtnText(m_closePanelBtn_ver, closeBtnInitTextStr );
                                    setBtnText(m_closePanelBtn_hor, closeBtnInitTextStr );

        // Opening the panel also hides any landing image left from an earlier run; success is then
        // reported through the base class's delegate.
        this.open();
        // 到这一步认为，此视频播放开启成功
        this.executeDlg_isSuccess(true);
                                    
                                    
                                    

        // 授权完成后，自动发送ImgMonitors，不用检测是否成功
        // 发送监测 不用保证成功
        if (this.att_advRes.ad_data[0].video_material.video_play_monitors.Count == 0) {
            AdvDebug.LogWarning("this.att_advRes.ad_data[0].video_material.video_play_monitors.cout == 0");
        }
        // Play monitors follow, then the tracer coroutine starts and its handle is kept so
        // delayTrace can stop itself.
        foreach (string play_monitor in this.att_advRes.ad_data[0].video_material.video_play_monitors) {
            FenroVioAdvSystem.Instance.httpReq(play_monitor, "GET", "", FenroVioAdvSystem.Instance.getUa());
        }

        // 播放开始后启动跟踪服务
        this.m_coroTrace = StartCoroutine( this.delayTrace() );
    }

    /// <summary>
    /// Handle of the running delayTrace; cleared when the coroutine stops itself early.
    /// </summary>
    private Coroutine m_coroTrace;
    
    /// <summary>
    /// Sends each tracer's URLs after its delay, waiting on the tracers one after another, so the
    /// delays add up: sec values 3 and 5 fire at about 3 and 8 seconds after playback starts.
    /// WaitForSeconds uses scaled time, unlike the unscaled countdown in Update.
    /// </summary>
    System.Collections.IEnumerator delayTrace() {
        if (this.att_advRes.ad_data[0].video_material.video_tracer_monitors.Count == 0) {
            AdvDebug.LogWarning("this.att_advRes.ad_data[0].video_material.video_play_monitors.cout == 0");
            // With no tracers, this single frame wait is followed by an empty loop, which ends the
            // coroutine.
            yield return null;
        }

        foreach ( AdvDef.video_tracer_monitors trace_monitor in this.att_advRes.ad_data[0].video_material.video_tracer_monitors ) {
            // Checked before each wait, so closing during a wait still sends that tracer's URLs
            // once the wait ends, then stops before the next one.
            if ( m_playTimeCd == 0 ) {
                // 早期规避资源
                AdvDebug.LogWarning("early termination monitors");
                if (m_coroTrace != null) {
                    // The stored handle is cleared along with the stop; the break then leaves the
                    // loop.
                    StopCoroutine(this.m_coroTrace);
                    m_coroTrace = null;
                }
                break;
            }
            
            yield return new WaitForSeconds( trace_monitor.sec );
            
            foreach ( string monitor_url in trace_monitor.urls ) {
                FenroVioAdvSystem.Instance.httpReq( monitor_url, "GET", "", FenroVioAdvSystem.Instance.getUa() );
            }
        }
    }
    
    /// <summary>
    /// Shared pattern of the callbacks below: any error text or a status other than 200 is logged
    /// as a failure, and nothing is retried.
    /// </summary>
    void trace_callback( long resCode, string error, string content ) {
        AdvDebug.Log("trace_callback() ...");
        if ( error != null || resCode != 200 ) {
            AdvDebug.LogWarning( "trace_callback() : fail" + (error!=null?(" error : " + error):"") );
        }
    }
    void impMonitor_callback( long resCode, string error, string content ) {
        AdvDebug.Log("impMonitor_callback() ...");
        if ( error!=null || resCode!=200 ) {
            AdvDebug.LogWarning( "impMonitor_callback() : fail" );
        }
    }
    
    void play_callback( long resCode, string error, string content ) {
        AdvDebug.Log("play_callback() ...");
        if ( error!=null || resCode!=200 ) {
            AdvDebug.LogWarning( "play_callback() : fail" );
        }
    }
    void close_callback( long resCode, string error, string content ) {
        AdvDebug.Log("close_callback() ...");
        if ( error!=null || resCode!=200 ) {
            AdvDebug.LogWarning( "close_callback() : fail" );
        }
    }
    void skip_callback( long resCode, string error, string content ) {
        AdvDebug.Log("skip_callback() ...");
        if ( error!=null || resCode!=200 ) {
            AdvDebug.LogWarning( "skip_callback() : fail" );
        }
    }
    void end_callback( long resCode, string error, string content ) {
        AdvDebug.Log("end_callback() ...");
        if ( error!=null || resCode!=200 ) {
            AdvDebug.LogWarning( "end_callback() : fail" );
        }
    }

    void html_open_callback( long resCode, string error, string content ) {
        AdvDebug.Log("html_open_callback() ...");
        if ( error!=null || resCode!=200 ) {
            AdvDebug.LogWarning( "html_open_callback() : fail" );
        }
    }
    void html_close_callback( long resCode, string error, string content ) {
        AdvDebug.Log("html_close_callback() ...");
        if ( error!=null || resCode!=200 ) {
            AdvDebug.LogWarning( "html_close_callback() : fail" );
        }
    }
    


    /// <summary>
    /// Hides the landing image each time the panel opens, so a previous ad's landing image is not
    /// left visible.
    /// </summary>
    public override void                open(object param = null) {
                                            base.open(param);

                                            this.m_lpClickImg.gameObject.SetActive(false);
    } 

    /// <summary>
    /// Goes through the full close path, including the close monitors.
    /// </summary>
    private void                        onCloseVideoPanelBtn() {
                                            this.close();
    }

    void                         onClickTarget() {
                                    AdvDebug.Log("click video ...");
    }
    /// <summary>
    /// Ends an asynchronous HttpWebRequest that was passed as the async state and logs its status;
    /// EndGetResponse throws when the request failed.
    /// </summary>
    private void asyncHttpHelperRequestComplete(System.IAsyncResult asyncResult)
    {
        HttpWebResponse response = (asyncResult.AsyncState as HttpWebRequest).EndGetResponse(asyncResult) as HttpWebResponse; 
        AdvDebug.LogWarning("AsyncHttpHelper : res.StatusCode = " + response.StatusCode);
    }

    /// <summary>
    /// Coroutine that sends a GET to url with a JSON content-type header and logs the error, status
    /// code and response body.
    /// </summary>
    System.Collections.IEnumerator      coroClickVideo( string url, string postContent ) {
                                            AdvDebug.Log( "send click monitor, url : " + url );
                                            UnityWebRequest req = UnityWebRequest.Get(url);
                                            req.SetRequestHeader("Content-type", "application/json");

                                            yield return req.SendWebRequest();
                                            if (req.error!=null) {
                                                AdvDebug.Log(  "error : " + req.error );
                                            }
                                                // Response details are logged even after an error.
                                                AdvDebug.Log( "video click responseCode : " + req.responseCode );
                                                AdvDebug.Log( "video click recv content : " + req.downloadHandler.text );
    }

    /// <summary>
    /// Called from Update once the countdown reaches zero. Reports the end through executeDlg_end
    /// and sends play-end monitors, then takes the first landing step that applies: lp_html in the
    /// browser, the first non-empty imgs_list entry when video_target_url is set, end_ext.end_html
    /// in the browser, the end page when end_icon_url is set, or else close. Each branch taken
    /// returns, so only one runs.
    /// </summary>
    void                         onPlayEnd() {
        // 视频面板score判断逻辑
        this.executeDlg_end(true);
        // 埋点
        if ( this.att_advRes.ad_data[0].video_material.video_play_end_monitors.Count == 0 ) {
                                                AdvDebug.LogWarning("this.att_advRes.ad_data[0].video_material.video_play_end_monitors.cout == 0");
        }
        foreach ( string play_end_monitor in this.att_advRes.ad_data[0].video_material.video_play_end_monitors ) {
            FenroVioAdvSystem.Instance.httpReq( play_end_monitor, "GET", "", FenroVioAdvSystem.Instance.getUa() );
        }            

        // 优先展示HTML连接动态页面(由脚本输出而成)
        AdvDebug.LogWarning("[want to]lp_html : " + this.att_advRes.ad_data[0].video_material.lp_html  );
        // An empty string means there is no HTML landing page; any other value is passed to the
        // browser as is.
        if (this.att_advRes.ad_data[0].video_material.lp_html != "") {
            // 启动浏览器
            AdvDebug.Log("play video end with lp_html : \n" + this.att_advRes.ad_data[0].video_material.lp_html + "\n");
            // Joins the click monitors with semicolons, for example [a, b, c] gives "a;b;c", with
            // no separator after the last item.
            string postClickUrlString = "";
            for ( int post_i = 0; post_i < this.att_advRes.ad_data[0].video_material.video_click_monitors.Count; ++post_i ) {
                if ( post_i < this.att_advRes.ad_data[0].video_material.video_click_monitors.Count - 1 ) {
                    postClickUrlString += this.att_advRes.ad_data[0].video_material.video_click_monitors[post_i] + ";";
                }
                else {
                    postClickUrlString += this.att_advRes.ad_data[0].video_material.video_click_monitors[post_i];
                }
            }

            AdvDebug.Log("[lp]lp_html : " + this.att_advRes.ad_data[0].video_material.lp_html  );

            // After the browser opens, the video surfaces and landing image are hidden and the
            // system flag is set; the panel itself is not closed here.
            FenroVioAdvSystem.Instance.openAndroidHtmlInBrowserNew( this.att_advRes.ad_data[0].video_material.lp_html, FenroVioAdvSystem.Instance.getUa() , att_advRes );
            this.closeVideoPanel();

            // 再手动关闭lpimg
            onCloseLpImgBtn();

            FenroVioAdvSystem.Instance.att_isJustCloseOpenAdvTargetBrowser = true;
            return;
        }



        foreach ( string imgUrl in this.att_advRes.ad_data[0].video_material.imgs_list) {
            AdvDebug.LogWarning("[want to]img : " + imgUrl );
        }
        if ( this.att_advRes.ad_data[0].video_material.imgs_list.Count > 0 ) {
            // Takes the first non-empty image URL; a list of only empty strings falls through to
            // the end-page checks.
            string lpImgUrl = "";
            foreach ( string imgUrl in this.att_advRes.ad_data[0].video_material.imgs_list ) {
                if ( imgUrl != "" ) {
                    lpImgUrl = imgUrl;
                    break;
                }
            }
            if ( lpImgUrl != "" ) {
                // An image without a target URL is not shown; control falls through to the
                // end_html check.
                if (this.att_advRes.ad_data[0].video_material.video_target_url=="") {
                    AdvDebug.LogWarning("[lp]this.att_advRes.ad_data[0].video_material.video_target_url == empty");
                }
                else {
                    AdvDebug.Log("[lp]lpImgUrl : " + lpImgUrl );

                    // The image loads asynchronously; getUrlImageSuccessCallback_lpImg then shows
                    // it or closes the panel.
                    FenroVioAdvSystem.Instance.getUrlImage( lpImgUrl, this.att_advRes.ad_data[0].video_material.video_target_url, getUrlImageSuccessCallback_lpImg );
                    return;
                }
            }
        }


        // 再次优先EndExt.EndHtml因为可能EndExt同时存在，但是还是优先Html
        AdvDebug.LogWarning("[want to]end_html : " + this.att_advRes.ad_data[0].video_material.end_ext.end_html );
        // Checked after the landing image, so end_html applies only when neither lp_html nor an
        // image step was taken.
        if (this.att_advRes.ad_data[0].video_material.end_ext.end_html != "") {
            // 启动浏览器
            string postClickUrlString = "";
            for ( int post_i = 0; post_i < this.att_advRes.ad_data[0].video_material.video_click_monitors.Count; ++post_i ) {
                if ( post_i < this.att_advRes.ad_data[0].video_material.video_click_monitors.Count - 1 ) {
                    postClickUrlString += this.att_advRes.ad_data[0].video_material.video_click_monitors[post_i] + ";";
                }
                else {
                    postClickUrlString += this.att_advRes.ad_data[0].video_material.video_click_monitors[post_i];
                }
            }

            AdvDebug.Log("[end_ext]end_html : " + this.att_advRes.ad_data[0].video_material.end_ext.end_html );
            FenroVioAdvSystem.Instance.openAndroidHtmlInBrowserNew( this.att_advRes.ad_data[0].video_material.end_ext.end_html, FenroVioAdvSystem.Instance.getUa() , att_advRes );
            this.closeVideoPanel();

            // 再手动关闭lpimg
            onCloseLpImgBtn();

            FenroVioAdvSystem.Instance.att_isJustCloseOpenAdvTargetBrowser = true;
            return;
        }

        AdvDebug.LogWarning("[want to]end page end_icon_url: " +  this.att_advRes.ad_data[0].video_material.end_ext.end_icon_url );
        AdvDebug.LogWarning("[want to]end page end_title: " + this.att_advRes.ad_data[0].video_material.end_ext.end_title );
        AdvDebug.LogWarning("[want to]end page end_desc: " + this.att_advRes.ad_data[0].video_material.end_ext.end_desc );

        // An end page opens only when end_icon_url is set; a title or description alone does not
        // open it.
        if ( this.att_advRes.ad_data[0].video_material.end_ext.end_icon_url != "") {
            AdvDebug.Log("[end_ext] open end_ext page");
            m_endExtPage.openPage(this.att_advRes);
            return;
        }

        // With no landing step available, the panel closes, which also sends the close monitors.
        this.close();
    }

    /// <summary>
    /// Handles a landing image click: sends every click monitor, then tries the deeplink with its
    /// monitors joined by semicolons, and opens video_target_url in the browser when there is no
    /// deeplink or deeplinkAndroid returns false.
    /// </summary>
    void                         clickProcess() {
        // click monitor send                        
        AdvDebug.LogWarning("[lpimg] begin send hit monitor, but count : " + this.att_advRes.ad_data[0].video_material.video_click_monitors.Count);
        // 埋点
        for ( int monitor_i=0;monitor_i < this.att_advRes.ad_data[0].video_material.video_click_monitors.Count;++monitor_i ) {
            FenroVioAdvSystem.Instance.httpReq( this.att_advRes.ad_data[0].video_material.video_click_monitors[monitor_i], "GET", "", FenroVioAdvSystem.Instance.getUa() );
        }


        // 处理deeplink
        bool isDeeplink = false;
        if ( this.att_advRes.ad_data[0].video_material.video_deeplink != "" ) {
            string postString = "";
            for ( int monitor_cnt_i = 0; monitor_cnt_i < this.att_advRes.ad_data[0].video_material.video_deeplink_monitors.Count; ++monitor_cnt_i ) {
                if ( monitor_cnt_i < this.att_advRes.ad_data[0].video_material.video_deeplink_monitors.Count - 1 ) {
                    postString += this.att_advRes.ad_data[0].video_material.video_deeplink_monitors[monitor_cnt_i] + ";";
                }
                else {
                    postString += this.att_advRes.ad_data[0].video_material.video_deeplink_monitors[monitor_cnt_i];
                }
            }
            AdvDebug.Log("deep link : " + this.att_advRes.ad_data[0].video_material.video_deeplink );
            // The result decides whether the target URL is opened as a fallback.
            isDeeplink = FenroVioAdvSystem.Instance.deeplinkAndroid( this.att_advRes.ad_data[0].video_material.video_deeplink, postString , "", this.att_advRes );
        }

        // 处理target url
        if ( isDeeplink == false ) {
            AdvDebug.Log("target url : " + this.att_advRes.ad_data[0].video_material.video_target_url );
            FenroVioAdvSystem.Instance.openAndroidBrowserNew( this.att_advRes.ad_data[0].video_material.video_target_url, FenroVioAdvSystem.Instance.getUa(), att_advRes );
        }
    }
    // ------------------ 子界面资源回调 --------------------
    private void onCloseHtmlBrowserBtn() {
        // Sends the landing HTML close monitors, sets the system flag and hides the browser
        // backdrop.
        AdvDebug.Log("onCloseHtmlBrowserBtn() ...");
        // 发送监测 不用保证成功
        if (this.att_advRes.ad_data[0].video_material.lp_html_close_monitors.Count == 0) {
            AdvDebug.LogWarning("this.att_advRes.ad_data[0].video_material.lp_html_close_monitors.cout == 0");
        }
        foreach (string lp_html_close_monitors in this.att_advRes.ad_data[0].video_material.lp_html_close_monitors) {
            FenroVioAdvSystem.Instance.httpReq(lp_html_close_monitors, "GET", "", FenroVioAdvSystem.Instance.getUa());
        }

        FenroVioAdvSystem.Instance.att_isJustCloseOpenAdvTargetBrowser = true;
        this.m_browserBackImage.gameObject.SetActive(false);
    }

    // ------------------ 辅助 ---------------------
    // btn的子层text
    void        setBtnText( Button btn, string contentStr ) {
                                         // Looks up a child named Text; a button without one
                                         // throws here, which stops the calling Update or
                                         // callback.
                                         btn.transform
                                            .Find("Text")
                                            .gameObject.GetComponent<Text>().text
                                                = contentStr;
    }

    // ------- link page
    void getUrlImageSuccessCallback_lpImg( bool isSuccess, Sprite sp, string clickUrl ) {
        // The video surfaces are hidden before any check, so nothing is left showing when a failed
        // load closes the panel.
        this.m_vpImg_vertical.gameObject.SetActive(false);
        this.m_vpImg_horizontal.gameObject.SetActive(false);
        
        // A failed load, a missing landing image or a null sprite each close the panel.
        if ( isSuccess == false ) {
            AdvDebug.LogWarning( "getUrlImageSuccessCallback_lpImg() : isSuccess is false" );
            this.close();
            return;
        }

        if ( m_lpClickImg == null ) {
            AdvDebug.LogWarning( "m_closeLpClickImg == null");
            this.close();
            return;
        }
        
        if ( sp == null ) {
            AdvDebug.LogWarning( "sp == null" );
            this.close();
            return;
        }
        // 再尝试打开
        m_lpClickImg.gameObject.SetActive(true);
        Image img_ui = m_lpClickImg.gameObject.GetComponent<Image>();
        // A landing image without an Image component stays active but empty, and the panel is not
        // closed.
        if ( img_ui == null ) {
            AdvDebug.LogWarning( "img_ui == null" );
            return;
        }
        img_ui.sprite = sp;
        // The click handler is assigned, not added, so repeated loads leave a single handler.
        this.m_lpClickImg.att_onClickDown = onClickLpImg;
    }
    void onClickLpImg() {
        AdvDebug.LogWarning("lp imag click ...");
        // The count check protects clickProcess, which indexes ad_data[0].
        if ( this.att_advRes.ad_data.Count==0) {
            AdvDebug.LogWarning( "FenroVioAdvSystem.Instance.att_advRes.ad_data.Count == 0" );
            return;
        }

        this.clickProcess();

        // 执行自动关闭功能，不占用dlgClose方法
        closeVideoPanel();

        FenroVioAdvSystem.Instance.att_isJustCloseOpenAdvTargetBrowser = true;
    }

    void onCloseLpImgBtn() {
        m_lpClickImg.gameObject.SetActive(false);
    }

    /// <summary>
    /// Browser close handler that leaves the browser object in place; onBrowserClose also destroys
    /// it.
    /// </summary>
    void onBrowserClose_target() {
        // 都是单次用
        this.m_browserBackImage.gameObject.SetActive(false);
        onCloseLpImgBtn();
        FenroVioAdvSystem.Instance.att_isJustCloseOpenAdvTargetBrowser = true;
    }

    void onBrowserClose() {
        FenroVioAdvSystem.Instance.destroyBrowser();
        this.m_browserBackImage.gameObject.SetActive(false);
        onCloseLpImgBtn();
        FenroVioAdvSystem.Instance.att_isJustCloseOpenAdvTargetBrowser = true;
    }

    /// <summary>
    /// Sets the initial hidden state and wires clicks: each video image gets a ClickImg whose
    /// handler only logs, and the close buttons for the landing image and the browser are hooked
    /// up. The end page is closed so it starts hidden.
    /// </summary>
    private void Start() {
        this.m_vpImg_vertical.gameObject.SetActive(false);
        this.m_vpImg_horizontal.gameObject.SetActive(false);

        this.m_vpImg_vertical.gameObject.AddComponent<ClickImg>().att_onClickDown = this.onClickTarget;
        this.m_vpImg_horizontal.gameObject.AddComponent<ClickImg>().att_onClickDown = this.onClickTarget;
        
        m_lpClickImg.gameObject.SetActive(false);
        m_closeLpClickBtn.onClick.AddListener(onCloseLpImgBtn);

        m_closeBrowserBtn.onClick.AddListener(this.onBrowserClose);

        this.m_browserBackImage.gameObject.SetActive(false);

        this.m_endExtPage.closePage();
    }

    /// <summary>
    /// Copies the video frame into the active image every frame, counts down in unscaled time so a
    /// time scale of 0 does not stall it, and calls onPlayEnd once when the countdown crosses zero.
    /// </summary>
    private void Update() {
        if ( m_vp!=null && m_vpImg!=null) {
            m_vpImg.texture = m_vp.texture;
        }
        
        if ( m_playTimeCd > 0.0f ) {
            // scaledTime TimeScale影响，这个测试板里设置timeScale为0，则不会执行
            // unscaledTime TimeScale不影响，不管设置多少，都会执行
            m_playTimeCd -= Time.unscaledDeltaTime;
            // Clamped to exactly 0 so the countdown stops and onPlayEnd runs only once; 0 also
            // tells delayTrace to stop.
            if ( m_playTimeCd <= 0.0f ) {
                m_playTimeCd = 0.0f;

                onPlayEnd();
            }
        }
        

        // The button label refreshes about once per second of real time; the accumulator resets to
        // 0 rather than subtracting 1, and it keeps running when no video plays, then showing 0.
        m_accumOneSec += Time.unscaledDeltaTime;
        if ( m_accumOneSec >= 1.0f ) {
            m_accumOneSec = 0.0f;
            // btn中显示视频时间
            string strVideoPlayCD = ((int)m_playTimeCd).ToString();
            setBtnText(m_closePanelBtn_ver, strVideoPlayCD);
            setBtnText(m_closePanelBtn_hor, strVideoPlayCD);
        }
    }

    /// <summary>
    /// Seconds of unscaled time since the last label refresh.
    /// </summary>
    private float m_accumOneSec;
}
