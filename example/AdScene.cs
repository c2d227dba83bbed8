// The ad SDK's scene: FenroVioAdvSystem with its panels from a prefab, the stand-in ad server started
// and reached through the proxy setting, and the `ad TYPE` command calling startPlayAdv.
using System;
using AdvancePackage;
using StandIn;

public static class AdScene
{
    private static AdServer sm_server;

    public static void Start()
    {
        sm_server = new AdServer();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + sm_server.Start());
        Scenes.LayOutAds();
        Commands.Ad = Play;
        Commands.RealTime = true;
    }

    public static void Stop()
    {
        if (sm_server != null)
        {
            sm_server.Dispose();
            sm_server = null;
        }
    }

    private static void Play(string type)
    {
        AdvDef.AdvType advType = (AdvDef.AdvType)Enum.Parse(typeof(AdvDef.AdvType), "e_" + type);
        FenroVioAdvSystem.Instance.startPlayAdv(advType,
            (isSuccess) => Console.WriteLine("ad " + type + " success: " + isSuccess),
            (isAuto) => Console.WriteLine("ad " + type + " ended, auto: " + isAuto));
    }
}
