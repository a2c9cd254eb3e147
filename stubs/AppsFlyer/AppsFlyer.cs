// Stand-in for the AppsFlyer analytics SDK: records the key, app id and callback object it is given; sends nothing.
public static class AppsFlyer
{
    public static string appsFlyerKey { get; private set; }
    public static string appID { get; private set; }
    public static string callbackObjectName { get; private set; }
    public static bool initialized { get; private set; }

    public static void setAppsFlyerKey(string key) { appsFlyerKey = key; }

    public static void setAppID(string appleAppId) { appID = appleAppId; }

    public static void init(string devKey, string callbackObject)
    {
        appsFlyerKey = devKey;
        callbackObjectName = callbackObject;
        initialized = true;
    }
}
