// Stand-in for the ad service AdsManager: shows no ad and writes each request to the log.
using System;
using System.Runtime.CompilerServices;

public class AdsManager
{
    public static AdsManager Instance = new AdsManager();

    void Ask([CallerMemberName] string request = "") => Console.Error.WriteLine("ad: " + request);

    public void showBanner() => Ask();
    public void hideBanner() => Ask();
    public void showBanner1() => Ask();
    public void hideBanner1() => Ask();
    public void ShowInterstitail() => Ask();
    public void Levelcomplete() => Ask();
    public void levelcomp() => Ask();
    public void levelfailed() => Ask();
}
