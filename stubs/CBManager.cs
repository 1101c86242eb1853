// Stand-in for CBManager (the online leaderboard and news service): a small working replacement, in memory; answers come at once.
using System;
using System.Collections.Generic;
using System.Globalization;

public class CBLeaderboard
{
    public int id;
}

public class CBUser
{
    public string username;
}

public class CBLeaderboardScore
{
    public int idLeaderboard;
    public CBUser user;
    public string score;
}

public class CBNews
{
    public string message;
}

public enum CBLeaderboardInterval { ALLTIME }

public class CBManager
{
    public delegate void LeaderboardLoadedHandler(CBLeaderboard leaderboard, string error);
    public delegate void LeaderboardHighscoreHandler(CBLeaderboardScore[] scores, int count, int pagesCount, string error);
    public delegate void LeaderboardScoreHandler(bool success, string error);
    public delegate void NewsLoadedHandler(CBNews[] list, int recordsCount, int pagesCount, string error);

    public static CBManager instance = new CBManager();

    public LeaderboardLoadedHandler OnLeaderboardLoaded;
    public LeaderboardHighscoreHandler OnLeaderboardHighscore;
    public LeaderboardScoreHandler OnLeaderboardScore;
    public NewsLoadedHandler OnNewsLoaded;

    public Dictionary<int, List<CBLeaderboardScore>> boards = new Dictionary<int, List<CBLeaderboardScore>>();
    public List<string> news = new List<string>();
    // A test's own: while set, every score sent fails with this error and is not stored.
    public string error;

    public void LeaderboardScore(int leaderboardId, string score, string userName)
    {
        if (error != null)
        {
            if (OnLeaderboardScore != null) OnLeaderboardScore(false, error);
            return;
        }
        List<CBLeaderboardScore> board;
        if (!boards.TryGetValue(leaderboardId, out board))
        {
            board = new List<CBLeaderboardScore>();
            boards[leaderboardId] = board;
        }
        board.Add(new CBLeaderboardScore { idLeaderboard = leaderboardId, user = new CBUser { username = userName }, score = score });
        if (OnLeaderboardScore != null) OnLeaderboardScore(true, null);
    }

    public void LoadLeaderboard(int id)
    {
        if (OnLeaderboardLoaded != null) OnLeaderboardLoaded(new CBLeaderboard { id = id }, null);
    }

    // The board's scores, best (lowest time) first.
    public void LeaderboardHighscore(CBLeaderboard board, CBLeaderboardInterval interval, int page)
    {
        List<CBLeaderboardScore> stored;
        // The interval and page arguments are ignored: every stored score comes back at once as a
        // single page. Scores are sorted as integers, ascending, and unparsable scores count as
        // int.MaxValue, so they come last.
        List<CBLeaderboardScore> sorted = boards.TryGetValue(board.id, out stored) ? new List<CBLeaderboardScore>(stored) : new List<CBLeaderboardScore>();
        sorted.Sort((a, b) => TimeOf(a).CompareTo(TimeOf(b)));
        if (OnLeaderboardHighscore != null) OnLeaderboardHighscore(sorted.ToArray(), sorted.Count, 1, null);
    }

    public void LoadNews(int page, int perPage)
    {
        CBNews[] list = news.ConvertAll(m => new CBNews { message = m }).ToArray();
        if (OnNewsLoaded != null) OnNewsLoaded(list, list.Length, 1, null);
    }

    static int TimeOf(CBLeaderboardScore s)
    {
        int time;
        return int.TryParse(s.score, NumberStyles.Integer, CultureInfo.InvariantCulture, out time) ? time : int.MaxValue;
    }
}
