/*
 * Stand-in for the GoogleMobileAd ad plugin (not the plugin itself): no ad network is reached.
 * Loading makes an interstitial ready at once; showing one prints that it shows and uses it up.
 */
public class GoogleMobileAd
{
    public static bool IsInterstitialReady { get; private set; }

    public static void LoadInterstitialAd()
    {
        IsInterstitialReady = true;
    }

    public static void ShowInterstitialAd()
    {
        if (!IsInterstitialReady) return;
        IsInterstitialReady = false;
        System.Console.WriteLine("ad: interstitial shown");
    }
}
