/*
 * Runs an ad popup that counts down a close timer once per second and closes itself when it runs
 * out. On an image click, it sends GET requests to the ad's click-monitor URLs and then opens
 * either its deep link or its target URL in a browser. setCdTime starts the countdown, Update
 * decrements it using unscaled time, and Start wires the image click and both buttons. The click
 * handler and the browser-close handlers set the system's att_isJustCloseOpenAdvTargetBrowser
 * flag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
public class OpenPanel : AdvPanelBase {
   
   // btn
   public Button m_waitAndCloseBtn;
   public Button m_closeBrowerBtn;
   
   // back browser
   public Image m_browserBackImage;
 
   #region private
    
   // ---- fields ----
   private ClickImg m_clickImage;
   // cd time
   private int m_cdTime_show = 0;
   /// <summary>
   /// Collects unscaled frame time; once it reaches one second it is reset to zero and the
   /// countdown drops by one, so any fraction past one second is discarded.
   /// </summary>
   private float m_accumSecForOneSec = 0f;

   #endregion
   
   // ------ api ------
   /**
    * 设置cd时间
    */
   public void setCdTime(int sec)
   {
      // check param
      if (sec <= 0) {
         // Zero or negative values are rejected and leave the countdown unchanged, so this call
         // cannot stop a running countdown.
         AdvDebug.LogWarning("sec <= 0", null);
         return;
      }
      
      // set
      m_cdTime_show = sec;
      // Resetting the accumulator makes the first tick come a full second after this call, e.g.
      // setCdTime(5) shows "5s 点击关闭", then 4s after about one second, and the panel closes after
      // about five.
      m_accumSecForOneSec = 0f;
      
      setBtnText(this.m_cdTime_show + "s 点击关闭");
   }
   
    /** 获取cd时间，秒 */
   public int getCdTime()
   {
      return m_cdTime_show;
   }
   
   public override void open(object param)
   {
      base.open(param);
      
      m_panelImg.gameObject.SetActive(true);
   }
   
   #region private
 
   private void setBtnText(string textContent) {     
      // Expects a child named "Text" carrying a Text component under the button.
      m_waitAndCloseBtn.transform.Find("Text").gameObject.GetComponent<Text>().text = textContent;
   }
   
   // ---- click ----
   /**
    * 关闭广告弹窗
    */
   private void onClosePanelBtn()
   {
      this.close();
      // Zeroing the countdown stops Update from ticking or closing again after a manual close.
      m_cdTime_show = 0;
   }
   
   /**
    * 点击图片
    *   1. 点击openPanelImg -->点击图片 / btn
    */
   private void onOpenTargetUrl()
   {
      // check
      AdvDebug.Log("click image ...", null);
     
      // Only the first ad entry is used from here on.
      if (att_advRes.ad_data.Count == 0)
      {
         AdvDebug.LogWarning("FenroVioAdvSystem.Instance.att_advRes.ad_data.Count == 0", null);
         return;
      }
      // Missing click monitors are only logged; the handler still goes on to open the link.
      if(att_advRes.ad_data[0].native_material.click_monitor_url.Count == 0)
      {
         AdvDebug.LogWarning("FenroVioAdvSystem.Instance.att_advRes.ad_data[0].native_material.click_monitor_url.Count == 0", null);
      }
      AdvDebug.Log("open target moniter count : " + att_advRes.ad_data[0].native_material.click_monitor_url.Count, null);
      // moniter
      for(int i = 0; i<att_advRes.ad_data[0].native_material.click_monitor_url.Count; i++)
      {
         // Each monitor URL gets a GET with an empty body and the system's user agent; nothing
         // here waits for the responses.
         FenroVioAdvSystem.Instance.httpReq(att_advRes.ad_data[0].native_material.click_monitor_url[i],
         "GET", "", // body params, json
         FenroVioAdvSystem.Instance.getUa());
      }

      // 追加处理deeplink
      if (att_advRes.ad_data[0].native_material.deep_link != "")
      {
         // Joins the deep-link monitor URLs with ";" between them and none at the end, e.g. a, b,
         // c gives "a;b;c".
         string deepLinkMoniterArr = "";
         for (int i = 0; i < att_advRes.ad_data[0].native_material.deep_link_monitor_url.Count; i++)
         {
            if (i < att_advRes.ad_data[0].native_material.deep_link_monitor_url.Count -1)
            {
               deepLinkMoniterArr += att_advRes.ad_data[0].native_material.deep_link_monitor_url[i] + ";";
            }
            else
            {
               deepLinkMoniterArr += att_advRes.ad_data[0].native_material.deep_link_monitor_url[i];
            }
         }
           FenroVioAdvSystem.Instance.deeplinkAndroid(
               att_advRes.ad_data[0].native_material.deep_link, 
               deepLinkMoniterArr,
               "",
               att_advRes);
      }
      else
      {
         AdvDebug.Log("target_url : " + att_advRes.ad_data[0].native_material.target_url, null);
         // With no deep link, the target URL is opened in the browser instead.
         FenroVioAdvSystem.Instance.openAndroidBrowser(att_advRes.ad_data[0].native_material.target_url, "", "");
      }
      
      // Hides the ad image and stops the countdown but does not call close(), unlike the other
      // exit paths.
      this.m_panelImg.gameObject.SetActive(false);
      m_cdTime_show = 0;
      FenroVioAdvSystem.Instance.att_isJustCloseOpenAdvTargetBrowser = true;
   }

   /** 点击图片的协程 */
   private IEnumerator coroClickImg(string url, string postContent) {
      // Posts postContent as a JSON body, then logs any error, the status code and the response
      // text.
      UnityWebRequest req = UnityWebRequest.Post(url, postContent);
      req.SetRequestHeader("Content-type", "application/json");
      yield return req.SendWebRequest();

	   if (req.error != null){
		   AdvDebug.Log("error : " + req.error, null);
      }
      AdvDebug.Log("open target responseCode : " + req.responseCode, null);
      AdvDebug.Log("open target recv content : " + req.downloadHandler.text, null);
   }
   
   // ---- 打开网页关闭相关处理 ----
   private void onBrowserClose_target()
   {
      m_browserBackImage.gameObject.SetActive(false);
      FenroVioAdvSystem.Instance.att_isJustCloseOpenAdvTargetBrowser = true;
      this.close();
   }
    private void onCloseBrowserBtn()
    {
       // Unlike onBrowserClose_target, this also destroys the browser through the system before
       // hiding the backdrop.
       FenroVioAdvSystem.Instance.destroyBrowser();
       m_browserBackImage.gameObject.SetActive(false);
       FenroVioAdvSystem.Instance.att_isJustCloseOpenAdvTargetBrowser = true;
       this.close();
    }

    // mono
    private void Start() {
       // The ClickImg component is added at runtime, and its att_onClickDown becomes the entry
       // point for ad clicks.
       m_clickImage = this.m_panelImg.gameObject.AddComponent<ClickImg> ();
       m_clickImage.att_onClickDown = this.onOpenTargetUrl;
      
       m_waitAndCloseBtn.onClick.AddListener(this.onClosePanelBtn);
       m_closeBrowerBtn.onClick.AddListener(this.onCloseBrowserBtn);

       m_browserBackImage.gameObject.SetActive(false);
    }
   
   private void Update() 
   {
      // Ticks only while the countdown is positive.
      if (m_cdTime_show > 0)
      {
         m_accumSecForOneSec += Time.unscaledDeltaTime;
         if (m_accumSecForOneSec >= 1f) 
         {
            m_accumSecForOneSec = 0f;
            --m_cdTime_show;
            // check cd end
            if (m_cdTime_show == 0) {
               setBtnText("点击关闭");
               // When the countdown reaches zero, the seconds are dropped from the button text and
               // the panel closes itself.
               this.close();
            }
            else { // update ui
               setBtnText(this.m_cdTime_show + "s 点击关闭");
            }
         }
      }
   }
   #endregion
}
