/*
 * Configures the AppsFlyer SDK once the component starts, setting the developer key and app ID
 * before initializing with that key and a callback object name.
 */
using UnityEngine;

public class AppsFlyerController : MonoBehaviour
{
    private const string APPS_FLYER_DEV_KEY = "YOUR_APPSFLYER_DEV_KEY";
    private const string IOS_APP_ID = "YOUR_IOS_APP_ID";
    private const string ANDROID_APP_ID = "YOUR_ANDROID_APP_ID";
    
    private void Start()
    {
        AppsFlyer.setAppsFlyerKey (APPS_FLYER_DEV_KEY);
        AppsFlyer.setAppID(ANDROID_APP_ID);
        AppsFlyer.init(APPS_FLYER_DEV_KEY, "AppsFlyerTrackerCallbacks");
    }
}
