using LitJson;
using MiscAndTools;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Text;
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

///////////////////////////////////////////////////////////////////////////////
/// <summary>
/// 
/// 
/// 获取设备信息：
///     流程：先用java vm自带api操作，如果API，再使用msa方式。
///     使用java vm自带api操作方式得到的设备信息字段说明：
///         IMEI : 注意，这个安卓6开始，就不能获取到了
///         获取IMSI : 注意，这个安卓6开始，就不能获取到了
///         mac 地址 : 注意，这个安卓6开始，就不能获取到了
///         osv : 操作系统版本
///         ios : 操作系统版本
///         model : 手机型号
///         brand : 手机厂商
///         androidId : android id
///     使用功能：getDeviceInfo() 的返回json字符串
///     注意：只要其中有1个字段是空字符串或者long值为0，则认为api操作方式失败。
/// 
/// 
/// 代码组成
///     java(C#调用java函数的部分)
///          Unity2Android.java : 与UI相关代码部分
///          UnityClickListener.java : 与UI相关代码部分
///          Unity2MsaOaid.java : 使用msa接口获取设备信息的代码
///          NetMeter.java : 省流量模式
///          NetUtil.java : 获取网络类型、ssid
/// 
///     C#
///         FenroVioAdvSystem.cs : 核心逻辑
///         
/// 
/// 存储路径
///     安卓：com.fenrovio.ad.unitysdk
///     IOS：.../Library/Caches/fenrovio-ad-sdk
/// </summary>
///////////////////////////////////////////////////////////////////////////////

public class FenroVioAdvSystem : MonoBehaviour
{
    /// <summary>
    /// Set once in Awake; a second component logs an error and leaves this pointing at the first
    /// one. The impression callbacks reach httpReq and getUa through it rather than through this.
    /// </summary>
    public static FenroVioAdvSystem Instance { get; private set; }
    /// <summary>
    /// The five panel references are not assigned anywhere in this class, yet the request
    /// coroutines and image callbacks dereference them. Each panel receives the caller's callbacks
    /// and the parsed response for its own ad type.
    /// </summary>
    public OpenPanel m_openPanel;
    public BannerPanel m_bannerPanel;
    public InsertPanel m_insertPanel;
    public InfostreamPanel m_infostreamPanel;
    public VideoPanel m_videoPanel;
    /// <summary>
    /// Only OnApplicationFocus reads this here. It suppresses the open-ad branch for one return to
    /// the foreground and is then reset to false.
    /// </summary>
    public bool att_isJustCloseOpenAdvTargetBrowser { get; set; }

    // 给第三方使用
    public string getUa()
    {
        // Empty until Start has read the user agent from the temporary web view; after that it is
        // the same string sent as the User-Agent header on every ad, IP and image-monitor request.
        return m_userAgent;
    }


    /// <summary>
    /// On failure sp is null; clickUrl is always passed through unchanged from the getUrlImage
    /// call, so the callback knows where a click should lead without extra state.
    /// </summary>
    public delegate void DlgGetUrlImageSuccess(bool isSuccess, Sprite sp, string clickUrl);

    /// <summary>
    /// Called with false on every network, parse or empty-data failure along the ad path, and with
    /// true once the panel has been opened with its image.
    /// </summary>
    public delegate void DlgAdvEventIsSuccess(bool isSuccess);

    /// <summary>
    /// Only stored on the panels by coroGetRemoteIpAddress; nothing in this class invokes it.
    /// </summary>
    public delegate void DlgAdvEventEnd(bool isAuto);

    /// <summary>
    /// Carries the ad type and both callbacks across the IP lookup coroutine, since the panels are
    /// not given the callbacks until the request body has been built.
    /// </summary>
    public class AdvParams
    {
        public AdvDef.AdvType advType;
        public DlgAdvEventIsSuccess isSuccessDlg;
        public DlgAdvEventEnd endDlg;
    }

    /// <summary>
    /// 广告展示流程入口
    ///     1）业务调用的是这个函数！
    ///     2）用于判断开发者使用的 android 测试设备，用于验证是否能获取到设备信息。（iOS不用测试，iOS存在配置描述文件就能获取到设备信息）
    /// </summary>
    /// <param name="advType">广告类型</param>
    /// <param name="isSuccessDlg">显示广告之后，是否成功回调</param>
    /// <param name="endDlg">结束广告，回调</param>
    public void startPlayAdv(AdvDef.AdvType advType, DlgAdvEventIsSuccess isSuccessDlg = null, DlgAdvEventEnd endDlg = null)
    {
        // Logs the user agent held by AsyncHttpHelper, which Start sets to the same value as
        // m_userAgent.
        AdvDebug.Log(string.Format("user_agent : {0}", FenroVioAdvSdk.Http.AsyncHttpHelper.sm_ua));
        // Returns at once; every result arrives later through the callbacks. On the open-ad
        // cooldown and on an unusable OS version the coroutine stops without calling either
        // callback.
        AdvParams advParams = new AdvParams();
        advParams.advType = advType;
        advParams.isSuccessDlg = isSuccessDlg;
        advParams.endDlg = endDlg;
        // The IP lookup is the first network step; the ad request itself is only built and sent
        // after this reply arrives.
        StartCoroutine(coroGetRemoteIpAddress("http://ip-lookup.example/api/ip.php", advParams));
    }

    /// <summary>
    /// 获取服务器外网ip
    /// </summary>
    /// <param name="url">获取服务器外网ip地址的url</param>
    /// <param name="advParams">广告参数</param>
    /// <returns></returns>
    private IEnumerator coroGetRemoteIpAddress(string url, AdvParams advParams)
    {
        // 发起请求
        UnityWebRequest http_req = UnityWebRequest.Get(url);
        // 设置user agent
        http_req.SetRequestHeader("User-Agent", m_userAgent);
        // 挂起，等待返回数据
        yield return http_req.SendWebRequest();

        // 请求失败，返回
        if (http_req.error != null)
        {
            // At this point the panel does not hold the callbacks yet, so failure is reported by
            // calling isSuccessDlg directly.
            AdvDebug.LogWarning(string.Format("error : {0}", http_req.error));
            if (advParams.isSuccessDlg != null)
            {
                advParams.isSuccessDlg(false);
            }
            yield break;
        }

        // 请求成功，响应不是 200，返回
        if (http_req.responseCode != 200)
        {
            // A transport-level success with any status other than 200 is treated the same as a
            // network error.
            AdvDebug.LogWarning("req.responseCode != 200");
            if (advParams.isSuccessDlg != null)
            {
                advParams.isSuccessDlg(false);
            }
            yield break;
        }

        //请求成功
        AdvDebug.Log(string.Format("responseCode : {0}", http_req.responseCode));
        AdvDebug.Log(string.Format("recv content : {0}", http_req.downloadHandler.text));

        // The whole response body is used as the IP, without trimming or validation, and is copied
        // into req.network.ip further down.
        string remoteIp = http_req.downloadHandler.text;

        // 检查：正在倒计时，则报错，并返回
        if (advParams.advType == AdvDef.AdvType.e_open)
        {
            // A positive countdown means an open ad is still on screen, because the open image
            // callback sets it from the config. The new request is then dropped without invoking
            // any callback.
            if (m_openPanel.getCdTime() > 0f)
            {
                AdvDebug.LogWarning(string.Format("open adv is running : {0}", m_openPanel.getCdTime()));
                yield break;
            }
        }

        // 初始化广请求内容
        string post_content = string.Empty;
        AdvDebug.Log("====================================");
        // The default_req resource supplies the request template; every field not overwritten
        // below keeps the value from that JSON.
        TextAsset sr = (TextAsset)Resources.Load("default_req");
        post_content = sr.text;
        AdvDef.AdvReq req = JsonMapper.ToObject<AdvDef.AdvReq>(post_content);
        // The app version is sent as the fixed values 2.1.3, not read from Application.version.
        req.media.type = 1;
        req.media.app.package_name = Application.identifier;
        req.media.app.app_version.major = 2;
        req.media.app.app_version.minor = 1;
        req.media.app.app_version.micro = 3;

        // 设置广告请求内容的各个部分
        req.device.type = 1;

        // 获取设备信息
        AdvDef.AndroidDeviceInfoSt dvInfo = null;

        // m_ajo is created by initAndroidObj in Start; the Java side returns a JSON string of
        // device fields.
        string dvInfoStr = m_ajo.Call<string>("getDeviceInfo");
        // A null or empty string and a string that fails to parse both end with dvInfo null, which
        // selects the fixed fallback values below.
        if (dvInfoStr == null || dvInfoStr.Length == 0)
        {
            AdvDebug.LogWarning("get android device info failed");
            dvInfo = null;
        }
        else
        {
            // 处理设备信息，尝试转换为 json 对象
            try
            {
                // LitJson throws on malformed input; the catch turns any such exception into the
                // fallback path instead of ending the coroutine.
                dvInfo = JsonMapper.ToObject<AdvDef.AndroidDeviceInfoSt>(dvInfoStr);
            }
            catch
            {
                AdvDebug.LogWarning("dvInfoStr covert to obj fail");
                dvInfo = null;
            }

        }
        // The raw string is logged even when parsing failed, which shows what the Java side
        // actually returned.
        if (dvInfoStr != null)
        {
            AdvDebug.Log(string.Format("device info : {0}", dvInfoStr));
        }

        // 如果获取设备信息失败，使用默认值
        if (dvInfo == null)
        {
            // Fixed values let the request still be built when no device info is available; oaid
            // stays empty in that case.
            dvInfo = new AdvDef.AndroidDeviceInfoSt();
            dvInfo.imei = "350000000000001";
            dvInfo.androidId = "0123456789abcdef";
            dvInfo.mac = "02:00:00:00:00:00";
            dvInfo.imsi = "460000000000001";
            dvInfo.brand = "samsung";
            dvInfo.model = "SM-C9000";
            dvInfo.osv = "8.0.0";
            dvInfo.manf = "samsung";
            dvInfo.oaid = "";
        }

        // 3、device_infos
        req.device.oaid = dvInfo.oaid;

        // The template's ids are discarded and replaced by exactly three entries in a fixed order:
        // type 1 from imei, type 2 from mac and type 4 from androidId.
        req.device.ids.Clear();

        // The numeric type tells the server which identifier the id string holds; no type 3 entry
        // is sent.
        AdvDef.ids ids_tmp1 = new AdvDef.ids();
        ids_tmp1.type = 1;
        ids_tmp1.id = dvInfo.imei;
        req.device.ids.Add(ids_tmp1);

        AdvDef.ids ids_tmp2 = new AdvDef.ids();
        ids_tmp2.type = 2;
        ids_tmp2.id = dvInfo.mac;
        req.device.ids.Add(ids_tmp2);

        AdvDef.ids ids_tmp3 = new AdvDef.ids();
        ids_tmp3.type = 4;
        ids_tmp3.id = dvInfo.androidId;
        req.device.ids.Add(ids_tmp3);

        // 固定为安卓平台
        req.device.os_type = 1;

        // An empty OS version cannot be split into major, minor and micro, so the coroutine stops
        // here after logging and without a callback.
        if (dvInfo.osv == "")
        {
            AdvDebug.LogError("dvInfo.osv == empty");
            yield break;
        }

        // 确保至少是 8.0.0 格式
        int type_index = 0;
        // Pads the version to three parts. "10" has no dot and becomes "10.0.0" with two
        // separators; "9.1" has one dot and becomes "9.1.0"; "8.0.0" is left as is.
        if (!dvInfo.osv.Contains("."))
        {
            dvInfo.osv += ".0.0";
            type_index = 2;
        }
        else
        {
            type_index = 0;
            for (int i = 0; i < dvInfo.osv.Length; i++)
            {
                if (dvInfo.osv[i] == '.')
                {
                    type_index++;
                }
            }
            if (type_index < 2)
            {
                dvInfo.osv += ".0";
                type_index = 2;
            }
        }

        // 凑出 char 传参数用
        char[] spArr = new char[type_index];
        // Split treats the array as a set of separators, so filling it with type_index copies of
        // '.' is the same as passing one '.'; the array is never empty because type_index is at
        // least 2 here.
        for (int i = 0; i < type_index; i++)
        {
            spArr[i] = '.';
        }

        AdvDebug.Log(string.Format("after process dvInfo.osv : {0}", dvInfo.osv));
        // With exactly two dots this yields three parts. A trailing dot such as "8.0." also gives
        // three parts, the last one empty.
        string[] spArr_osVersion = dvInfo.osv.Split(spArr);
        // More or fewer than three parts stops the coroutine after logging, again without invoking
        // any callback.
        if (spArr_osVersion == null || spArr_osVersion.Length != 3)
        {
            AdvDebug.LogError("get os version faild");
            yield break;
        }

        // int.Parse throws on a part that is not a plain integer, such as an empty string or
        // "0-beta", which ends the coroutine with an exception.
        req.device.os_version.major = int.Parse(spArr_osVersion[0]);
        req.device.os_version.minor = int.Parse(spArr_osVersion[1]);
        req.device.os_version.micro = int.Parse(spArr_osVersion[2]);

        req.device.brand = dvInfo.brand;

        req.device.model = dvInfo.model;

        // Screen size and dpi come from Unity at request time, so a rotation between requests
        // changes the values sent.
        req.device.screen_size.width = Screen.width;
        req.device.screen_size.height = Screen.height;
        req.device.screen_density = Screen.dpi;

        // The same user agent read from the web view in Start, so the server sees the same string
        // in the header and in the body.
        req.device.user_agent = m_userAgent;

        // 4、network_info

        req.network.ip = remoteIp;

        //  0 是未知， 1是wifi，2十4G,3是5G, 4是2G
        switch (Application.internetReachability)
        {
            // Unity's reachability has only three values, so every mobile connection is reported
            // as 4 whatever its generation, and Wi-Fi and wired LAN both map to 1.
            case NetworkReachability.NotReachable:
                {
                    req.network.type = 0;
                    break;
                }
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                {
                    req.network.type = 1;
                    break;
                }
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                {
                    req.network.type = 4;
                    break;
                }
        };

        // With the fallback device info this is the fixed IMSI value, not one read from the
        // device.
        req.network.imsi = dvInfo.imsi;

        // 5、adslot

        req.adslot.id = getAdSlotidStr(advParams.advType);

        // Serialized only after every field is set; the same string is logged and then posted by
        // the per-type coroutine.
        post_content = JsonMapper.ToJson(req);
        AdvDebug.Log("send content : " + post_content);

        // The callbacks are stored on the panel before its coroutine starts, so that every later
        // failure or success the panel reports through executeDlg_isSuccess reaches the caller. A
        // type with no case here ends the flow silently.
        switch (advParams.advType)
        {
            case AdvDef.AdvType.e_open:
                {
                    m_openPanel.att_dlgAdvEventIsSuccess = advParams.isSuccessDlg;
                    m_openPanel.att_dlgAdvEventEnd = advParams.endDlg;
                    StartCoroutine(coroPlayAdv_open(m_url, post_content));
                    break;
                }
            case AdvDef.AdvType.e_banner:
                {
                    m_bannerPanel.att_dlgAdvEventIsSuccess = advParams.isSuccessDlg;
                    m_bannerPanel.att_dlgAdvEventEnd = advParams.endDlg;

                    StartCoroutine(coroPlayAdv_banner(m_url, post_content));
                    break;
                }
            case AdvDef.AdvType.e_insert:
                {
                    m_insertPanel.att_dlgAdvEventIsSuccess = advParams.isSuccessDlg;
                    m_insertPanel.att_dlgAdvEventEnd = advParams.endDlg;

                    StartCoroutine(coroPlayAdv_insert(m_url, post_content));
                    break;
                }
            case AdvDef.AdvType.e_infostream:
                {
                    m_infostreamPanel.att_dlgAdvEventIsSuccess = advParams.isSuccessDlg;
                    m_infostreamPanel.att_dlgAdvEventEnd = advParams.endDlg;

                    StartCoroutine(coroPlayAdv_infostream(m_url, post_content));
                    break;
                }
            case AdvDef.AdvType.e_video:
                {
                    m_videoPanel.att_dlgAdvEventIsSuccess = advParams.isSuccessDlg;
                    m_videoPanel.att_dlgAdvEventEnd = advParams.endDlg;

                    StartCoroutine(coroPlayAdv_video(m_url, post_content));
                    break;
                }
        }
    }
    /// <summary>
    /// Loaded from the adv_cfg resource in Awake; the image callbacks refuse to open any panel
    /// while it or its m_cfg_open entry is null.
    /// </summary>
    AdvDef.AdvCfg m_advCfg = null;

    /// <summary>
    /// Returns null on an instance whose Awake returned early because another instance was already
    /// registered.
    /// </summary>
    public AdvDef.AdvCfg getAdgCfg()
    {
        return m_advCfg;
    }

    // 安卓
    private AndroidJavaObject m_ajo = null;
    // msa 获取oaid
    private AndroidJavaObject m_ajo_msa_oaid = null;

    /// <summary>
    /// Indexed directly by the integer value of AdvDef.AdvType in getAdSlotidStr, so entry order in
    /// the config list must follow the enum order.
    /// </summary>
    private string[] m_adslotidStringArr = null;


    /// <summary>
    /// Creates the MSA OAID bridge and calls its init before creating the main Android bridge. Each
    /// object is created only once, but initPer is called on every invocation. Start ignores the
    /// return value.
    /// </summary>
    private bool initAndroidObj()
    {
        if (m_ajo_msa_oaid == null)
        {
            m_ajo_msa_oaid = new AndroidJavaObject("u3d.u3dsupport.Unity2MsaOaid");
            if (m_ajo_msa_oaid != null)
            {
                AdvDebug.Log("init m_ajo_msa_oaid is ok");
                m_ajo_msa_oaid.Call("init");
            }
            else
            {
                AdvDebug.LogError("m_ajo_msa_oaid == null");
                return false;
            }
        }
        if (m_ajo == null)
        {
            m_ajo = new AndroidJavaObject("u3d.u3dsupport.Unity2Android");
            if (m_ajo != null)
            {
                AdvDebug.Log("init m_ajo is ok");
            }
            else
            {
                AdvDebug.LogError("m_ajo == null");
                return false;
            }
        }

        // Runs even when both objects already existed, so calling this method twice calls initPer
        // twice.
        m_ajo.Call("initPer");

        return true;
    }

    // 这个是测试用的，外部使用的话，请使用 FenroVioAdvSystem.Instance.openAndroidBrowserNew
    public void openAndroidBrowser(string url, string ua = "", string moniters = "")
    {
        // Before Start has created m_ajo, this only logs a warning and does nothing.
        if (m_ajo == null)
        {
            AdvDebug.LogWarning("m_ajo == null");
            return;
        }
        // Hands the url, user agent and monitor string straight to the Java loadWebView method; no
        // result comes back to C#.
        m_ajo.Call("loadWebView", url, ua, moniters);
    }

    public void openAndroidBrowserNew(string url, string ua = "", AdvDef.AdvRes advRes = null)
    {
        // Goes through AdvAndroidHelper with a fresh listener whose handlers are all empty, so
        // load, click, download, install and close events are not acted on here.
        // m_advAndroidHelper exists only after Start.
        m_advAndroidHelper.loadWebViewNew(url, ua, new WebViewCallbackGroup(), advRes);
    }

    // 这个是测试用的，外部使用的话，请使用 FenroVioAdvSystem.Instance.openAndroidHtmlInBrowserNew
    public void openAndroidHtmlInBrowser(string html, string ua, string moniters)
    {
        if (m_ajo == null)
        {
            AdvDebug.LogWarning("m_ajo == null");
            return;
        }
        // Same as openAndroidBrowser, but the page content is passed as an HTML string to the Java
        // loadWebViewHTML method.
        m_ajo.Call("loadWebViewHTML", html, ua, moniters);
    }

    public void openAndroidHtmlInBrowserNew(string html, string ua, AdvDef.AdvRes advRes)
    {
        // HTML variant of openAndroidBrowserNew with the same empty listener and the same
        // requirement that Start has already run.
        m_advAndroidHelper.loadWebViewHTMLNew(html, ua, new WebViewCallbackGroup(), advRes);
    }

    public void httpReq(string url, string method, string body, string ua)
    {
        // The result goes to DoHttpCallbackGroup, whose onResult is empty, so impression requests
        // sent through here are fire-and-forget.
        m_advAndroidHelper.doHttp(url, method, body, ua, new DoHttpCallbackGroup());
    }

    /// <summary>
    /// Listener with empty bodies for every AdvAndroidHelper.IAdListener event; a new instance is
    /// created for each page opened.
    /// </summary>
    public class WebViewCallbackGroup : AdvAndroidHelper.IAdListener
    {
        public void onLoad(bool isOk)
        {

        }

        public void onClick(int dx, int dy, int ux, int uy)
        {

        }

        public void onDownloadStart()
        {

        }

        public void onDownloadEnd()
        {

        }

        public void onInstall()
        {

        }

        public void onClose()
        {

        }
    }

    /// <summary>
    /// Empty IHttpListener; status, body and error text of helper HTTP calls are not inspected.
    /// </summary>
    public class DoHttpCallbackGroup : AdvAndroidHelper.IHttpListener
    {
        public void onResult(int code, string data, string errMsg)
        {

        }
    }

    /// <summary>
    /// Separate empty listener type for deep-link requests, with the same methods as
    /// WebViewCallbackGroup.
    /// </summary>
    public class DeeplinkCallbackGroup : AdvAndroidHelper.IAdListener
    {
        public void onLoad(bool isOk)
        {

        }

        public void onClick(int dx, int dy, int ux, int uy)
        {

        }

        public void onDownloadStart()
        {

        }

        public void onDownloadEnd()
        {

        }

        public void onInstall()
        {

        }

        public void onClose()
        {

        }

    }

    /// <summary>
    /// advRes must hold at least one ad_data entry, because the first entry's target_url is sent
    /// with the deep link. The method returns true as soon as the request is handed over; the
    /// outcome only reaches the empty listener.
    /// </summary>
    public bool deeplinkAndroid(string dplink, string successMonitors, string failMonitors, AdvDef.AdvRes advRes)
    {
        m_advAndroidHelper.deepLinkReq(dplink, advRes.ad_data[0].native_material.target_url, successMonitors, failMonitors, new DeeplinkCallbackGroup(), advRes);
        return true;
    }

    public string getAdSlotidStr(AdvDef.AdvType type)
    {
        // The enum value is used as an array index, so a type outside the configured list length
        // throws IndexOutOfRangeException.
        return m_adslotidStringArr[(int)type];
    }

    /// <summary>
    /// Filled in Start from the temporary web view and sent on every request built in this class.
    /// </summary>
    private string m_userAgent = string.Empty;

    // 广告请求的网址
    private string m_url = "";

    /// <summary>
    /// m_url is read when the per-type coroutine is started, after the IP lookup, so a change here
    /// also affects a request whose IP lookup is still in flight.
    /// </summary>
    public void setUrl(string url)
    {
        m_url = url;
    }

    public string getUrl()
    {
        return m_url;
    }

    /// <summary>
    /// Only one web view exists at a time; each open method destroys the previous one first through
    /// destroyBrowser.
    /// </summary>
    private UniWebView m_currentWebView = null;

    public void openBrower(string url, RectTransform rectTran, UniWebView.DlgOnInternalClose onInternalcloseDlg = null)
    {
        // Destroying first keeps a page opened earlier from staying alive behind the new one.
        destroyBrowser();

        GameObject gObj = Resources.Load("UniWebViewTemp") as GameObject;
        m_currentWebView = GameObject.Instantiate(gObj).GetComponent<UniWebView>();
        m_currentWebView.urlOnStart = url;
        m_currentWebView.gameObject.SetActive(true);
        // The cache is cleared on this instance and cookies are cleared globally through the
        // static call, so each page starts without earlier session state.
        m_currentWebView.CleanCache();
        UniWebView.ClearCookies();
        m_currentWebView.ReferenceRectTransform = rectTran;
        m_currentWebView.att_onInternalCloseDlg = onInternalcloseDlg;

        // These handlers only log; page start, error and finish do not change any state in this
        // class.
        m_currentWebView.OnPageStarted += OnPageStarted;
        m_currentWebView.OnPageErrorReceived += OnPageErrorReceivedDelegate;
        m_currentWebView.OnPageFinished += OnPageFinishedDelegate;
    }

    private void OnPageStarted(UniWebView webView, string url)
    {
        AdvDebug.Log("page start ...");
    }

    private void OnPageErrorReceivedDelegate(UniWebView webView, int errorCode, string errorMessage)
    {
        AdvDebug.Log("page error recv ...");
    }

    private void OnPageFinishedDelegate(UniWebView webView, int statusCode, string url)
    {
        AdvDebug.Log("page finished ...");
    }

    public void openHtmlInBrowser(string htmlStr, RectTransform rectTran, UniWebView.DlgOnInternalClose onInternalcloseDlg = null)
    {
        destroyBrowser();

        GameObject gObj = Resources.Load("UniWebViewTemp") as GameObject;
        m_currentWebView = GameObject.Instantiate(gObj).GetComponent<UniWebView>();
        // The view is created hidden, and the HTML is shown and loaded one frame later by
        // delaySetHtml.
        m_currentWebView.setIsShowOnStart(false);
        m_currentWebView.gameObject.SetActive(true);
        m_currentWebView.CleanCache();
        UniWebView.ClearCookies();
        // The coroutine waits until the end of the frame, so the ReferenceRectTransform and close
        // callback set below are already in place when the page is shown.
        StartCoroutine(delaySetHtml(htmlStr));
        m_currentWebView.ReferenceRectTransform = rectTran;
        m_currentWebView.att_onInternalCloseDlg = onInternalcloseDlg;
    }

    private IEnumerator delaySetHtml(string htmlStr)
    {
        // Deferring to the end of the frame gives the newly instantiated web view a frame to
        // initialise before Show and LoadHTMLString are called on it.
        yield return new WaitForEndOfFrame();

        m_currentWebView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
        // The HTML is loaded with a fixed base URL, against which relative links in the string
        // resolve.
        m_currentWebView.LoadHTMLString(htmlStr, "http://www.baidu.com", false);
    }

    public void runJs(string js, RectTransform rectTran)
    {
        destroyBrowser();

        GameObject gObj = Resources.Load("UniWebViewTemp") as GameObject;
        m_currentWebView = GameObject.Instantiate(gObj).GetComponent<UniWebView>();
        m_currentWebView.gameObject.SetActive(true);

        // Registers the alipays scheme with this web view before any script runs in it.
        m_currentWebView.AddUrlScheme("alipays");

        // The script is first added and, only when that returns result code "0", evaluated as
        // well; a non-zero result from adding is not logged.
        m_currentWebView.AddJavaScript(js, (payload) =>
        {
            if (payload.resultCode.Equals("0"))
            {
                AdvDebug.Log("js is ok");
                m_currentWebView.EvaluateJavaScript(js, (payloadrun) =>
                {
                    if (payloadrun.resultCode.Equals("0"))
                    {
                        AdvDebug.Log("run js is ok");
                    }
                    else
                    {
                        AdvDebug.Log("run js error code : " + payloadrun.resultCode);
                    }
                });
            }
        });

        m_currentWebView.ReferenceRectTransform = rectTran;
    }

    /// <summary>
    /// Safe to call with no current web view; it clears the field so the next open method starts
    /// from nothing.
    /// </summary>
    public void destroyBrowser()
    {
        if (m_currentWebView != null)
        {
            Destroy(m_currentWebView.gameObject);
            m_currentWebView = null;
        }
    }

    /// <summary>
    /// Posts the prepared JSON for an open ad. Network errors, non-200 status, unparsable JSON,
    /// success false and empty ad_data each report false to the open panel; image material (type 2)
    /// continues in getUrlImage.
    /// </summary>
    private IEnumerator coroPlayAdv_open(string url, string postContent)
    {
        // 发起请求
        UnityWebRequest req = UnityWebRequest.Post(url, postContent);
        // 设置user agent
        req.SetRequestHeader("User-Agent", m_userAgent);
        // 挂起，等待返回数据
        yield return req.SendWebRequest();

        // 请求失败，返回
        if (req.error != null)
        {
            AdvDebug.LogWarning(string.Format("error : {0}", req.error));
            m_openPanel.executeDlg_isSuccess(false);
            yield break;
        }

        // 请求成功，响应不是 200，返回
        if (req.responseCode != 200)
        {
            AdvDebug.LogWarning("req.responseCode != 200");
            m_openPanel.executeDlg_isSuccess(false);
            yield break;
        }

        //请求成功
        AdvDebug.Log(string.Format("responseCode : {0}", req.responseCode));
        AdvDebug.Log(string.Format("recv content : {0}", req.downloadHandler.text));

        {

            // Any parse exception and a reply whose success flag is false are both reduced to res
            // null and handled by the same failure branch.
            AdvDef.AdvRes res = null;
            try
            {
                // 尝试转换为 json 对象
                res = JsonMapper.ToObject<AdvDef.AdvRes>(req.downloadHandler.text);
            }
            catch
            {
                AdvDebug.LogWarning("req.downloadHandler.text is not json type");
                res = null;
            }

            if (res == null || res.success == false)
            {
                AdvDebug.LogWarning("res.success is false");
                res = null;
            }


            if (res == null)
            {
                // 获取广告失败
                m_openPanel.executeDlg_isSuccess(false);
                yield return null;
            }

            // The panel gets the parsed response here; the image callback later reads the panel's
            // att_advRes for the impression monitor URLs.
            m_openPanel.init(res);

            // 成功
            if (res != null)
            {
                // 获取广告失败
                if (res.ad_data.Count == 0)
                {
                    AdvDebug.LogWarning("res.ad_data.Count == 0");
                    m_openPanel.executeDlg_isSuccess(false);
                    yield return null;
                }

                // 有数据
                if (res.success && res.ad_data.Count > 0)
                {
                    // Only the first ad entry is used. Material type 2 downloads its image; types
                    // 1 and 3 and any other value leave the panel without an image and send no
                    // callback.
                    switch (res.ad_data[0].material_type)
                    {
                        case 1:
                            {
                                break;
                            }
                        case 2:
                            {
                                // 图片
                                getUrlImage(res.ad_data[0].native_material.image_url, res.ad_data[0].native_material.target_url, getUrlImageSuccessCallback_open);
                                break;
                            }
                        case 3:
                            {
                                break;
                            }
                        default:
                            break;
                    }
                }


            }

        }
    }


    /// <summary>
    /// Same flow as coroPlayAdv_open, reporting to the banner panel and finishing in
    /// getUrlImageSuccessCallback_banner.
    /// </summary>
    private IEnumerator coroPlayAdv_banner(string url, string postContent)
    {
        // 发起请求
        UnityWebRequest req = UnityWebRequest.Post(url, postContent);
        // 设置user agent
        req.SetRequestHeader("User-Agent", m_userAgent);
        // 挂起，等待返回数据
        yield return req.SendWebRequest();

        // 请求失败，返回
        if (req.error != null)
        {
            AdvDebug.LogWarning(string.Format("error : {0}", req.error));
            m_bannerPanel.executeDlg_isSuccess(false);
            yield break;
        }

        // 请求成功，响应不是 200，返回
        if (req.responseCode != 200)
        {
            AdvDebug.LogWarning("req.responseCode != 200");
            m_bannerPanel.executeDlg_isSuccess(false);
            yield break;
        }

        //请求成功
        AdvDebug.Log(string.Format("responseCode : {0}", req.responseCode));
        AdvDebug.Log(string.Format("recv content : {0}", req.downloadHandler.text));


        {

            AdvDef.AdvRes res = null;
            try
            {
                // 尝试转换为 json 对象
                res = JsonMapper.ToObject<AdvDef.AdvRes>(req.downloadHandler.text);
            }
            catch
            {
                AdvDebug.LogWarning("req.downloadHandler.text is not json type");
                res = null;
            }

            if (res == null || res.success == false)
            {
                AdvDebug.LogWarning("res.success is false");
                res = null;
            }


            if (res == null)
            {
                // 获取广告失败
                m_bannerPanel.executeDlg_isSuccess(false);
                yield return null;

            }

            m_bannerPanel.init(res);

            // 成功
            if (res != null)
            {
                // 获取广告失败
                if (res.ad_data.Count == 0)
                {
                    AdvDebug.LogWarning("res.ad_data.Count == 0");
                    m_bannerPanel.executeDlg_isSuccess(false);
                    yield return null;
                }

                // 有数据
                if (res.success && res.ad_data.Count > 0)
                {
                    // As for open ads, only material type 2 leads to an image download.
                    switch (res.ad_data[0].material_type)
                    {
                        case 1:
                            {
                                break;
                            }
                        case 2:
                            {
                                getUrlImage(res.ad_data[0].native_material.image_url, res.ad_data[0].native_material.target_url, getUrlImageSuccessCallback_banner);
                                break;
                            }
                        case 3:
                            {
                                break;
                            }
                        default:
                            break;
                    }
                }


            }

        }
    }


    /// <summary>
    /// Same flow as coroPlayAdv_open, reporting to the insert panel and finishing in
    /// getUrlImageSuccessCallback_insert.
    /// </summary>
    private IEnumerator coroPlayAdv_insert(string url, string postContent)
    {
        // 发起请求
        UnityWebRequest req = UnityWebRequest.Post(url, postContent);
        // 设置user agent
        req.SetRequestHeader("User-Agent", m_userAgent);
        // 挂起，等待返回数据
        yield return req.SendWebRequest();

        // 请求失败，返回
        if (req.error != null)
        {
            AdvDebug.LogWarning(string.Format("error : {0}", req.error));
            m_insertPanel.executeDlg_isSuccess(false);
            yield break;
        }

        // 请求成功，响应不是 200，返回
        if (req.responseCode != 200)
        {
            AdvDebug.LogWarning("req.responseCode != 200");
            m_insertPanel.executeDlg_isSuccess(false);
            yield break;
        }

        //请求成功
        AdvDebug.Log(string.Format("responseCode : {0}", req.responseCode));
        AdvDebug.Log(string.Format("recv content : {0}", req.downloadHandler.text));


        {

            AdvDef.AdvRes res = null;
            try
            {
                // 尝试转换为 json 对象
                res = JsonMapper.ToObject<AdvDef.AdvRes>(req.downloadHandler.text);
            }
            catch
            {
                AdvDebug.LogWarning("req.downloadHandler.text is not json type");
                res = null;
            }

            if (res == null || res.success == false)
            {
                AdvDebug.LogWarning("res.success is false");
                res = null;
            }


            if (res == null)
            {
                // 获取广告失败
                m_insertPanel.executeDlg_isSuccess(false);
                yield return null;
            }

            m_insertPanel.init(res);


            // 成功
            if (res != null)
            {
                // 获取广告失败
                if (res.ad_data.Count == 0)
                {
                    AdvDebug.LogWarning("res.ad_data.Count == 0");
                    m_insertPanel.executeDlg_isSuccess(false);
                    yield return null;
                }

                // 有数据
                if (res.success && res.ad_data.Count > 0)
                {
                    // Only material type 2 triggers a download; the other types end the coroutine
                    // without a callback.
                    switch (res.ad_data[0].material_type)
                    {
                        case 1:
                            {
                                break;
                            }
                        case 2:
                            {
                                getUrlImage(res.ad_data[0].native_material.image_url, res.ad_data[0].native_material.target_url, getUrlImageSuccessCallback_insert);
                                break;
                            }
                        case 3:
                            {
                                break;
                            }
                        default:
                            break;
                    }
                }


            }

        }
    }


    /// <summary>
    /// Same flow as coroPlayAdv_open, reporting to the infostream panel and finishing in
    /// getUrlImageSuccessCallback_infostream.
    /// </summary>
    private IEnumerator coroPlayAdv_infostream(string url, string postContent)
    {
        // 发起请求
        UnityWebRequest req = UnityWebRequest.Post(url, postContent);
        // 设置user agent
        req.SetRequestHeader("User-Agent", m_userAgent);
        // 挂起，等待返回数据
        yield return req.SendWebRequest();

        // 请求失败，返回
        if (req.error != null)
        {
            AdvDebug.LogWarning(string.Format("error : {0}", req.error));
            m_infostreamPanel.executeDlg_isSuccess(false);
            yield break;
        }

        // 请求成功，响应不是 200，返回
        if (req.responseCode != 200)
        {
            AdvDebug.LogWarning("req.responseCode != 200");
            m_infostreamPanel.executeDlg_isSuccess(false);
            yield break;
        }

        //请求成功
        AdvDebug.Log(string.Format("responseCode : {0}", req.responseCode));
        AdvDebug.Log(string.Format("recv content : {0}", req.downloadHandler.text));


        {

            AdvDef.AdvRes res = null;
            try
            {
                // 尝试转换为 json 对象
                res = JsonMapper.ToObject<AdvDef.AdvRes>(req.downloadHandler.text);
            }
            catch
            {
                AdvDebug.LogWarning("req.downloadHandler.text is not json type");
                res = null;
            }

            if (res == null || res.success == false)
            {
                AdvDebug.LogWarning("res.success is false");
                res = null;
            }

            if (res == null)
            {
                // 获取广告失败
                m_infostreamPanel.executeDlg_isSuccess(false);
                yield return null;
            }

            m_infostreamPanel.init(res);

            // 成功
            if (res != null)
            {
                // 获取广告失败
                if (res.ad_data.Count == 0)
                {
                    AdvDebug.LogWarning("res.ad_data.Count == 0");
                    m_infostreamPanel.executeDlg_isSuccess(false);
                    yield return null;
                }

                // 有数据
                if (res.success && res.ad_data.Count > 0)
                {
                    // Only material type 2 triggers a download here as well.
                    switch (res.ad_data[0].material_type)
                    {
                        case 1:
                            {
                                break;
                            }
                        case 2:
                            {
                                getUrlImage(res.ad_data[0].native_material.image_url, res.ad_data[0].native_material.target_url, getUrlImageSuccessCallback_infostream);
                                break;
                            }
                        case 3:
                            {
                                break;
                            }
                        default:
                            break;
                    }
                }


            }


        }
    }


    /// <summary>
    /// Same request and parse flow as the other types, but the video panel acts only on material
    /// type 3 and plays the video instead of downloading an image.
    /// </summary>
    private IEnumerator coroPlayAdv_video(string url, string postContent)
    {
        // 发起请求
        UnityWebRequest req = UnityWebRequest.Post(url, postContent);
        // 设置user agent
        req.SetRequestHeader("User-Agent", m_userAgent);
        // 挂起，等待返回数据
        yield return req.SendWebRequest();

        // 请求失败，返回
        if (req.error != null)
        {
            AdvDebug.LogWarning(string.Format("error : {0}", req.error));
            m_videoPanel.executeDlg_isSuccess(false);
            yield break;
        }

        // 请求成功，响应不是 200，返回
        if (req.responseCode != 200)
        {
            AdvDebug.LogWarning("req.responseCode != 200");
            m_videoPanel.executeDlg_isSuccess(false);
            yield break;
        }

        //请求成功
        AdvDebug.Log(string.Format("responseCode : {0}", req.responseCode));
        AdvDebug.Log(string.Format("recv content : {0}", req.downloadHandler.text));

        if (req.error == null && req.responseCode == 200)
        {
            AdvDef.AdvRes res = null;
            try
            {
                // 尝试转换为 json 对象
                res = JsonMapper.ToObject<AdvDef.AdvRes>(req.downloadHandler.text);
            }
            catch
            {
                AdvDebug.LogWarning("req.downloadHandler.text is not json type");
                res = null;
            }

            if (res == null || res.success == false)
            {
                AdvDebug.LogWarning("res.success is false");
                res = null;
            }

            if (res == null)
            {
                // 获取广告失败
                m_videoPanel.executeDlg_isSuccess(false);
                yield return null;
            }

            m_videoPanel.init(res);



            // 成功
            if (res != null)
            {
                // 获取广告失败
                if (res.ad_data.Count == 0)
                {
                    AdvDebug.LogWarning("res.ad_data.Count == 0");
                    m_videoPanel.executeDlg_isSuccess(false);
                    yield return null;
                }

                // 有数据
                if (res.success && res.ad_data.Count > 0)
                {
                    // Material types 1 and 2 are ignored for video slots; no image download
                    // happens on this path.
                    switch (res.ad_data[0].material_type)
                    {
                        case 1:
                            {
                                break;
                            }
                        case 2:
                            {
                                break;
                            }
                        case 3:
                            {
                                // 素材素材
                                if (res.ad_data[0].video_material.video_src == "")
                                {
                                    m_videoPanel.executeDlg_isSuccess(false);
                                    yield break;
                                }
                                // getAndPlayVideo returning false also reports failure; on true,
                                // success is left for the video panel to report.
                                if (m_videoPanel.getAndPlayVideo(res.ad_data[0].video_material.video_src) == false)
                                {
                                    m_videoPanel.executeDlg_isSuccess(false);
                                    yield return null;
                                }

                                break;
                            }
                        default:
                            break;
                    }
                }


            }

        }
    }



    /// <summary>
    /// Public so other code can reuse the download; the callback is invoked exactly once per call
    /// unless the download throws.
    /// </summary>
    public void getUrlImage(string imgUrl, string clickUrl, DlgGetUrlImageSuccess getSuccessDlg)
    {
        StartCoroutine(coroGetUrlImage(imgUrl, clickUrl, getSuccessDlg));
    }


    private IEnumerator coroGetUrlImage(string imgUrl, string clickUrl, DlgGetUrlImageSuccess getSuccessDlg)
    {
        // A plain GET of the image URL, without the User-Agent header the ad requests carry.
        UnityWebRequest req = new UnityWebRequest(imgUrl);
        // The true argument keeps the downloaded texture readable from script.
        req.downloadHandler = new DownloadHandlerTexture(true);

        yield return req.SendWebRequest();

        // A finished request with no error can still yield no texture, for example when the body
        // is not an image, so both cases count as failure.
        if (req.error != null || ((DownloadHandlerTexture)req.downloadHandler).texture == null)
        {
            AdvDebug.LogWarning("download image failed");
            getSuccessDlg(false, null, clickUrl);
        }
        else
        {
            DownloadHandlerTexture dnHd = ((DownloadHandlerTexture)req.downloadHandler);

            // The sprite covers the whole texture with a centred pivot; a 640 by 960 image gives
            // the rect (0, 0, 640, 960) and pivot (0.5, 0.5).
            Sprite sp = Sprite.Create(dnHd.texture, new Rect(0f, 0f, dnHd.texture.width, dnHd.texture.height), new Vector2(0.5f, 0.5f));
            if (sp == null)
            {
                AdvDebug.LogWarning("make image to sprite failed");
                getSuccessDlg(false, null, clickUrl);
            }
            else
            {
                getSuccessDlg(true, sp, clickUrl);
            }
        }
    }


    /// <summary>
    /// Runs after the image download for open ads. The checks run in order, each reporting false
    /// and returning; on success the cooldown is set, the panel opened with the click URL and
    /// sprite, success reported and then impressions sent.
    /// </summary>
    private void getUrlImageSuccessCallback_open(bool isSuccess, Sprite sp, string clickUrl)
    {
        if (isSuccess == false)
        {
            AdvDebug.LogWarning("getUrlImageSuccessCallback_open() : isSuccess is false");
            m_openPanel.executeDlg_isSuccess(false);
            return;
        }

        if (m_openPanel == null)
        {
            AdvDebug.LogWarning("m_openPanel == null");
            m_openPanel.executeDlg_isSuccess(false);
            return;
        }

        if (m_advCfg == null)
        {
            AdvDebug.LogWarning("m_advCfg == null");
            m_openPanel.executeDlg_isSuccess(false);
            return;
        }

        if (m_advCfg.m_cfg_open == null)
        {
            AdvDebug.LogWarning("m_advCfg.m_cfg_open == null");
            m_openPanel.executeDlg_isSuccess(false);
            return;
        }

        // This cooldown is what makes coroGetRemoteIpAddress drop later open-ad requests while it
        // is above zero.
        m_openPanel.setCdTime(m_advCfg.m_cfg_open.m_cdTime);
        m_openPanel.open(clickUrl);
        m_openPanel.m_panelImg.sprite = sp;
        // Success is reported before impression monitors are sent, so the caller's callback runs
        // even when the monitor list is empty.
        m_openPanel.executeDlg_isSuccess(true);

        // 发送监控
        if (m_openPanel.att_advRes.ad_data.Count == 0)
        {
            AdvDebug.LogWarning("m_openPanel.att_advRes.ad_data.Count == 0");
            return;
        }

        if (m_openPanel.att_advRes.ad_data[0].native_material.imp_monitor_url.Count == 0)
        {
            AdvDebug.LogWarning("m_openPanel.att_advRes.ad_data[0].native_material.imp_monitor_url.Count == 0");
            return;
        }

        AdvDebug.Log("send monitor info");
        // Each monitor URL gets one GET carrying the same user agent; responses go to the empty
        // DoHttpCallbackGroup.
        foreach (string it in m_openPanel.att_advRes.ad_data[0].native_material.imp_monitor_url)
        {
            Instance.httpReq(it, "GET", "", Instance.getUa());
        }
    }

    /// <summary>
    /// Logs the error text when a monitor request fails or returns anything other than 200; it does
    /// nothing on success.
    /// </summary>
    private void impMonitor_open(long resCode, string error, string content)
    {
        if (error != null || resCode != 200)
        {
            AdvDebug.LogWarning(error);
        }
    }

    /// <summary>
    /// Same sequence as the open callback, but without setting a cooldown.
    /// </summary>
    private void getUrlImageSuccessCallback_banner(bool isSuccess, Sprite sp, string clickUrl)
    {
        if (isSuccess == false)
        {
            AdvDebug.LogWarning("getUrlImageSuccessCallback_banner() : isSuccess is false");
            m_bannerPanel.executeDlg_isSuccess(false);
            return;
        }

        if (m_bannerPanel == null)
        {
            AdvDebug.LogWarning("m_bannerPanel == null");
            m_bannerPanel.executeDlg_isSuccess(false);
            return;
        }

        if (m_advCfg == null)
        {
            AdvDebug.LogWarning("m_advCfg == null");
            m_bannerPanel.executeDlg_isSuccess(false);
            return;
        }

        // Banner display also requires the open-ad entry m_cfg_open in the config to be present.
        if (m_advCfg.m_cfg_open == null)
        {
            AdvDebug.LogWarning("m_advCfg.m_cfg_open == null");
            m_bannerPanel.executeDlg_isSuccess(false);
            return;
        }

        m_bannerPanel.open(clickUrl);
        m_bannerPanel.m_panelImg.sprite = sp;
        m_bannerPanel.executeDlg_isSuccess(true);

        // 发送监控
        if (m_bannerPanel.att_advRes.ad_data.Count == 0)
        {
            AdvDebug.LogWarning("m_bannerPanel.att_advRes.ad_data.Count == 0");
            return;
        }

        if (m_bannerPanel.att_advRes.ad_data[0].native_material.imp_monitor_url.Count == 0)
        {
            AdvDebug.LogWarning("m_bannerPanel.att_advRes.ad_data[0].native_material.imp_monitor_url.Count == 0");
            return;
        }
        foreach (string it in m_bannerPanel.att_advRes.ad_data[0].native_material.imp_monitor_url)
        {
            Instance.httpReq(it, "GET", "", Instance.getUa());
        }
    }

    private void impMonitor_banner(long resCode, string error, string content)
    {
        if (error != null || resCode != 200)
        {
            AdvDebug.LogWarning(error);
        }
    }

    /// <summary>
    /// Same sequence as the banner callback, applied to the insert panel.
    /// </summary>
    private void getUrlImageSuccessCallback_insert(bool isSuccess, Sprite sp, string clickUrl)
    {
        if (isSuccess == false)
        {
            AdvDebug.LogWarning("getUrlImageSuccessCallback_insert() : isSuccess is false");
            m_insertPanel.executeDlg_isSuccess(false);
            return;
        }

        if (m_insertPanel == null)
        {
            AdvDebug.LogWarning("m_insertPanel == null");
            m_insertPanel.executeDlg_isSuccess(false);
            return;
        }

        if (m_advCfg == null)
        {
            AdvDebug.LogWarning("m_advCfg == null");
            m_insertPanel.executeDlg_isSuccess(false);
            return;
        }

        // Insert display requires m_cfg_open in the config as well.
        if (m_advCfg.m_cfg_open == null)
        {
            AdvDebug.LogWarning("m_advCfg.m_cfg_open == null");
            m_insertPanel.executeDlg_isSuccess(false);
            return;
        }

        m_insertPanel.open(clickUrl);
        m_insertPanel.m_panelImg.sprite = sp;
        m_insertPanel.executeDlg_isSuccess(true);

        // 发送监控
        if (m_insertPanel.att_advRes.ad_data.Count == 0)
        {
            AdvDebug.LogWarning("m_insertPanel.att_advRes.ad_data.Count == 0");
            return;
        }

        if (m_insertPanel.att_advRes.ad_data[0].native_material.imp_monitor_url.Count == 0)
        {
            AdvDebug.LogWarning("m_insertPanel.att_advRes.ad_data[0].native_material.imp_monitor_url.Count == 0");
            return;
        }

        foreach (string it in m_insertPanel.att_advRes.ad_data[0].native_material.imp_monitor_url)
        {
            Instance.httpReq(it, "GET", "", Instance.getUa());
        }
    }

    private void impMonitor_insert(long resCode, string error, string content)
    {
        if (error != null || resCode != 200)
        {
            AdvDebug.LogWarning(error);
        }
    }

    /// <summary>
    /// Same sequence as the banner callback, applied to the infostream panel.
    /// </summary>
    private void getUrlImageSuccessCallback_infostream(bool isSuccess, Sprite sp, string clickUrl)
    {
        if (isSuccess == false)
        {
            AdvDebug.LogWarning("getUrlImageSuccessCallback_insert() : isSuccess is false");
            m_infostreamPanel.executeDlg_isSuccess(false);
            return;
        }

        if (m_infostreamPanel == null)
        {
            AdvDebug.LogWarning("m_infostreamPanel == null");
            m_infostreamPanel.executeDlg_isSuccess(false);
            return;
        }

        if (m_advCfg == null)
        {
            AdvDebug.LogWarning("m_advCfg == null");
            m_infostreamPanel.executeDlg_isSuccess(false);
            return;
        }

        // Infostream display also requires m_cfg_open in the config.
        if (m_advCfg.m_cfg_open == null)
        {
            AdvDebug.LogWarning("m_advCfg.m_cfg_open == null");
            m_infostreamPanel.executeDlg_isSuccess(false);
            return;
        }

        m_infostreamPanel.open(clickUrl);
        m_infostreamPanel.m_panelImg.sprite = sp;
        m_infostreamPanel.executeDlg_isSuccess(true);

        // 发送监控

        if (m_infostreamPanel.att_advRes.ad_data.Count == 0)
        {
            AdvDebug.LogWarning("m_infostreamPanel.att_advRes.ad_data.Count == 0");
            return;
        }

        if (m_infostreamPanel.att_advRes.ad_data[0].native_material.imp_monitor_url.Count == 0)
        {
            AdvDebug.LogWarning("m_infostreamPanel.att_advRes.ad_data[0].native_material.imp_monitor_url.Count == 0");
            return;
        }
        foreach (string it in m_infostreamPanel.att_advRes.ad_data[0].native_material.imp_monitor_url)
        {
            Instance.httpReq(it, "GET", "", Instance.getUa());
        }
    }

    private void impMonitor_infostream(long resCode, string error, string content)
    {
        if (error != null || resCode != 200)
        {
            AdvDebug.LogWarning(error);
        }
    }

    /// <summary>
    /// 类似 ANSI， UTF-8 里面会有几个特定的字节数 239，187，191，
    /// 用 UTF-8 读到 String 里面后，会把这几个字节数有9F4BBF EFBBBF 合成一个字 65279
    /// 用 UTF-8 写会加特定的 239 187 191 到 Byte 数组中。
    /// 这个几个特定字节数 而不影响实际内容的读写，但是会给字符串处理带来意外的结果
    /// 如Equal() , length() , subString() 
    /// 这里的类似 ANSI 是指，ANSI、Unicode、Unicode big endian、utf-8 without bom
    /// </summary>
    private static string GetUTF8StrAndRemoveSomeHeadInfo(byte[] buffer)
    {
        // A null buffer gives null rather than an empty string.
        if (buffer == null)
        {
            return null;
        }

        // Buffers of three bytes or fewer are decoded whole, without the BOM check.
        if (buffer.Length <= 3)
        {
            return UTF8Encoding.UTF8.GetString(buffer);
        }
        byte[] UTF8 = new byte[] { 239, 187, 191 };
        // A leading 239, 187, 191 is skipped by decoding from offset 3; for example {239, 187,
        // 191, 123, 125} gives "{}".
        if (buffer[0] == UTF8[0] && buffer[1] == UTF8[1] && buffer[2] == UTF8[2])
        {
            return (new UTF8Encoding(false)).GetString(buffer, 3, buffer.Length - 3);
        }
        return UTF8Encoding.UTF8.GetString(buffer);
    }

    // 读取 json 文件,文件内容以 utf-8 编码
    private string loadJsonFromFile(string fn)
    {
        // A missing file gives null, while an existing empty file gives an empty string.
        if (!File.Exists(fn))
        {
            AdvDebug.LogWarning("file is not exist of fn");
            return null;
        }

        StreamReader sr = new StreamReader(fn, Encoding.UTF8);
        String line;
        string retStr = string.Empty;
        while ((line = sr.ReadLine()) != null)
        {
            // Lines are joined without separators, so line breaks vanish; a JSON file is
            // unaffected unless a string value itself spans lines.
            retStr += line;
        }
        sr.Close();

        return retStr;
    }

    // 写入 json 文件,内容使用 utf-8 编码
    private bool saveJsonToFile(string fn, string jsonStr)
    {
        // 构造文件
        StreamWriter sw = new StreamWriter(fn, false, Encoding.UTF8);
        // The file is overwritten, not appended to, and WriteLine adds a line terminator after the
        // JSON. UTF-8 here writes a BOM, which GetUTF8StrAndRemoveSomeHeadInfo can strip on
        // reading.
        sw.WriteLine(jsonStr);
        sw.Close();

        // Returns true whenever no exception is thrown; a write failure surfaces as an exception,
        // not as false.
        return true;
    }

    // 获取网络信息
    private static NetworkInterface[] GetNetInfo()
    {
        // Returns every interface the system reports, including inactive ones.
        return NetworkInterface.GetAllNetworkInterfaces();
    }

    /// <summary>
    /// Builds an AdvCfg whose slot-id list starts with an empty entry, so that index 0 lines up
    /// with the enum-indexed lookup in getAdSlotidStr, and writes it as JSON to a fixed file path.
    /// </summary>
    private void genAdvCfgFileAsTemp()
    {
        AdvDef.AdvCfg advCfg = new AdvDef.AdvCfg();
        string[] typeStrArr = { "", "<AD_SLOT_ID_1>", "<AD_SLOT_ID_2>", "<AD_SLOT_ID_3>", "<AD_SLOT_ID_4>", "<AD_SLOT_ID_5>", "<AD_SLOT_ID_5>" };
        advCfg.m_typeStrList = new List<string>(typeStrArr);
        string content = JsonMapper.ToJson(advCfg);

        saveJsonToFile("D:/adv_cfg.txt", content);
    }

    /// <summary>
    /// Created at the end of Start; the *New browser methods, httpReq and deeplinkAndroid need it
    /// and must not run before then.
    /// </summary>
    AdvAndroidHelper m_advAndroidHelper = null;

    private void Awake()
    {
        // 将 Instance 设置为 FenroVioAdvSystem 脚本实例
        if (Instance != null)
        {
            // A duplicate instance returns here with its config, URL and slot ids never loaded.
            AdvDebug.LogError("Instance != null");
            return;
        }
        Instance = this;

        // Normal, warning and error output are all switched on.
        AdvDebug.satt_isDebugToConsole_normal = true;
        AdvDebug.satt_isDebugToConsole_warning = true;
        AdvDebug.satt_isDebugToConsole_error = true;

        // 加载 adv_cfg
        TextAsset sr = (TextAsset)Resources.Load("adv_cfg");
        // The config must exist as a TextAsset named adv_cfg in Resources and must parse, since
        // m_typeStrList and m_reqUrl are read from it immediately.
        m_advCfg = JsonMapper.ToObject<AdvDef.AdvCfg>(sr.text);

        // 计算出广告类型字符串
        m_adslotidStringArr = m_advCfg.m_typeStrList.ToArray();


        // 设置url
        m_url = m_advCfg.m_reqUrl;
    }


    // 初始化
    private void Start()
    {
        // 初始化
        // 初始化 m_userAgent 
        {
            // Creates the Java bridges before anything else, because getDeviceInfo in
            // coroGetRemoteIpAddress depends on m_ajo.
            initAndroidObj();

            // A hidden web view is created only to read the platform user agent; it is destroyed
            // again by destroyBrowser, which also leaves m_currentWebView null.
            GameObject gObj = Resources.Load("UniWebViewTemp") as GameObject;
            m_currentWebView = GameObject.Instantiate(gObj).GetComponent<UniWebView>();
            m_currentWebView.gameObject.SetActive(true);
            m_currentWebView.setIsShowOnStart(false);
            m_userAgent = m_currentWebView.GetUserAgent();
            // The user agent is passed to AsyncHttpHelper here and again after logging; the second
            // call sets the same value.
            FenroVioAdvSdk.Http.AsyncHttpHelper.SetUserAgent(m_userAgent);
            m_currentWebView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
            destroyBrowser();


            AdvDebug.Log(string.Format("user_agent : {0}", m_userAgent));
            FenroVioAdvSdk.Http.AsyncHttpHelper.SetUserAgent(m_userAgent);
        }

        // 所有广告 panel 都关闭
        for (int i = 0; i < this.transform.childCount; i++)
        {
            // Only direct children carrying an AdvPanelBase are closed, so every panel starts
            // hidden until an ad is shown.
            AdvPanelBase sp = this.transform.GetChild(i).gameObject.GetComponent<AdvPanelBase>();
            if (sp != null)
            {
                sp.close();
            }
        }

        // 创建安卓辅助对象
        m_advAndroidHelper = new AdvAndroidHelper();

        string tmpJsonStr = JsonMapper.ToJson(new AdvDef.yydataReq());

    }


    /// <summary>
    /// Distinguishes the focus event at launch from later returns from the background.
    /// </summary>
    bool m_isfistToFront = false;

    /// <summary>
    /// The first focus gain only sets the flag. Later ones log a return to the foreground, check
    /// the video panel timer and the browser flag, and clear the flag.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            if (m_isfistToFront == false)
            {
                m_isfistToFront = true;
            }
            else
            {
                // 应用从后台回到前台
                AdvDebug.Log("from back to front ...");

                // When no video is counting down and no open-ad target browser was just closed,
                // this only logs; no ad is started here.
                if ((m_videoPanel.getPlayTimeCd() == 0f) && (att_isJustCloseOpenAdvTargetBrowser == false))
                {
                    AdvDebug.Log("play open adv ...");
                }

                // The flag suppresses the branch above for one return to the foreground.
                if (att_isJustCloseOpenAdvTargetBrowser)
                {
                    att_isJustCloseOpenAdvTargetBrowser = false;
                }
            }
        }
    }


    /// <summary> 获取时间戳(秒级) </summary>
    public static long GetTimeStamp(bool isSecOrMsec = true)
    {
        // Time since the Unix epoch in UTC, so the result does not depend on the device time zone.
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);

        long ret;
        // Seconds by default, milliseconds when false is passed. Convert.ToInt64 rounds to the
        // nearest value rather than truncating, so 1.6 seconds becomes 2.
        if (isSecOrMsec)
        {
            ret = Convert.ToInt64(ts.TotalSeconds);
        }
        else
        {
            ret = Convert.ToInt64(ts.TotalMilliseconds);
        }

        return ret;
    }

}
