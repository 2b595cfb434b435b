/*
 * Sets up the Google Play Games platform when the object wakes, signs the player in, and reports
 * five scores taken from both player managers and other managers to leaderboards before opening
 * the leaderboard screen. ShowLeaderboard and AuthenticateUser work as a pair: when not signed in,
 * authentication runs with a flag so a successful sign-in re-enters ShowLeaderboard, which then
 * posts scores and shows the UI.
 */
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GooglePlayManager : MonoBehaviour
{
    /// <summary>
    /// Set to true only on successful sign-in and never reset to false here.
    /// </summary>
    public bool isUserAuthenticated = false;
    void Awake()
    {
        // Create client configuration
        var config = new PlayGamesClientConfiguration.Builder()
            .Build();

        // Initialize and activate the platform
        PlayGamesPlatform.InitializeInstance(config);

        // Disable debugging output
        PlayGamesPlatform.DebugLogEnabled = false;

        // Activate comes after InitializeInstance so that the Social calls below go to Play Games
        // with this configuration.
        PlayGamesPlatform.Activate();
    }

    private void Start()
    {
    }

    public void AuthenticateUser(bool showLeaderboardAfterAuth = false)
    {
        Social.localUser.Authenticate(success =>
        {
            if (success)
            {
                isUserAuthenticated = true;
                if(showLeaderboardAfterAuth)
                {
                    ShowLeaderboard();
                }

                PlayerPrefs.SetInt("isUserCancelledLogin", 0);
            }
            else
            {
                // A failed sign-in is stored as 1; a later success clears it back to 0.
                PlayerPrefs.SetInt("isUserCancelledLogin", 1);

            }
        });
    }

    public void PostScores()
    {
        // Each player's kills are cast to int and then added.
        int score = (int)GameManager.instance.leftPlayerManager.stat.killsCount + (int)GameManager.instance.rightPlayerManager.stat.killsCount; // Number of kills

        Social.ReportScore(score, "LEADERBOARD_KILLS_ID", success =>
        {
        });

       // Takes the larger of the two players' highest damage, then truncates it for reporting,
       // e.g. 120.7 and 98.2 report 120.
       float highestDamage = GameManager.instance.leftPlayerManager.stat.highestDamage; // get the higher damage

        if (GameManager.instance.rightPlayerManager.stat.highestDamage > highestDamage)
        {
            highestDamage = GameManager.instance.rightPlayerManager.stat.highestDamage;
        }
        Social.ReportScore((long)highestDamage, "LEADERBOARD_HIGHEST_DAMAGE_ID", success =>
        {
        });

        DailyDungeon dd = GameManager.instance.dailyDungeonManager.GetById(1); // Trails of terror

        // Reports how many times the hard mode of this dungeon was completed.
        Social.ReportScore(dd.timesCompletedHard, "LEADERBOARD_TRIAL_OF_TERROR_WAVES_ID", success =>
        {
        });

        float highestLevel = GameManager.instance.leftPlayerManager.stat.level; // get the highest level
        if (GameManager.instance.rightPlayerManager.stat.level > highestLevel)
        {
            highestLevel = GameManager.instance.rightPlayerManager.stat.level;
        }
        Social.ReportScore((int)highestLevel, "LEADERBOARD_HIGHEST_LEVEL_ID", success =>
        {
        });


        int gsScore = GameManager.instance.characterSheetManager.GetGearScoreForLeft() + GameManager.instance.characterSheetManager.GetGearScoreForRight(); 
        Social.ReportScore(gsScore, "LEADERBOARD_GEAR_SCORE_ID", success =>
        {
        });
    }

    public void ShowLeaderboard()
    {
        if(isUserAuthenticated)
        {
            PostScores();

            PlayGamesPlatform.Instance.ShowLeaderboardUI();
        }
        else
        {
            // On success the flag makes the callback call ShowLeaderboard again, which now passes
            // the check.
            AuthenticateUser(true);
        }
    }

}
