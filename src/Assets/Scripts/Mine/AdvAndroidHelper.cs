/*
 * Passes ad page loads, deep links and HTTP requests to one Java object made in the constructor,
 * calling Java methods of the same names. Before each ad call, the ad data is turned into a JSON
 * string with LitJson. Each call also gets a new proxy that wraps the caller's listener. When Java
 * calls a method on a proxy, the proxy hands the same arguments straight to its listener, so
 * callbacks for different requests stay apart.
 */
using LitJson;
using UnityEngine;

namespace MiscAndTools
{
    /// <summary>
    /// 安卓辅助 : 把 webview、deeplink、监控请求交给 java 层 (u3d.u3dsupport.AdvAndroidHelper) 处理，
    /// java 的回调通过代理对象 (AndroidJavaProxy) 转给 IAdListener / IHttpListener
    /// 广告数据以 json 字符串传给 java
    /// </summary>
    public class AdvAndroidHelper
    {
        // 广告页面 (webview / deeplink) 的回调
        public interface IAdListener
        {
            void onLoad(bool isOk);
            void onClick(int dx, int dy, int ux, int uy);
            void onDownloadStart();
            void onDownloadEnd();
            void onInstall();
            void onClose();
        }

        // http 请求的回调
        public interface IHttpListener
        {
            void onResult(int code, string data, string errMsg);
        }

        /// <summary>
        /// Holds the Java instance for this helper's whole life; all four requests go through it.
        /// </summary>
        private AndroidJavaObject m_ajo = null;

        public AdvAndroidHelper()
        {
            m_ajo = new AndroidJavaObject("u3d.u3dsupport.AdvAndroidHelper");
        }

        // 用 webview 打开网址
        public void loadWebViewNew(string url, string ua, IAdListener listener, AdvDef.AdvRes advRes)
        {
            // The proxy is made per call, so this request's callbacks reach only the listener
            // passed here. A null listener is stored as is and fails only when Java calls back.
            m_ajo.Call("loadWebViewNew", url, ua, new AdListenerProxy(listener), JsonMapper.ToJson(advRes));
        }

        // 用 webview 打开 html 内容
        public void loadWebViewHTMLNew(string html, string ua, IAdListener listener, AdvDef.AdvRes advRes)
        {
            m_ajo.Call("loadWebViewHTMLNew", html, ua, new AdListenerProxy(listener), JsonMapper.ToJson(advRes));
        }

        // http 请求 (监控上报)
        public void doHttp(string url, string method, string body, string ua, IHttpListener listener)
        {
            // Unlike the other three calls, no ad data is sent here: only the request fields, the
            // user agent and the proxy.
            m_ajo.Call("doHttp", url, method, body, ua, new HttpListenerProxy(listener));
        }

        // deeplink : 失败时打开 targetUrl，成功/失败分别上报 okMonitors/failMonitors (';' 分隔)
        public void deepLinkReq(string dplink, string targetUrl, string okMonitors, string failMonitors, IAdListener listener, AdvDef.AdvRes advRes)
        {
            m_ajo.Call("deepLinkReq", dplink, targetUrl, okMonitors, failMonitors, new AdListenerProxy(listener), JsonMapper.ToJson(advRes));
        }

        // java 层 IAdListener 的代理
        private class AdListenerProxy : AndroidJavaProxy
        {
            private IAdListener m_listener;

            /// <summary>
            /// The string names the Java interface this proxy implements. Its method names must
            /// match that interface, since Java callbacks are matched to C# methods by name.
            /// </summary>
            public AdListenerProxy(IAdListener listener) : base("u3d.u3dsupport.AdvAndroidHelper$IAdListener")
            {
                m_listener = listener;
            }

            public void onLoad(bool isOk)
            {
                m_listener.onLoad(isOk);
            }

            public void onClick(int dx, int dy, int ux, int uy)
            {
                m_listener.onClick(dx, dy, ux, uy);
            }

            public void onDownloadStart()
            {
                m_listener.onDownloadStart();
            }

            public void onDownloadEnd()
            {
                m_listener.onDownloadEnd();
            }

            public void onInstall()
            {
                m_listener.onInstall();
            }

            public void onClose()
            {
                m_listener.onClose();
            }
        }

        // java 层 IHttpListener 的代理
        private class HttpListenerProxy : AndroidJavaProxy
        {
            private IHttpListener m_listener;

            public HttpListenerProxy(IHttpListener listener) : base("u3d.u3dsupport.AdvAndroidHelper$IHttpListener")
            {
                m_listener = listener;
            }

            /// <summary>
            /// Passes the status code, the body and the error text through unchanged.
            /// </summary>
            public void onResult(int code, string data, string errMsg)
            {
                m_listener.onResult(code, data, errMsg);
            }
        }
    }
}
