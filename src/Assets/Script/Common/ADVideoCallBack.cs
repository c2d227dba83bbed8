/*
 * Receives video-ad events from the Android side through a Java interface proxy, and updates the
 * HUD and player data in response. When the start callback reports 0, it creates a Java view
 * object and passes it the insert message along with a new ImgCallBack. It then hides the HUD's
 * ads button and closes any open mask window. When the end callback reports a completed view, it
 * counts the ad and pays 100 diamonds if Global.OpenVideoAds is 3. It then shows the ads button
 * again and closes the mask.
 */
using UnityEngine;

namespace JALMEDEX
{
    /// <summary>
    /// 视频广告回调持久
    /// </summary>
    public class VideoCallBack : AndroidJavaProxy
    {
        string insert_msg = "{\"AdId\":\"YOUR_AD_ID\", \"Ad_Type\":001, \"Ad_Location\":1}";
       
        /// <summary>
        /// The base constructor binds this proxy to the named Java interface. Java calls on that
        /// interface arrive at the public methods below whose names match, so renaming those
        /// methods or changing their parameters breaks the link.
        /// </summary>
        public VideoCallBack() : base("com.u3d.slingskiing.unityAndroid.AdListener.VideoCallBack")
        {
          
        }

        /// <summary>
        /// 开始视频回调
        /// </summary>
        /// <param name="type"></param>
        /// <param name="isSuccess"></param>
        public void DlgAdvEventIsSuccess(int type, int isSuccess)
        {
            Debug.Log("Dev: 视频回调" + isSuccess);
            Debug.Log("ENTER callback onSuccess----------: " + type + isSuccess);

            //视频开始失败，判断获取视频成功
            if (isSuccess == 0)
            {
                Debug.Log("Dev--视频数据获取回调 callback ----------: " + type + isSuccess);
                AndroidJavaObject activity = new AndroidJavaObject("com.u3d.slingskiing.unityAndroid.Views.Unity1Android");
                //native插屏
                ImgCallBack imgCallBack = new ImgCallBack();
                activity.Call("init", insert_msg, imgCallBack);

                if (Window<WndHud>.Instance.att_button_JsAds.gameObject.activeSelf)
                {
                    Window<WndHud>.Instance.att_button_JsAds.gameObject.SetActive(false);
                }
                if (Window<WndMask>.Exist)
                {
                    Window<WndMask>.Instance.Close();
                }
            }
        }

        /// <summary>
        /// 视频观看完成监听回调
        /// </summary>
        /// <param name="type"></param>
        /// <param name="isSuccess"></param>
        public void DlgAdvEventEnd(int type, bool isSuccess)
        {
            if (isSuccess)
            { 
                Debug.Log("ENTER callback onSuccess---------: " + type + isSuccess.ToString());
                Singleton<PlayerDataManager>.Instance.addAdsNum();
                if (Global.OpenVideoAds == 3)//碎片领取钻石
                {
                    // The flag is cleared before paying, so a later completed ad does not grant
                    // the diamond reward again unless the flag is set back to 3.
                    Global.OpenVideoAds = 0;
                    Singleton<PlayerDataManager>.Instance.changeCurDiamond(100);
                }
                if (!Window<WndHud>.Instance.att_button_JsAds.gameObject.activeSelf)
                {
                    Window<WndHud>.Instance.att_button_JsAds.gameObject.SetActive(true);
                }
                if (Window<WndMask>.Exist)
                {
                    Window<WndMask>.Instance.Close();
                }
            }
        }
    }
}
