/*
 * Receives Android ad callbacks through AndroidJavaProxy; the full-screen, banner and interstitial
 * handlers only log, and the full-screen one leaves out its success flag.
 */
using UnityEngine;

/// <summary>
/// 全屏 横幅  插屏广告回调
/// </summary>
public class ImgCallBack : AndroidJavaProxy
{
    /// <summary>
    /// Binds the proxy to the named Java interface, whose method calls land on these same-named
    /// handlers.
    /// </summary>
    public ImgCallBack() : base("com.u3d.slingskiing.unityAndroid.AdListener.ImgCallBack") { }

    //测试回调
    public void FullAdvEventIsSuccess(int type, bool isSuccess)
    {
        Debug.Log("全屏回调 callback onSuccess----------: " + type);       
    }


    //测试回调
    public void BannerAdvEventIsSuccess(int type, bool isSuccess)
    {
        Debug.Log("横幅回调 callback onSuccess---------: " + type + isSuccess.ToString());
    }


    //测试回调
    public void CpAdvEventIsSuccess(int type, bool isSuccess)
    {
        Debug.Log("插屏回调 callback onSuccess---------: " + type + isSuccess.ToString());
    }
    string banner_msg = "{\"AdId\":\"YOUR_AD_ID\", \"Ad_Type\":003, \"Ad_Location\":1}";
}
