/*
 * Plays each of the game's jobs from start to finish through Game, which gives every test a fresh
 * data folder, reset statics and a loaded scene. Each test makes its own Game in a using
 * declaration, so Dispose puts the console back, deletes the folder and fails the test if the
 * engine recorded errors. Tests act only by pressing buttons, tapping objects and advancing the
 * clock with Wait. They read results from scene.Look(), from Printed() output or from the static
 * controllers. Printed() empties the captured output, so a call just before an action makes the
 * next check see only what that action printed.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test for each of the game's jobs, played through the example's scene.</summary>
public class JobTests
{
    [Fact]
    public void PlayARun_RightColourScoresWrongColourBurns()
    {
        using var game = new Game();
        // Three seconds after start, with no press yet, the instruction arrows are still expected
        // on screen.
        game.scene.Wait(3f);
        Assert.Contains("InstructionsArrows", game.scene.Look());
        // Jump presses the next pillar's colour and waits 0.2 seconds each time, so three jumps
        // should give a score of 3 and hide the arrows.
        game.Jump(3);
        string playing = game.scene.Look();
        Assert.Contains("Score \"3\"", playing);
        Assert.DoesNotContain("InstructionsArrows", playing);
        // Die presses the first of the four colours that differs from the next pillar's and waits
        // 2 seconds for the dead screen.
        game.Die();
        Assert.Equal(GameState.Dead, game.Get<GameManager>().GetGameState());
        // The colour buttons are expected to be gone from the dead screen.
        Assert.DoesNotContain("[Red]", game.scene.Look());
        game.scene.Press("Retry");
        game.scene.Wait(1f);
        game.Jump(1);
        // NextPillar(0) is the pillar at z close to 18, the player's own. Moving it to y = -1 puts
        // it below the surface before the next correct press.
        GameObject pillar = game.NextPillar(0);
        pillar.transform.position = new Vector3(pillar.transform.position.x, -1f, pillar.transform.position.z);
        // Clears the output so the jump-sound check covers only the press below.
        game.Printed();
        game.scene.Press(game.NextColor());
        game.scene.Wait(2f);
        // Even with the right colour, the player on the lowered pillar must not jump: no jump
        // sound plays and the score stays at 1.
        Assert.DoesNotContain("[audio] plays jump", game.Printed());
        Assert.Contains("Score \"1\"", game.scene.Look());
    }

    [Fact]
    public void GameOver_ShowsBestScoreDeadScreenAndReportsAchievements()
    {
        using var game = new Game();
        game.Jump(5);
        game.Die();
        string dead = game.scene.Look();
        // Each of these labels and buttons must appear on the dead screen after a five-jump run.
        foreach (string shown in new[] { "Best \"BEST 5\"", "COINS TILL NEW CHARACTER\"", "[Share]", "[WatchVideo]",
                     "Challenge \"Sink", "[Retry]", "[Characters]", "[Leaderboard]", "[Achievements]" })
        {
            Assert.Contains(shown, dead);
        }
        Assert.Equal(5, GameControl.gameControl.highscore);
        // Five jumps are expected to report 5 percent on the 100-jumps achievement. The last
        // argument compares the two doubles to three decimal places.
        Assert.Equal(5, Game.Achievement(GSIds.achievement_100_jumps), 3);
    }

    [Fact]
    public void Retry_ShowsAnInterstitialEveryThirdGameUnlessNoAds()
    {
        using var game = new Game();
        for (int run = 1; run <= 3; run++)
        {
            game.Die();
            game.Printed();
            game.scene.Press("Retry");
            game.scene.Wait(1f);
            // Only the third retry prints the interstitial ad line. Printed() is read on every
            // pass, so each check sees only that retry's output.
            Assert.Equal(run == 3, game.Printed().Contains("[ad] shows InterstitialAd"));
            Assert.Contains("[Red]", game.scene.Look());
        }
        // With no-ads bought, three more deaths and retries follow. Output is not cleared inside
        // this loop, so the check below covers all three.
        GameControl.gameControl.NoAdsPurchased();
        for (int run = 1; run <= 3; run++)
        {
            game.Die();
            game.scene.Press("Retry");
            game.scene.Wait(1f);
        }
        Assert.DoesNotContain("[ad]", game.Printed());
    }

    [Fact]
    public void Coins_ArePickedUpOnLandingTwoWithDoubleCoins()
    {
        using var game = new Game();
        // JumpUntil jumps until the next pillar carries a coin, at most 200 times, and fails the
        // test if that never happens. The extra jump then lands on that pillar.
        game.JumpUntil(() => game.NextPillar().GetComponent<CubeBehaviour>().HasCoin());
        game.Jump(1);
        Assert.Equal(1, GameControl.gameControl.coins);
        Assert.Contains("Coins \"1\"", game.scene.Look());
        // Activates the double-coins power-up directly, so the next coin should add 2 and raise
        // the total from 1 to 3.
        game.Get<PowerUpsManager>().PickedUpPowerUp(PowerUpsManager.INDEX_POWER_UP_DOUBLE_COINS);
        game.JumpUntil(() => game.NextPillar().GetComponent<CubeBehaviour>().HasCoin());
        game.Jump(1);
        Assert.Equal(3, GameControl.gameControl.coins);
    }

    [Fact]
    public void Boats_SinkWhenTapped()
    {
        using var game = new Game();
        // NearestBoat is the boat with the lowest z. The null-conditional makes "no boat" count as
        // false, so jumping goes on until the nearest boat has no child.
        game.JumpUntil(() => game.NearestBoat()?.transform.childCount == 0);
        GameObject boat = game.NearestBoat();
        game.scene.Tap(boat.name);
        // The boat is tapped twice. It is then expected to be sinking and below y = 0.
        game.scene.Tap(boat.name);
        game.scene.Wait(0.5f);
        Assert.True(boat.GetComponent<BoatBehaviour>().shouldSink);
        Assert.True(boat.transform.position.y < 0);
        // The challenge active in a fresh game must count this sunken boat as one step of
        // progress.
        Assert.Equal(1, ChallengeControl.challengeControl.activeChallenge.GetProgress());
    }

    [Fact]
    public void PowerUps_ArePickedUpFromBoatsByATap()
    {
        using var game = new Game();
        // Swaps in a power-up challenge so that the pick-up below is counted.
        ChallengeControl.challengeControl.activeChallenge = new PickUpPowerUpsChallenge();
        // A boat with one child is one that carries a power-up.
        game.JumpUntil(() => game.NearestBoat()?.transform.childCount == 1);
        GameObject boat = game.NearestBoat();
        string powerUp = boat.GetComponentInChildren<PowerUpBehaviour>().name;
        game.scene.Tap(boat.name);
        // Tapping a boat that carries a power-up must not sink it.
        Assert.False(boat.GetComponent<BoatBehaviour>().shouldSink);
        game.scene.Tap(powerUp);
        game.scene.Wait(0.1f);
        Assert.Equal(0, boat.transform.childCount);
        var powerUps = game.Get<PowerUpsManager>();
        // Which power-up a boat carries can vary, so any one of the three being active is
        // accepted.
        Assert.True(powerUps.doubleCoinsActive || powerUps.freezeCubesActive || powerUps.colorBlindActive);
        Assert.Contains("Timer \"", game.scene.Look());
        Assert.Equal(1, ChallengeControl.challengeControl.activeChallenge.GetProgress());
    }

    [Fact]
    public void Challenges_AreCompletedClaimedAndReplacedAfterFifteenMinutes()
    {
        using var game = new Game();
        // Forces a share challenge so that the share below completes it.
        Challenge share = ChallengeControl.challengeControl.activeChallenge = new ShareChallenge();
        game.Die();
        Assert.Contains("Challenge \"Share your score\"", game.scene.Look());
        game.scene.Press("Share");
        // Same four-second wait as in the share test, long enough for the whole share flow to
        // finish.
        game.scene.Wait(4f);
        Assert.True(share.IsChallengeCompleted());
        Assert.Contains("[ClaimReward ClaimRewardLabel \"50\"]", game.scene.Look());
        game.scene.Press("ClaimReward");
        game.scene.Wait(0.5f);
        // Coins start at zero, so a balance of 50 means exactly one reward was paid.
        Assert.Equal(50, GameControl.gameControl.coins);
        Assert.Contains("NextChallenge \"15 MINUTES TILL NEW CHALLENGE\"", game.scene.Look());
        // Moves the private claim time 16 minutes into the past through reflection, so the
        // 15-minute wait counts as over without real waiting.
        typeof(ChallengeControl).GetField("lastChallengeRewardClaimedTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(ChallengeControl.challengeControl, DateTime.Now.AddMinutes(-16));
        game.scene.Press("Retry");
        game.scene.Wait(1f);
        game.Die();
        // After the next death, a different challenge object must be active and its message shown.
        Assert.NotSame(share, ChallengeControl.challengeControl.activeChallenge);
        Assert.Contains("Challenge \"" + ChallengeControl.challengeControl.activeChallenge.GetChallengeMessage(), game.scene.Look());
    }

    [Fact]
    public void CharactersScreen_BrowsesBlacksOutLockedOnesAndPlaysAnUnlockedOne()
    {
        using var game = new Game();
        game.Die();
        game.scene.Press("Characters");
        string first = game.scene.Look();
        // The picker opens on the first character, shown as 1 of 31, playable and marked common.
        Assert.Contains("CharacterName \"DUCKLING\"", first);
        Assert.Contains("CharactersCounter \"1/31\"", first);
        Assert.Contains("[PlayWithCharacter]", first);
        Assert.Contains("RarityCircleCommon(Clone)", first);
        // The second character is locked. It must be shown blacked out, with no buy button.
        game.scene.Press("Next");
        string locked = game.scene.Look();
        Assert.Contains("CharacterName \"PAPA DUCK\"", locked);
        Assert.Contains("[CharacterLocked]", locked);
        Assert.DoesNotContain("[BuyCharacter", locked);
        Assert.Contains("scale 3.6 blacked out", locked);
        // Goes back to the unlocked first character and starts a run with it.
        game.scene.Press("Previous");
        game.scene.Press("PlayWithCharacter");
        game.scene.Wait(0.1f);
        Assert.Equal(GameState.WaitingToStart, game.Get<GameManager>().GetGameState());
        Assert.Contains("[Red]", game.scene.Look());
    }

    [Fact]
    public void UnlockCharacter_For100CoinsShowsTheNewOneAndPlaysIt()
    {
        using var game = new Game();
        // Exactly the price of one unlock, so the balance below must drop to 0.
        GameControl.gameControl.coins = 100;
        game.Die();
        game.scene.Press("UnlockCharacter");
        game.scene.Press("Unlock");
        game.scene.Wait(1f);
        // The newly unlocked id is expected to be the last entry in the unlocked list.
        int unlocked = CharactersControl.charactersControl.unlockedCharactersIds.Last();
        Character character = CharactersControl.charactersControl.GetCharacterForId(unlocked);
        string shown = game.scene.Look();
        Assert.Contains("UnlockedName \"" + character.name + "\"", shown);
        Assert.Contains("NewOrDuplicate \"NEW!\"", shown);
        Assert.Equal(0, GameControl.gameControl.coins);
        // The unlock-a-character achievement must be fully complete after one unlock.
        Assert.Equal(100, Game.Achievement(GSIds.achievement_unlock_a_character));
        game.scene.Press("PlayNew");
        Assert.Equal(unlocked, GameControl.gameControl.selectedCharacter.id);
        Assert.Equal(GameState.WaitingToStart, game.Get<GameManager>().GetGameState());
    }

    [Fact]
    public void WatchVideo_Pays20Coins()
    {
        using var game = new Game();
        game.Die();
        game.scene.Press("WatchVideo");
        game.scene.Wait(0.5f);
        // A watched video pays 20 coins, and the button is expected to disappear afterwards.
        Assert.Equal(20, GameControl.gameControl.coins);
        string shown = game.scene.Look();
        Assert.Contains("Coins \"20\"", shown);
        Assert.DoesNotContain("[WatchVideo]", shown);
    }

    [Fact]
    public void Share_AsksPermissionTakesAScreenshotAndShowsTheShareSheet()
    {
        using var game = new Game();
        // Two jumps give a score of 2, which must appear in the shared text.
        game.Jump(2);
        game.Die();
        game.Printed();
        game.scene.Press("Share");
        game.scene.Wait(4f);
        string printed = game.Printed();
        Assert.Contains("[share sheet] text: I just scored 2 points", printed);
        // The screenshot is expected inside the test's own data folder, so Dispose deletes it.
        Assert.Contains("[share sheet] file: file://" + Path.Combine(game.dataPath, "screenshot.png"), printed);
        Assert.True(File.Exists(Path.Combine(game.dataPath, "screenshot.png")));
        Assert.Contains("[Retry]", game.scene.Look());
    }

    [Fact]
    public void Settings_KeepTogglesAndPaySocialButtonsOnce()
    {
        using var game = new Game();
        game.scene.Press("Settings");
        game.scene.Wait(0.5f);
        game.Printed();
        // Turns off music, sound and notifications. Turning off music must stop the looping track.
        game.scene.Press("Music");
        game.scene.Press("Sound");
        game.scene.Press("Notifications");
        Assert.Contains("[audio] stops danger_music", game.Printed());
        game.scene.Press("Instagram");
        // Both presses open the page, as the count of 2 checks, yet the balance after all four
        // social presses is only 50.
        game.scene.Press("Instagram");
        game.scene.Press("Rate");
        game.scene.Press("Website");
        string printed = game.Printed();
        Assert.Equal(2, printed.Split("[browser] opens https://www.instagram.com").Length - 1);
        Assert.Contains("[browser] opens https://play.google.com", printed);
        Assert.Contains("privacy-policy", printed);
        Assert.Equal(50, GameControl.gameControl.coins);
        // A pause and resume must leave the settings screen open.
        game.scene.Pause(true);
        game.scene.Pause(false);
        Assert.Contains("[Instagram]", game.scene.Look());
        // Restart resets the statics and loads the scene again on the same data folder. No music
        // line afterwards means the music setting was loaded from saved data.
        game.Restart();
        Assert.DoesNotContain("danger_music", game.Printed());
        game.scene.Press("Settings");
        game.scene.Wait(0.5f);
        string settings = game.scene.Look();
        Assert.Contains("[Music off]", settings);
        Assert.Contains("[Sound off]", settings);
        Assert.Contains("[Notifications off]", settings);
    }

    [Fact]
    public void RemoveAds_AsksTheStoreWhichDeclinesAndRestoreAnswers()
    {
        using var game = new Game();
        game.scene.Press("Settings");
        game.scene.Wait(0.5f);
        Assert.Contains("[RemoveAds RemoveAdsLabel \"REMOVE ADS $1.99\"]", game.scene.Look());
        game.scene.Press("RemoveAds");
        // With no real store, the remove-ads purchase fails, and no-ads stays off.
        Assert.Contains("OnPurchaseFailed: FAIL. Product: '175901'", game.Printed());
        Assert.False(GameControl.gameControl.IsNoAdsActive());
        game.scene.Press("RestorePurchases");
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform. Current = Android", game.Printed());
    }

    [Fact]
    public void GameServices_SignInAndReportScoresToAchievementsAndLeaderboard()
    {
        using var game = new Game();
        // Signing in at start is expected to complete the welcome achievement at once.
        Assert.Equal(100, Game.Achievement(GSIds.achievement_welcome));
        game.Jump(42);
        game.Die();
        Assert.Equal(100, Game.Achievement(GSIds.achievement_the_answer_is_42));
        // Forty-two jumps report 42 on the 100-jumps achievement, to three decimal places.
        Assert.Equal(42, Game.Achievement(GSIds.achievement_100_jumps), 3);
        Assert.Equal(0, Game.Achievement(GSIds.achievement_unlock_a_character));
        game.Printed();
        // Both buttons only print what the game service would show.
        game.scene.Press("Leaderboard");
        game.scene.Press("Achievements");
        string printed = game.Printed();
        Assert.Contains("[leaderboard] " + GSIds.leaderboard_score + ": best score 42", printed);
        Assert.Contains(GSIds.achievement_the_answer_is_42 + ": 100% UNLOCKED", printed);
    }

    [Fact]
    public void Saving_KeepsProgressAcrossARestart()
    {
        using var game = new Game();
        game.Jump(2);
        game.Die();
        // These changes are made after the run has ended, so only saved data can bring them back
        // after the restart.
        GameControl.gameControl.coins = 150;
        CharactersControl.charactersControl.UnlockCharacterWithId(CharactersControl.ID_PUPPY);
        GameControl.gameControl.selectedCharacter = CharactersControl.charactersControl.GetCharacterForId(CharactersControl.ID_PUPPY);
        GameControl.gameControl.NoAdsPurchased();
        ChallengeControl.challengeControl.activeChallenge.IncrementProgress(1);
        // Start clears the controllers and the character list, so every value checked below must
        // come from disk.
        game.Restart();
        Assert.Equal(150, GameControl.gameControl.coins);
        Assert.Equal(2, GameControl.gameControl.highscore);
        Assert.Equal(CharactersControl.ID_PUPPY, GameControl.gameControl.selectedCharacter.id);
        Assert.True(GameControl.gameControl.IsNoAdsActive());
        Assert.Equal(new[] { 1, CharactersControl.ID_PUPPY }, CharactersControl.charactersControl.unlockedCharactersIds);
        Assert.Equal(1, ChallengeControl.challengeControl.activeChallenge.GetProgress());
        Assert.Contains("Best \"BEST 2\"", game.scene.Look());
        // Adds a second object with all three controllers, as a new scene load would. After one
        // step, all three statics must still be set.
        new GameObject("SceneLoadedAgain", typeof(CharactersControl), typeof(GameControl), typeof(ChallengeControl));
        game.scene.Wait(0.1f);
        Assert.True(CharactersControl.charactersControl != null && GameControl.gameControl != null && ChallengeControl.challengeControl != null);
    }

    [Fact]
    public void Sound_PlaysMusicJumpBurnAndGameOverUnlessMuted()
    {
        using var game = new Game();
        // The looping music starts with the scene, before any press.
        Assert.Contains("[audio] plays danger_music (looping)", game.Printed());
        game.Jump(1);
        Assert.Contains("[audio] plays jump", game.Printed());
        // Eight seconds without a press is expected to end the run, with the burn and game-over
        // sounds.
        game.scene.Wait(8f);
        string printed = game.Printed();
        Assert.Contains("[audio] plays burn", printed);
        Assert.Contains("[audio] plays game_over", printed);
        game.scene.Press("Settings");
        game.scene.Wait(0.5f);
        // Sound is turned off from the dead screen. The next run and jump must then print no sound
        // at all.
        game.scene.Press("Sound");
        game.scene.Press("Retry");
        game.scene.Wait(1f);
        game.Jump(1);
        Assert.DoesNotContain("[audio] plays", game.Printed());
    }
}
