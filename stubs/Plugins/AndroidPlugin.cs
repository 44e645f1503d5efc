// Stands in for the Android sign-in and report SDK, which is not rebuilt: each call is logged and
// nobody signs in, so sdkUid and sdkToken stay empty.
using UnityEngine;

public class AndroidPlugin
{
    public static string sdkUid = "";
    public static string sdkToken = "";

    public static void sdkLogin()
    {
        Debug.Log("AndroidPlugin.sdkLogin");
    }

    public static void sdkFacebook()
    {
        Debug.Log("AndroidPlugin.sdkFacebook");
    }

    public static void sdkFacebookGround()
    {
        Debug.Log("AndroidPlugin.sdkFacebookGround");
    }

    public static void sdkHelpShift()
    {
        Debug.Log("AndroidPlugin.sdkHelpShift");
    }

    public static void reportSdk(string reportname, string token, string arg1, string arg2, string arg3)
    {
        Debug.Log(string.Join(" ", "AndroidPlugin.reportSdk", reportname, token, arg1, arg2, arg3));
    }
}
