// Stand-in for the UniWebView plug-in (the maker's modified copy): a web view with no browser behind it.
//
// It keeps what it was asked to load (a URL or an HTML string) and raises the page events as a page that
// loads at once would: OnPageStarted on the next frame, OnPageFinished (status 200) on the frame after.
// There is no script engine, so AddJavaScript and EvaluateJavaScript answer, on the next frame, with
// resultCode "-1" (the script was not run). Show, Hide and the script calls are written to the log.
using System;
using StandIn;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
    public delegate void PageStartedDelegate(UniWebView webView, string url);
    public delegate void PageFinishedDelegate(UniWebView webView, int statusCode, string url);
    public delegate void PageErrorReceivedDelegate(UniWebView webView, int errorCode, string errorMessage);

    // Called when the page closes the view from inside (the maker's addition).
    public delegate void DlgOnInternalClose();

    public event PageStartedDelegate OnPageStarted;
    public event PageFinishedDelegate OnPageFinished;
    public event PageErrorReceivedDelegate OnPageErrorReceived;

    // Loaded when the view starts.
    public string urlOnStart;

    public DlgOnInternalClose att_onInternalCloseDlg { get; set; }
    public RectTransform ReferenceRectTransform { get; set; }

    private bool m_isShowOnStart = true;
    // What the view holds: the page's URL and, for an HTML string, its text.
    private string m_url;
    private string m_html;

    public void setIsShowOnStart(bool isShow)
    {
        m_isShowOnStart = isShow;
    }

    // The user agent of the phone's web view.
    public string GetUserAgent()
    {
        return "Mozilla/5.0 (Linux; Android 8.0.0; SM-C9000 Build/R16NW; wv) AppleWebKit/537.36 (KHTML, like Gecko) Version/4.0 Chrome/67.0.3396.87 Mobile Safari/537.36";
    }

    // No cache and no cookies are kept, so there is nothing to clear.
    public void CleanCache()
    {
    }

    public static void ClearCookies()
    {
    }

    // No page follows a link here, so no scheme is ever met.
    public void AddUrlScheme(string scheme)
    {
    }

    public bool Show(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null)
    {
        return SetShowing(true);
    }

    public bool Hide(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f, Action completionHandler = null)
    {
        return SetShowing(false);
    }

    public void LoadHTMLString(string htmlString, string baseUrl, bool skipEncoding = false)
    {
        m_html = htmlString;
        Load(baseUrl);
    }

    public void AddJavaScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler = null)
    {
        Debug.Log("UniWebView adds JavaScript : " + jsString);
        AnswerScript(completionHandler);
    }

    public void EvaluateJavaScript(string jsString, Action<UniWebViewNativeResultPayload> completionHandler = null)
    {
        Debug.Log("UniWebView runs JavaScript : " + jsString);
        AnswerScript(completionHandler);
    }

    private void Start()
    {
        if (m_isShowOnStart)
        {
            Show();
        }
        if (!string.IsNullOrEmpty(urlOnStart))
        {
            m_html = null;
            Load(urlOnStart);
        }
    }

    private bool SetShowing(bool isShow)
    {
        Debug.Log("UniWebView " + (isShow ? "shown" : "hidden") + (m_url != null ? " : " + m_url : ""));
        return true;
    }

    private void Load(string url)
    {
        m_url = url;
        Debug.Log("UniWebView loads " + (m_html != null ? "HTML at " : "") + url);
        Host.Later(() =>
        {
            if (this == null || m_url != url)
            {
                return;
            }
            if (OnPageStarted != null)
            {
                OnPageStarted(this, url);
            }
            Host.Later(() =>
            {
                if (this != null && m_url == url && OnPageFinished != null)
                {
                    OnPageFinished(this, 200, url);
                }
            });
        });
    }

    private void AnswerScript(Action<UniWebViewNativeResultPayload> completionHandler)
    {
        UniWebViewNativeResultPayload payload = new UniWebViewNativeResultPayload();
        payload.resultCode = "-1";
        Host.Later(() => completionHandler(payload));
    }
}

// The answer to a call into the page: "0" means the script ran.
public class UniWebViewNativeResultPayload
{
    public string resultCode;
}

public enum UniWebViewTransitionEdge
{
    None,
}
