// Stand-in for the Google Play Games plugin (old 0.10 API): a sign-in service that never signs in here.
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        static PlayGamesPlatform instance;
        static PlayGamesClientConfiguration configuration;

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            PlayGamesPlatform.configuration = configuration;
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        // No user is signed in, so there is no leaderboard to show.
        public void ShowLeaderboardUI()
        {
        }
    }
}
