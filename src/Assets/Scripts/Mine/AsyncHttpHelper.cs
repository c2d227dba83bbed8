namespace FenroVioAdvSdk.Http
{
    /// <summary>
    /// 广告 sdk 的 http 辅助，保存发请求时使用的 user agent
    /// </summary>
    public static class AsyncHttpHelper
    {
        // 发请求时使用的 user agent (来自 webview)
        public static string sm_ua = string.Empty;

        public static void SetUserAgent(string ua)
        {
            sm_ua = ua;
        }
    }
}
