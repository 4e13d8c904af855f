// Stand-in for Google Play Games' PlayGamesPlatform: keeps the best score per leaderboard and shows it.
using System;
using System.Collections.Generic;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        private Dictionary<string, long> mBest = new Dictionary<string, long>();

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            long best;
            if (!mBest.TryGetValue(board, out best) || score > best)
                mBest[board] = best = score;
            Console.WriteLine("[PlayGames] ReportScore " + score + " to " + board + " (best " + best + ")");
            // Calls back at once, always with true; Play Games answers later, and may report
            // failure.
            callback(true);
        }

        public void ShowLeaderboardUI(string board)
        {
            long best;
            Console.WriteLine("[PlayGames] leaderboard " + board + ": "
                + (mBest.TryGetValue(board, out best) ? "best " + best : "no score yet"));
        }
    }
}
