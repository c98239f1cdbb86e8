// Stand-in for the Facebook sign-in and posting service (not rebuilt): the user accepts every
// sign-in, the logout view is only shown (the user stays signed in), and a post of a file in
// persistentDataPath is printed instead of sent.
using System;
using System.IO;
using UnityEngine;

public class FBAdaptor
{
    public delegate void SuccessEvent();
    public delegate void FailureEvent(string error);

    public static SuccessEvent OnLoginSuccess;
    public static SuccessEvent OnPostSuccess;
    public static SuccessEvent OnLogout;
    public static FailureEvent OnPostFailure;
    public static FailureEvent OnLogoutFailure;

    private static bool loggedIn;

    public static void Configure(string appId, string urlSuffix) { }

    public static bool IsUserLoggedIn() { return loggedIn; }

    public static void ShowLoginButton()
    {
        loggedIn = true;
        Console.WriteLine("[facebook] signed in");
        if (OnLoginSuccess != null) OnLoginSuccess();
    }

    public static void ShowLogoutView()
    {
        Console.WriteLine("[facebook] logout view shown");
    }

    public static void HideLoginButton() { }

    public static void PostPhotoToFB(string file, string message)
    {
        string path = Path.Combine(Application.persistentDataPath, file);
        if (!File.Exists(path))
        {
            if (OnPostFailure != null) OnPostFailure("no such file: " + path);
            return;
        }
        Console.WriteLine("[facebook] posted {0} with message: {1}", path, message);
        if (OnPostSuccess != null) OnPostSuccess();
    }
}
