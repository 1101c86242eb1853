using System;
using System.Collections;
using UnityEngine;

// The Scoreoid variant of ScoresManager, started while MainMenu_UiControl.useScoreoid: it hands on to ScoresManager.
[Serializable]
public class ScoresManager_SO : MonoBehaviour
{
    public static IEnumerator CheckOfflineData(bool showMessages) {
        ScoresManager.CheckOfflineData(1);
        yield break;
    }

    public static IEnumerator LoadTopScores(int _level, int _numPlayers) {
        ScoresManager.LoadTopScores(_level, _numPlayers);
        yield break;
    }
}
