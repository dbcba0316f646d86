/*
 * Wraps Google Play Games sign-in, achievements and the score leaderboard through Unity's Social
 * API. Awake configures and activates the Play Games platform, Start attempts sign-in, and a
 * successful sign-in loads the player's achievements into a cached array and unlocks the welcome
 * achievement. Later unlock, progress and increment calls look achievements up in that cache, skip
 * ones already completed, and update the cached percentage only when the server report succeeds.
 * Score and UI methods need an authenticated user, and the UI methods retry sign-in when there is
 * none.
 */
using UnityEngine;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;

public class GameServiceManager : MonoBehaviour {

    /// <summary>
    /// Null until LoadAchievements answers; every lookup reads this cache rather than asking the
    /// service again.
    /// </summary>
    IAchievement[] achievements;

    /// <summary>
    /// Activate makes PlayGamesPlatform the value of Social.Active, which is what lets the cast
    /// below succeed, so the cast has to come after activation.
    /// </summary>
    void Awake() {
        //Activate Google Service
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();

        // Enable debugging output (recommended)
        PlayGamesPlatform.DebugLogEnabled = true;

        // Initialize and activate the platform
        PlayGamesPlatform.InitializeInstance(config);
        PlayGamesPlatform.Activate();

        // Sets the default leaderboard
        ((PlayGamesPlatform) Social.Active).SetDefaultLeaderboardForUI(GSIds.leaderboard_score);
    }

    void Start() {
        SignIn();
    }

    /// <summary>
    /// Returns null both when the cache is null or empty and when no id matches, logging the
    /// reason; callers check for null.
    /// </summary>
    public IAchievement GetAchievementWithId(string achievement_const) {      
        if (achievements != null && achievements.Length > 0) {            
            foreach (IAchievement ach in achievements) {
                if(ach.id == achievement_const) {
                    return ach;
                }
            }
        } else {
            Debug.Log("Achievements weren't initialized, probably no connection available");
        }

        // Also reached after the not-initialized message, so an unloaded cache logs two lines.
        Debug.Log("No achievement found with id: " + achievement_const);
        return null;
    }

    public bool IsServiceConnected() {
        return (Social.localUser.authenticated);
    }

    /// <summary>
    /// Does nothing when already signed in or running in the editor; otherwise the result arrives
    /// later through SignInCallback.
    /// </summary>
    public void SignIn() {
        if (!Social.Active.localUser.authenticated && !Application.isEditor) {
            Debug.Log("(TheFloorIsLava12341234) Attempting to sign in to Game Service");
            Social.Active.localUser.Authenticate(SignInCallback);
        }
    }

    /// <summary>
    /// Achievements load only after success, so a failed sign-in leaves the cache null until a
    /// later SignIn succeeds.
    /// </summary>
    public void SignInCallback(bool success) {
        Debug.Log("(TheFloorIsLava12341234) Sign in success: " + success);

        if (success) {
            RequestAchievements();
        }
    }

    /**
     * Requests for the current player's achievements from Google Game Services
     * Initializes the achievements list
    */
    void RequestAchievements() {
        // The lambda parameter shares the field's name, so this. is needed to store into the
        // field. The welcome unlock waits for the load because UnlockAchievement reads the cache.
        Social.Active.LoadAchievements(achievements => { //Lambda expression for anonymous method
            this.achievements = achievements;

            UnlockAchievement(GSIds.achievement_welcome);
        });
    }

    public void UnlockAchievement(string achievement_const) {
        if (IsServiceConnected()) {
            IAchievement achievement = GetAchievementWithId(achievement_const);

            if (achievement != null) {
                // Completed achievements are skipped, so repeated unlock calls send nothing to the
                // service.
                if(achievement.completed == false) {
                    Social.Active.ReportProgress(achievement_const, 100, (bool success) => {
                        Debug.Log("(TheFloorIsLava12341234) Achievement unlocked: " + success);
                        
                        if (success) {
                            // Updates the cached object so later calls this session treat it as
                            // completed without reloading.
                            achievement.percentCompleted = 100;
                        }
                    });
                }
            } 
        }else {
            Debug.Log("(TheFloorIsLava12341234) Cannot unlock achievement, not logged in");
        }
    }

    /// <summary>
    /// progress is sent as the new percentage, not added to the current one; IncrementAchievement
    /// is the adding variant.
    /// </summary>
    public void UpdateAchievementProgress(string achievement_const, double progress) {
        if (IsServiceConnected()) {
            IAchievement achievement = GetAchievementWithId(achievement_const);

            if (achievement != null) {
                if(achievement.completed == false) {
                    Social.Active.ReportProgress(achievement_const, progress, (bool success) => {
                        Debug.Log("(TheFloorIsLava12341234) Achievement progress updated: " + success);
                        
                        if (success) {
                            achievement.percentCompleted = progress;
                        }
                    });
                }
            } 
        }else {
            Debug.Log("(TheFloorIsLava12341234) Cannot update achievement progress, not logged in");
        }
    }

    /// <summary>
    /// For example a goal of 200 and progress of 50 give 25; a goal of 0 yields infinity or NaN
    /// because this is double division.
    /// </summary>
    public double GetPercentageOfAchievement(double goal, double progress) {
        return progress/goal * 100;
    }

    /**
     * Pops up Google Game Services achievements UI menu
    */
    public void ShowAchievements() {
        if (IsServiceConnected()) {
            Debug.Log("(TheFloorIsLava12341234) Attempting to show achievements...");
            Social.Active.ShowAchievementsUI();
        } else {
            Debug.Log("(TheFloorIsLava12341234) Cannot show Achievements, not logged in, attempting to log in");
            SignIn();
        }
    }

        /**
     * Pops up Google Game Services leaderboards UI menu
    */
    public void ShowLeaderboards() {
        if (IsServiceConnected()) {
            Debug.Log("(TheFloorIsLava12341234) Attempting to show leaderbord score...");
            Social.Active.ShowLeaderboardUI();
        } else {
            Debug.Log("(TheFloorIsLava12341234) Cannot show leaderboard: not logged in, attempting to log in");
            SignIn();
        }
    }

    /*
     * Adds score to Google Game Services leaderboard
    */
    public void RegisterScore(int score) {
        // The score is reported first, and nothing here runs unless signed in.
        if(IsServiceConnected()) {
            Social.Active.ReportScore(score , GSIds.leaderboard_score, (bool success) => {
                Debug.Log("(TheFloorIsLava12341234) Score added to leaderbord success: " + success);
            });

            //Try to unlock some achievements
            if(score == 42) { 
                UnlockAchievement(GSIds.achievement_the_answer_is_42); 
            }
            // The thresholds are separate ifs, so one score unlocks every lower tier too: 150
            // unlocks the 50, 100 and 150 achievements.
            if(score >= 50) {
                UnlockAchievement(GSIds.achievement_score_50); 
            }
            if(score >= 100) { 
                UnlockAchievement(GSIds.achievement_score_100); 
            }
            if(score >= 150) { 
                UnlockAchievement(GSIds.achievement_score_150); 
            }
            if(score >= 200) { 
                UnlockAchievement(GSIds.achievement_score_200); 
            }
        }
    }

    public void IncrementAchievement(string achievement_const, double incrementProgress) {
        if(IsServiceConnected()) {
            IAchievement achievement = GetAchievementWithId(achievement_const);

            if(incrementProgress > 0 && achievement != null) {
                if(achievement.completed == false) {
                    // Adds to the cached percentage: 30 cached plus an increment of 25 sends 55.
                    // The cache changes only on success, so after a failed report the next
                    // increment still starts from 30. Increments of zero or less are ignored.
                    double percentage = achievement.percentCompleted;
                    double newProgress = percentage + incrementProgress;

                    Debug.Log("(TheFloorIsLava12341234) Attemping to increment achievement progress...");
                    Social.Active.ReportProgress(achievement_const, newProgress, (bool success) => {
                        Debug.Log("(TheFloorIsLava12341234) Achievement progress incremented: " + success);

                        if (success) {
                            achievement.percentCompleted = newProgress;
                        }
                    });
                }
            }
        }else {
            Debug.Log("(TheFloorIsLava12341234) Cannot increment achievement progress, not logged in");
        }
    }
    
}
