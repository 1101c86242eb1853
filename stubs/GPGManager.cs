// Stand-in for GPGManager (Google Play Games sign-in and achievements): there is no sign-in service, so never signed in; achievements are recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GPGManager : MonoBehaviour
{
    public delegate void onSignInFailedListener(string error);
    public delegate void onSignOutCompleteListener();

    public static event onSignInFailedListener SignInFailed;
    public static event onSignOutCompleteListener SignOutComplete;

    // What was asked for, in order, e.g. "unlock ID" or "increment ID 1".
    public static readonly List<string> achievements = new List<string>();

    public bool IsSignedIn() { return false; }
    public bool IsConnected() { return false; }
    public void ConnectToGooglePlayGames() { }

    public void SignIn()
    {
        if (SignInFailed != null) SignInFailed("No Google Play Games service");
    }

    public void SignOut()
    {
        if (SignOutComplete != null) SignOutComplete();
    }

    public void ShowAchievements() { }
    public void UnlockAchievement(string id) { achievements.Add("unlock " + id); }
    public void IncrementAchievement(string id, int steps) { achievements.Add("increment " + id + " " + steps); }
}
