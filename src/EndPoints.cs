using UnityEngine;
/// <summary>
/// EndPoints provider.
/// </summary>
public static class EndPoints
{

    #region API_QA2

    /// <summary>
    /// Gets the url.
    /// </summary>
    /// <returns>The url.</returns>
    public static string Url()
    { return "http://172.16.0.60:8000/"; }
    #endregion

    #region Auth
    /// <summary>
    /// Gets the request login.
    /// </summary>
    /// <returns>The request login.</returns>
    public static string RequestLogin()
    { return "auth/login/"; }

    #endregion

}
