// Stand-in for SDKMgr, the game's wrapper of the platform SDK (PlatformSdkMgrName): the carriers'
// billing, interstitial ads, channel login/exit and the "more games" page. No such service exists here:
// - Pay ALWAYS answers unpaid: it calls the callback at once, on the calling thread, with the same id and false.
// - Only a test's own code may make it answer paid, by setting SDKMgr.TestAnswerPaid = true. Nothing in the host, the
//   game, the prefabs or any setting/command sets it; it is a plain static flag, false at start.
// - Ads, logout and more games only Debug.Log what was asked. GetVersion returns "1.0".
using UnityEngine;

namespace PlatformSdkMgrName
{
    /// <summary>Billing result: the pay id that was asked and whether it was paid.</summary>
    public delegate void PayCallback(string strID, bool bSucc);
}

public class SDKMgr
{
    private static readonly SDKMgr _instance = new SDKMgr();
    public static SDKMgr Instance { get { return _instance; } }

    /// <summary>For tests only: when true, Pay answers paid (except for the invalid id "NA"/empty). Default false.</summary>
    public static bool TestAnswerPaid { get; set; }

    private SDKMgr() { }

    public void InitSanWangSDK() { Debug.Log("SDKMgr.InitSanWangSDK"); }

    public void InitOtherSDK() { Debug.Log("SDKMgr.InitOtherSDK"); }

    public void Pay(string payId, PlatformSdkMgrName.PayCallback callback)
    {
        bool paid = TestAnswerPaid && !string.IsNullOrEmpty(payId) && payId != "NA";
        Debug.Log("SDKMgr.Pay(" + payId + "): " + (paid ? "paid" : "unpaid"));
        if (callback != null) callback(payId, paid);
    }

    public void ShowScreenAds() { Debug.Log("SDKMgr.ShowScreenAds"); }

    public void Logout() { Debug.Log("SDKMgr.Logout"); }

    public void MoreGame() { Debug.Log("SDKMgr.MoreGame"); }

    public string GetVersion() { return "1.0"; }
}
