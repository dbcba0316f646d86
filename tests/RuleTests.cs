/*
 * Checks the rules the jobs rely on by calling controllers and managers directly inside a running
 * Game. Two test doubles help: a challenge whose goals and rewards do not match, and a store that
 * completes every purchase the moment it starts. Several tests set private state, or the active
 * challenge, directly so that one rule can be checked without playing up to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The rules that the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// Passes two goal values but one reward value. Its constructor is expected to throw, as the
    /// first check below shows.
    /// </summary>
    private class UnevenChallenge : Challenge
    {
        public override void InitializeGoalsAndRewards()
        {
            SetGoals(1, 2);
            SetRewards(10);
        }

        /// <summary>
        /// Never shown on screen, so an empty message is enough.
        /// </summary>
        public override string GetChallengeMessage() => "";
    }

    /// <summary>A store that was paid: only tests act as one.</summary>
    private class PaidStore : IStoreController, IExtensionProvider
    {
        /// <summary>
        /// The purchase manager that receives each purchase at once.
        /// </summary>
        private readonly IStoreListener listener;

        public PaidStore(IStoreListener listener) => this.listener = listener;

        /// <summary>
        /// Holds a single product with the same id that the settings screen's remove-ads button
        /// requests.
        /// </summary>
        public ProductCollection products { get; } = new ProductCollection(new List<Product> { Product("175901") });

        /// <summary>
        /// There is no payment step: the purchase goes straight to ProcessPurchase as a success.
        /// </summary>
        public void InitiatePurchase(Product product) => listener.ProcessPurchase(new PurchaseEventArgs(product));

        /// <summary>
        /// Returns default, null for any extension that is a reference type.
        /// </summary>
        public T GetExtension<T>() where T : IStoreExtension => default;

        /// <summary>
        /// Uses the id as both the product id and the store-specific id. The price string shows up
        /// in the remove-ads label.
        /// </summary>
        public static Product Product(string id) => new Product
        {
            definition = new ProductDefinition { id = id, storeSpecificId = id },
            metadata = new ProductMetadata { localizedPriceString = "$1.99" },
            availableToPurchase = true,
        };
    }

    [Fact]
    public void Challenge_ChecksGoalsKeepsTheBestProgressCompletesAndPaysOnce()
    {
        using var game = new Game();
        Assert.Throws<Exception>(() => new UnevenChallenge());
        var score = new AchieveScoreChallenge();
        // Progress 10 and then 5 must leave 10: a lower value never replaces a higher one.
        score.SetNewProgress(10);
        score.SetNewProgress(5);
        Assert.Equal(10, score.GetProgress());
        // Claiming before completion pays nothing.
        score.ClaimReward();
        Assert.Equal(0, GameControl.gameControl.coins);
        ChallengeControl.challengeControl.activeChallenge = score;
        // 1000 is more than the goal, so the progress is expected to stop at the goal.
        score.SetNewProgress(1000);
        Assert.True(score.IsChallengeCompleted());
        Assert.Equal(score.GetGoal(), score.GetProgress());
        // Claiming twice must pay the reward only once.
        score.ClaimReward();
        score.ClaimReward();
        Assert.Equal(score.GetReward(), GameControl.gameControl.coins);
    }

    [Fact]
    public void ChallengeManager_MovesOnlyTheActiveChallengeAndWaitsForAClaim()
    {
        using var game = new Game();
        var manager = game.Get<ChallengeManager>();
        var red = new JumpSpecificColorPillarsChallenge(GameManager.CUBE_RED_NAME);
        ChallengeControl.challengeControl.activeChallenge = red;
        // A green pillar, a sunken boat and a coin must not move a red-pillar challenge. Only the
        // red jump raises it to 1.
        manager.JumpedPillar(GameManager.CUBE_GREEN_NAME);
        manager.BoatSunken();
        manager.PickedUpCoin();
        manager.JumpedPillar(GameManager.CUBE_RED_NAME);
        Assert.Equal(1, red.GetProgress());
        var freeze = new PickUpSpecificPowerUpsChallenge(PowerUpsManager.INDEX_POWER_UP_FREEZE_CUBES);
        ChallengeControl.challengeControl.activeChallenge = freeze;
        // Only the matching power-up index counts toward the freeze challenge.
        manager.PickedUpPowerUp(PowerUpsManager.INDEX_POWER_UP_COLOR_BLIND);
        manager.PickedUpPowerUp(PowerUpsManager.INDEX_POWER_UP_FREEZE_CUBES);
        Assert.Equal(1, freeze.GetProgress());
        typeof(ChallengeControl).GetField("lastChallengeRewardClaimedTime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(ChallengeControl.challengeControl, DateTime.Now.AddMinutes(-16));
        // The claim time is more than 15 minutes old, yet no new challenge may be rolled while the
        // current one is unclaimed.
        Assert.False(manager.CanRollNewChallenge());
        manager.RollNewChallenge();
        Assert.Same(freeze, ChallengeControl.challengeControl.activeChallenge);
    }

    [Fact]
    public void CharactersControl_TableIsValidAndUnknownLookupsThrow()
    {
        using var game = new Game();
        List<Character> characters = CharactersControl.characters;
        // Character ids must be unique.
        Assert.Equal(characters.Count, characters.Select(c => c.id).Distinct().Count());
        // Picker and prefab positions must each be exactly 0 to Count - 1, with none skipped or
        // repeated.
        Assert.Equal(Enumerable.Range(0, characters.Count), characters.Select(c => c.pickerPosition).OrderBy(p => p));
        Assert.Equal(Enumerable.Range(0, characters.Count), characters.Select(c => c.prefabPosition).OrderBy(p => p));
        // Passes as long as the rarity lookup does not throw for any character.
        Assert.All(characters, c => CharactersControl.charactersControl.GetRarityIndexForCharacter(c));
        Assert.Throws<Exception>(() => CharactersControl.charactersControl.GetCharacterForId(999));
        // Count is one past the last picker position, so this lookup must throw.
        Assert.Throws<Exception>(() => CharactersControl.charactersControl.GetCharacterOnPickerPosition(characters.Count));
    }

    [Fact]
    public void CharacterUnlocker_GivesNoDuplicateWhileFewAreUnlocked()
    {
        using var game = new Game();
        var unlocker = game.Get<CharacterUnlocker>();
        // Twenty rounds, each starting with only the default character unlocked. The random state
        // carries on from round to round, so each round draws differently.
        for (int start = 0; start < 20; start++)
        {
            CharactersControl.charactersControl.unlockedCharactersIds = new List<int> { CharactersControl.DEFAULT_CHARACTER_ID };
            List<int> rolled = Enumerable.Range(0, 5).Select(_ => unlocker.UnlockRandomCharacter().id).ToList();
            // Five unlocks in a row must give five different characters, none of them the default
            // one.
            Assert.Equal(5, rolled.Distinct().Count());
            Assert.DoesNotContain(CharactersControl.DEFAULT_CHARACTER_ID, rolled);
        }
    }

    [Fact]
    public void Unlock_TooFewCoinsGoesBackAndADuplicateOffersARetryForAVideo()
    {
        using var game = new Game();
        // With every character unlocked, any roll must be a duplicate.
        foreach (Character character in CharactersControl.characters) CharactersControl.charactersControl.UnlockCharacterWithId(character.id);
        GameControl.gameControl.coins = 100;
        game.Die();
        game.scene.Press("UnlockCharacter");
        game.scene.Press("Unlock");
        game.scene.Wait(1f);
        string duplicate = game.scene.Look();
        Assert.Contains("NewOrDuplicate \"DUPLICATE\"", duplicate);
        Assert.Contains("[RetryUnlock]", duplicate);
        // RetryUnlock returns to the unlock screen, so a second roll can be made.
        game.scene.Press("RetryUnlock");
        Assert.Contains("[Unlock]", game.scene.Look());
        game.scene.Press("Unlock");
        game.scene.Wait(1f);
        // The second duplicate offers no further retry, and the balance ends at 0.
        Assert.DoesNotContain("[RetryUnlock]", game.scene.Look());
        Assert.Equal(0, GameControl.gameControl.coins);
        game.scene.Press("Back");
        game.scene.Wait(0.5f);
        // With 0 coins, the dead screen must not offer an unlock.
        Assert.DoesNotContain("[UnlockCharacter]", game.scene.Look());
        GameControl.gameControl.coins = 100;
        game.scene.Press("Retry");
        game.scene.Wait(1f);
        game.Die();
        game.scene.Press("UnlockCharacter");
        // The balance drops below the 100-coin price after the unlock screen is open. Pressing
        // Unlock must then return to the dead screen and leave the 99 coins untouched.
        GameControl.gameControl.coins = 99;
        game.scene.Press("Unlock");
        Assert.Contains("[Retry]", game.scene.Look());
        Assert.Equal(99, GameControl.gameControl.coins);
    }

    [Fact]
    public void GameManager_AddsColoursAndCrumblesFasterAsTheScoreGrows()
    {
        using var game = new Game();
        var colours = new HashSet<string>(game.Pillars().Select(p => p.name));
        // A new game starts with only two pillar colours.
        Assert.Equal(2, colours.Count);
        // One jump starts the run before crumbling is measured at a low score.
        game.Jump(1);
        int slow = Crumbled(game);
        for (int i = 0; i < 90; i++)
        {
            game.Jump(1);
            colours.UnionWith(game.Pillars().Select(p => p.name));
        }
        // After 91 jumps, all four colours must have appeared.
        Assert.Equal(4, colours.Count);
        Assert.True(Crumbled(game) > slow);
    }

    /// <summary>How many more pillars crumble in 3.5 seconds.</summary>
    private static int Crumbled(Game game)
    {
        // Counts the pillars whose GetState() is true before and after a 3.5-second wait, and
        // returns the difference.
        int before = game.Pillars().Count(p => p.GetComponent<CubeBehaviour>().GetState());
        game.scene.Wait(3.5f);
        return game.Pillars().Count(p => p.GetComponent<CubeBehaviour>().GetState()) - before;
    }

    [Fact]
    public void PowerUpsManager_ASecondPickUpExtendsTheTime()
    {
        using var game = new Game();
        game.Jump(1);
        var powerUps = game.Get<PowerUpsManager>();
        powerUps.PickedUpPowerUp(PowerUpsManager.INDEX_POWER_UP_FREEZE_CUBES);
        game.scene.Wait(8f);
        // The second pick-up comes 8 seconds after the first. The effect must still be on at 14
        // seconds and off by 17.
        powerUps.PickedUpPowerUp(PowerUpsManager.INDEX_POWER_UP_FREEZE_CUBES);
        game.scene.Wait(6f);
        Assert.True(powerUps.freezeCubesActive);
        game.scene.Wait(3f);
        Assert.False(powerUps.freezeCubesActive);
        powerUps.PickedUpPowerUp(PowerUpsManager.INDEX_POWER_UP_FREEZE_CUBES);
        game.scene.Wait(3f);
        // Same check with pick-ups 3 seconds apart: still on 10 seconds after the first pick-up,
        // with its timer label shown, and off by 17.
        powerUps.PickedUpPowerUp(PowerUpsManager.INDEX_POWER_UP_FREEZE_CUBES);
        game.scene.Wait(7f);
        Assert.True(powerUps.freezeCubesActive);
        Assert.Contains("FreezeTimer \"", game.scene.Look());
        game.scene.Wait(7f);
        Assert.False(powerUps.freezeCubesActive);
    }

    [Fact]
    public void PurchaseManager_APaidStoreTurnsNoAdsOnAndAnUnknownProductIsRefused()
    {
        using var game = new Game();
        var purchases = game.Get<PurchaseManager>();
        // An id the manager does not know must be refused. It must neither turn no-ads on nor
        // unlock a character with id 12.
        purchases.ProcessPurchase(new PurchaseEventArgs(PaidStore.Product("12")));
        Assert.Contains("Unrecognized product: '12'", game.Printed());
        Assert.False(GameControl.gameControl.IsNoAdsActive());
        Assert.DoesNotContain(12, CharactersControl.charactersControl.unlockedCharactersIds);
        var store = new PaidStore(purchases);
        // Hands the paid store to the manager as both the store controller and the extension
        // provider, so the remove-ads press below completes at once.
        purchases.OnInitialized(store, store);
        game.scene.Press("Settings");
        game.scene.Wait(0.5f);
        game.scene.Press("RemoveAds");
        Assert.True(GameControl.gameControl.IsNoAdsActive());
        // After a pause and resume, the remove-ads button must no longer appear.
        game.scene.Pause(true);
        game.scene.Pause(false);
        Assert.DoesNotContain("[RemoveAds", game.scene.Look());
    }
}
