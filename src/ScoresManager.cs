/*
 * Keeps one persistent manager that sends level scores to a leaderboard service through CBManager
 * and routes the service's answers to the main menu UI. Single-player levels 1 to 28 use
 * leaderboard IDs 1 to 28, and two-player levels use 29 to 56. CheckOfflineData walks the saved
 * best scores from a given level up to 56 and resubmits those marked unsent, along with any stored
 * offline score. SubmitScore keeps the last sent name, score and ID in static fields, and
 * OnLeaderboardSaveScore uses them to mark the matching PlayerPrefs entries once the service
 * confirms.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class ScoresManager : MonoBehaviour
{
    [NonSerialized]
    private static ScoresManager instance;
    [NonSerialized]
    private static string playerName;
    [NonSerialized]
    private static string playerScore;
    [NonSerialized]
    private static int desiredLeaderboardID;
    [NonSerialized]
    private static int currentLevel;
    [NonSerialized]
    private static bool submitScoresInUnityEditor = true;

    public ScoresManager() {}

    public static ScoresManager GetInstance() {
        return instance;
    }
	
	public virtual void OnEnable () {
        // Only the kept instance wires the service callbacks; Unity runs Awake before OnEnable, so
        // a duplicate that is being destroyed never replaces them.
        if (instance != this) return;
        CBManager.instance.OnLeaderboardLoaded = new CBManager.LeaderboardLoadedHandler(this.OnLeaderboardLoaded);
        CBManager.instance.OnLeaderboardHighscore = new CBManager.LeaderboardHighscoreHandler(this.OnLeaderboardGetHighscore);
        CBManager.instance.OnLeaderboardScore = new CBManager.LeaderboardScoreHandler(this.OnLeaderboardSaveScore);
        CBManager.instance.OnNewsLoaded = new CBManager.NewsLoadedHandler(this.OnNewsLoaded);
	}
	
	public virtual void Awake () {
        // A second copy, such as one in a reloaded scene, destroys itself so the first keeps its
        // state and callbacks.
        if (instance != null && instance != this){
            UnityEngine.Object.Destroy(gameObject);
        }
        else{
            instance = this;
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
            currentLevel = 1;
        }
	}

    public static void LoadNews() {
        CBManager.instance.LoadNews(1, 1);
    }

    public static void LoadTopScores(int _level, int _numPlayers) {
        // Two-player boards are offset by 28, so level 3 for two players loads leaderboard 31.
        if (_numPlayers == 1)
            CBManager.instance.LoadLeaderboard(_level);
        else
            CBManager.instance.LoadLeaderboard((28 + _level));    
    }
    
    public static void CheckOfflineData(int desiredLevel) {
        currentLevel = desiredLevel;
        int numPlayers;

        // IDs above 28 map back to the two-player version of a level: 33 reads the keys for level
        // 5 with the 2P suffix.
        if (desiredLevel <= 28)
            numPlayers = 1;
        else {
            numPlayers = 2;
            desiredLevel -= 28;
        }

        string levelAsString = string.Empty;
        // Pads to two digits so keys look like Level_05_bestScore1P.
        if (desiredLevel < 10)
            levelAsString = "0" + desiredLevel;
        else
            levelAsString = desiredLevel.ToString();
    
        if (PlayerPrefs.HasKey("Level_" + levelAsString + "_bestScore" + numPlayers + "P")){
            if (PlayerPrefs.GetString("Level_" + levelAsString + "_submitted" + numPlayers + "P") == "no") {
                instance.StartCoroutine(
                    SubmitScore(PlayerPrefs.GetString("Level_" + levelAsString + "_bestScoreName" + numPlayers + "P"),
                        PlayerPrefs.GetInt("Level_" + levelAsString + "_bestScore" + numPlayers + "P"),
                        desiredLevel,
                        numPlayers)
                );
            
                // Each branch moves on to the next level and recurses until currentLevel passes
                // 56, so a call from level 1 walks every board.
                currentLevel++;
        
                if (currentLevel <= 56)
                    CheckOfflineData(currentLevel);
            }
            else{
                currentLevel++;
        
                if (currentLevel <= 56)
                    CheckOfflineData(currentLevel);
            }
        }
        else{
            currentLevel++;
        
            if (currentLevel <= 56)
                CheckOfflineData(currentLevel);
        }

        if (PlayerPrefs.HasKey("offlineData_Score")) {
            instance.StartCoroutine(
                SubmitScore(PlayerPrefs.GetString("offlineData_Name"),
                    PlayerPrefs.GetInt("offlineData_Score"),
                    PlayerPrefs.GetInt("offlineData_Level"),
                    PlayerPrefs.GetInt("offlineData_numPlayers"))
            );
        }
    }
    	
    /// <summary>
    /// StartCoroutine runs this up to its yield at once, so the score is sent before StartCoroutine
    /// returns, and a later submit overwrites the stored name, score and ID.
    /// </summary>
    public static IEnumerator SubmitScore(string name, int score, int level, int numPlayers){
        playerName = name;
        playerScore = score.ToString();

        if (numPlayers == 1)
            desiredLeaderboardID = level;
        else
            desiredLeaderboardID = 28 + level;

        CBManager.instance.LeaderboardScore(desiredLeaderboardID, playerScore, playerName);
        yield return null;
    }
	
	public virtual void OnLeaderboardLoaded(CBLeaderboard leaderboard, string error) {
        CBManager.instance.LeaderboardHighscore(leaderboard, CBLeaderboardInterval.ALLTIME , 1);
	}
	
    // The answer to the last score sent: only then is it marked submitted, or taken out of the offline data.
    public virtual void OnLeaderboardSaveScore(bool success, string error) {
        if (success) {
            // Undoes the 28 offset: ID 33 gives two players and the key prefix Level_05.
            int numPlayers = (desiredLeaderboardID > 28) ? 2 : 1;
            string level = "Level_" + (desiredLeaderboardID - 28 * (numPlayers - 1)).ToString("00");
            // The saved best score is compared as text with the sent score, so only a matching
            // save is marked as sent.
            if (PlayerPrefs.GetInt(level + "_bestScore" + numPlayers + "P").ToString() == playerScore)
                PlayerPrefs.SetString(level + "_submitted" + numPlayers + "P", "yes");
            if (PlayerPrefs.GetInt("offlineData_Score").ToString() == playerScore) {
                PlayerPrefs.DeleteKey("offlineData_Name");
                PlayerPrefs.DeleteKey("offlineData_Score");
                PlayerPrefs.DeleteKey("offlineData_Level");
            }
        }
    }

    public virtual void OnLeaderboardGetHighscore(CBLeaderboardScore [] scores, int count, int pagesCount, string error) {
        MainMenu_UiControl mainMenuScript = (MainMenu_UiControl) GameObject.Find("MENU").GetComponent("MainMenu_UiControl");
        // The ID of the first returned score tells the menu which board to show; no scores shows
        // the empty view.
        if (count != 0)
            StartCoroutine(mainMenuScript.ShowScores((int) scores[0].idLeaderboard, scores, error));
        else
            StartCoroutine(mainMenuScript.ShowEmptyScores());
    }

    public virtual void OnNewsLoaded(CBNews [] list, int recordsCount, int pagesCount, string error) {
        // News is shown only when there is no error and at least one record, and then only the
        // first message.
        if ((error == null) || (error == string.Empty))
            if (recordsCount != 0) {
                MainMenu_UiControl mainMenuScript = (MainMenu_UiControl) GameObject.Find("MENU").GetComponent("MainMenu_UiControl");
                mainMenuScript.ShowNews(list[0].message);
            }
    }

} //class ScoresManager
