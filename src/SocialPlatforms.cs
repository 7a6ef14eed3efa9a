using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Handles game center connection, achievements and leaderboards
/// </summary>
public class SocialPlatforms : MonoBehaviour
{
    #region public class SocialSession
    /// <summary>
    /// Keeps the pending request across the asynchronous sign-in. One instance is shared through
    /// the static field.
    /// </summary>
    public class SocialSession
    {
        int toDo;
        bool authenticating;
        public SocialSession (SocialPlatforms p)
        {
            platform=p;
        }
		
        /// <summary>
        /// try to authenticate and after that we display the dialog doAfter
        /// </summary>
        /// <param name='doAfter'>
        /// 0 for achievements
        /// X for leaderboard X-1
        /// </param>
        public void Authenticate (int doAfter)
        {
            // While a sign-in is in progress, further calls are ignored. This keeps a second tap
            // from starting another authentication or overwriting the pending request.
            if(!authenticating)
            {
                // Request codes: -1 only signs in, 0 opens achievements, and X opens leaderboard
                //
                toDo=doAfter; // when authenticated, then do this
                if (!Social.localUser.authenticated) {
                    authenticating=true;
                    Social.localUser.Authenticate ((b) => ProcessAuthenticate (b));
                }
                else
                    Do();
            }
        }
        /// <summary>
        /// Called back by the platform. The flag is cleared on both success and failure, so a later
        /// call can try again.
        /// </summary>
        void ProcessAuthenticate (bool success)
        {
            if (success) {
                Debug.Log("Connected to "+Social.localUser.id);
                // Achievements are synced before the requested dialog opens.
                platform.ReportAllAchievements ();
                Do();
            } else
                Debug.Log ("Failed to authenticate");
            authenticating=false;
        }
		
        void Do()
        {
            switch(toDo)
            {
            case 0:
                Social.ShowAchievementsUI(); break;
            case 1:
            case 2:
            case 3:
                Social.ShowLeaderboardUI(); break;
            }
        }
		
        SocialPlatforms platform;
    }
    public static SocialSession session;
    #endregion
	
    #region achievements
    const string ACHIEVEMENT_ALL_GOLDS="ACHIEVEMENT_ID_ALL_GOLDS";
    const string ACHIEVEMENT_1_1="ACHIEVEMENT_ID_1_1";
    const string ACHIEVEMENT_1_2="ACHIEVEMENT_ID_1_2";
    const string ACHIEVEMENT_1_3="ACHIEVEMENT_ID_1_3";
    const string ACHIEVEMENT_1_4="ACHIEVEMENT_ID_1_4";
    const string ACHIEVEMENT_2_1="ACHIEVEMENT_ID_2_1";
    const string ACHIEVEMENT_2_2="ACHIEVEMENT_ID_2_2";
    const string ACHIEVEMENT_2_3="ACHIEVEMENT_ID_2_3";
    const string ACHIEVEMENT_2_4="ACHIEVEMENT_ID_2_4";
    const string ACHIEVEMENT_3_1="ACHIEVEMENT_ID_3_1";
    const string ACHIEVEMENT_3_2="ACHIEVEMENT_ID_3_2";
    const string ACHIEVEMENT_3_3="ACHIEVEMENT_ID_3_3";
    #endregion
	
    #region leaderboards
    const string LEADERBOARD_1="LEADERBOARD_ID_1";
    const string LEADERBOARD_2="LEADERBOARD_ID_2";
    const string LEADERBOARD_3="LEADERBOARD_ID_3";
    #endregion

    public Logic l;
	
    void Start()
    {
        // The first instance creates the session. Later instances reuse it, and it keeps the first
        // instance's Logic reference.
        if (session==null) // make static
        {
            session=new SocialSession(this);
        }
    }
	
    /// <summary>
    /// Try to authenticate to game center. Does nothing if already authenticated
    /// </summary>
    public void Connect()
    {
        session.Authenticate(-1);
    }

    public void ShowAchievements()
    {
        session.Authenticate(0);
    }
    
    /// <summary>
    /// Show port/desert/moon leaderboard
    /// </summary>
    /// <param name='which'>
    /// 0 for port
    /// 1 for desert
    /// 2 for moon leaderboard
    /// </param>
    public void ShowLeaderBoard(int which)
    {
        // Offset by one so that 0 stays reserved for achievements. For example, port (0) becomes
        // request 1.
        session.Authenticate (which+1);
    }

    /// <summary>
    /// Send all unlocked achievements to game center.
    /// This is done always after handshake because it syncs
    /// states with game center
    /// </summary>
    public void ReportAllAchievements ()
    {
        // Slot (0,0) is skipped here because it is reported only when the game is won.
        for (int train=0; train<3; train++)
        {
            for (int world=0; world<4; world++)
            {
                if (train==0 && world==0)
                    continue;
                if(l.unlocked[train,world])
                    UnlockAchievement(train,world,100);
            }
        }
        if (l.gameWon)
            UnlockAchievement (0,0,100);
    }

    /// <summary>
    /// Hook for the achievement unlock report
    /// </summary>
    /// <param name='train'>
    /// Which train 0, 1, 2 where 0 is port
    /// </param>
    /// <param name='world'>
    /// Which world e.g. 3 make just gold achievement for 3
    /// </param>
    /// <param name='howMuch'>
    /// Percent e.g. 100 means full unlocked and adds the achievement
    /// </param>
    public void UnlockAchievement(int train,int world, float howMuch)
    {
        string[] ids={ACHIEVEMENT_ALL_GOLDS,ACHIEVEMENT_1_1,ACHIEVEMENT_1_2,ACHIEVEMENT_1_3,ACHIEVEMENT_1_4,ACHIEVEMENT_2_1,
            ACHIEVEMENT_2_2,ACHIEVEMENT_2_3,ACHIEVEMENT_2_4,ACHIEVEMENT_3_1,ACHIEVEMENT_3_2,ACHIEVEMENT_3_3};
        Social.ReportProgress(ids[train*4+world],howMuch, (b) => AchievementReportHandler(b));
    }

    /// <summary>
    /// Send score of game to leaderboards. Directly after game is lost
    /// </summary>
    /// <param name='train'>
    /// 0 for port, 1 for desert, 2 for spaceship
    /// </param>
    /// <param name='score'>
    /// Number of seconds
    /// </param>
    public void BestScore(int train, float score)
    {
        // Seconds become milliseconds before the cast to long. For example, 12.345 s is reported
        // as 12345, and any remaining fraction is truncated.
        score*=1000; // otherwise all values are rounded
        switch(train)
        {
        case 0: Social.ReportScore((long)score,LEADERBOARD_1, (b) => LeaderboardReportHandler(b)); break;
        case 1: Social.ReportScore((long)score,LEADERBOARD_2, (b) => LeaderboardReportHandler(b)); break;
        case 2: Social.ReportScore((long)score,LEADERBOARD_3, (b) => LeaderboardReportHandler(b)); break;
        }
    }

    void AchievementReportHandler(bool success)
    {
        if (!success)
            Debug.Log ("Failed to report achivement");
    }

    void LeaderboardReportHandler(bool success)
    {
        if (!success)
            Debug.Log ("Failed to report score");
    }
}
