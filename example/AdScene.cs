// The ad SDK's scene: FenroVioAdvSystem with its panels from a prefab, the stand-in ad server started
// and reached through the proxy setting, and the `ad TYPE` command calling startPlayAdv; `ad browser`,
// `ad html` and `ad js` call openBrower, openHtmlInBrowser and runJs.
using System;
using AdvancePackage;
using StandIn;
using UnityEngine;

public static class AdScene
{
    private static AdServer sm_server;

    public static void Start()
    {
        sm_server = new AdServer();
        // The proxy port is whatever AdServer.Start returns, so the variable is valid only once
        // the server is running.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + sm_server.Start());
        Scenes.LayOutAds();
        Commands.Ad = Play;
        Commands.RealTime = true;
    }

    public static void Stop()
    {
        // Disposing and nulling makes a second Stop do nothing.
        if (sm_server != null)
        {
            sm_server.Dispose();
            sm_server = null;
        }
    }

    private static void Play(string type)
    {
        FenroVioAdvSystem ads = FenroVioAdvSystem.Instance;
        RectTransform rect = (RectTransform)ads.transform;
        switch (type)
        {
            case "browser":
                ads.openBrower("http://ad-server.example/landing", rect);
                return;
            case "html":
                ads.openHtmlInBrowser("<html><body>ad</body></html>", rect);
                return;
            case "js":
                ads.runJs("document.title", rect);
                return;
        }
        AdvDef.AdvType advType;
        // Any other word names an ad type: "ad X" is parsed as "e_X", case-sensitively, and an
        // unknown word only prints a message.
        if (!Enum.TryParse("e_" + type, out advType))
        {
            Console.WriteLine("unknown command: ad " + type);
            return;
        }
        ads.startPlayAdv(advType,
            (isSuccess) => Console.WriteLine("ad " + type + " success: " + isSuccess),
            (isAuto) => Console.WriteLine("ad " + type + " ended, auto: " + isAuto));
    }
}
