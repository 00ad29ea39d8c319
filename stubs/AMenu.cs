// Stand-in for the ad and coin-shop service (not on these machines): it shows no ad and sells
// nothing; each call writes one line naming what would have been shown.
using UnityEngine;

public class AMenu
{
    public static AMenu mInstance;

    // Made once; it outlives scene loads.
    public static void CreateInstance()
    {
        if (mInstance == null)
            mInstance = new AMenu();
    }

    public void showCoinIcon()
    {
        Debug.Log("[ad service] coin icon would be shown");
    }

    public void hideCoinIcon()
    {
        Debug.Log("[ad service] coin icon would be hidden");
    }

    public void showRateAd(int kind)
    {
        Debug.Log("[ad service] ad " + kind + " would be shown");
    }
}
