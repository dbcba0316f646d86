/*
 * Picks a character to unlock with a rarity-weighted random roll that skips the default character,
 * and records the unlock in the shared CharactersControl. It then pushes achievement updates
 * through the GameServiceManager found in Start. The achievement update reads the unlocked count
 * after the new id has been added, so that order must be kept.
 */
using System;
using UnityEngine;

public class CharacterUnlocker : MonoBehaviour
{
    /// <summary>
    /// While the unlocked count is at most this value, rolls of owned characters are rerolled. With
    /// 3 ids unlocked a duplicate roll is discarded; with 6 it is kept.
    /// </summary>
    private static readonly int AMOUNT_OF_UNLOCKS_BEFORE_DUPLICATES = 5;

    [SerializeField]
    private GameObject gameServiceManager;

    private GameServiceManager gameService;

    void Start()
    {
        // The achievement methods below use this lookup, so Start must have run before they are
        // called.
        gameService = gameServiceManager.GetComponent<GameServiceManager>();
    }
    
    //Will unlock new character and assume there is at least one valid character left to unlock
    public Character UnlockRandomCharacter()
    {
        Character unlockedCharacter = RollCharacter();
        // Ends on the first roll of a character that is not owned. Once more than five ids are
        // unlocked, the first roll is kept even if it is a duplicate.
        while (CharactersControl.charactersControl.unlockedCharactersIds.Count <= AMOUNT_OF_UNLOCKS_BEFORE_DUPLICATES
            && CharactersControl.charactersControl.IsCharacterUnlockedWithId(unlockedCharacter.id))
        {
            unlockedCharacter = RollCharacter();
        }
        CharactersControl.charactersControl.UnlockCharacterWithId(unlockedCharacter.id);
        UpdateAchievementsAfterUnlockingCharacter(unlockedCharacter);
        return unlockedCharacter;
    }

    private Character RollCharacter()
    {
        // Weights each non-default character by 1/rarityUnlockTable. Tables 1 and 4 give weights 1
        // and 0.25, a total of 1.25, so a roll of 1.1 passes the first running sum of 1.0 and
        // stops at the second, 1.25. List order decides which character owns each slice.
        float maxValue = 0f;
        foreach (Character character in CharactersControl.characters)
        {
            if (character.id != CharactersControl.DEFAULT_CHARACTER_ID)
            {
                maxValue += 1f / character.rarityUnlockTable;
            }
        }
        float rolledValue = UnityEngine.Random.Range(0f, maxValue);
        float currentValue = 0;
        foreach (Character character in CharactersControl.characters)
        {
            if (character.id != CharactersControl.DEFAULT_CHARACTER_ID)
            {
                currentValue += 1f / character.rarityUnlockTable;
                if (rolledValue <= currentValue)
                {
                    return character;
                }
            }
        }
        // Reached when there is no non-default character to return.
        throw new Exception("No valid character was rolled");
    }

    public void UpdateAchievementsAfterUnlockingCharacter(Character character)
    {
        // The count is read after the unlock, so it includes the new character. This method is
        // also called after a purchased character is granted.
        int unlockedAmount = CharactersControl.charactersControl.unlockedCharactersIds.Count;
        gameService.UnlockAchievement(GSIds.achievement_unlock_a_character);
        gameService.UpdateAchievementProgress(
            GSIds.achievement_unlock_5_characters,
            gameService.GetPercentageOfAchievement(5d, unlockedAmount));
        gameService.UpdateAchievementProgress(
            GSIds.achievement_unlock_10_characters,
            gameService.GetPercentageOfAchievement(10d, unlockedAmount));
        gameService.UpdateAchievementProgress(
            GSIds.achievement_unlock_20_characters,
            gameService.GetPercentageOfAchievement(20d, unlockedAmount));
        gameService.UpdateAchievementProgress(
            GSIds.achievement_unlock_30_characters,
            gameService.GetPercentageOfAchievement(30d, unlockedAmount));
        // Only the listed ids grant a character-specific achievement; other ids get just the
        // generic and count-based ones.
        switch (character.id)
        {
            case CharactersControl.ID_PUPPY: gameService.UnlockAchievement(GSIds.achievement_a_mans_best_friend); break;
            case CharactersControl.ID_KITTEN: gameService.UnlockAchievement(GSIds.achievement_a_womans_best_friend); break;
            case CharactersControl.ID_ZOMBIE: gameService.UnlockAchievement(GSIds.achievement_brainzzz); break;
            case CharactersControl.ID_SKELETON: gameService.UnlockAchievement(GSIds.achievement_a_skullful_player); break;
            case CharactersControl.ID_MUMMY: gameService.UnlockAchievement(GSIds.achievement_toilet_paper_man); break;
            case CharactersControl.ID_COUNT_DRACULA: gameService.UnlockAchievement(GSIds.achievement_the_only_one_that_counts); break;
            case CharactersControl.ID_ASTRONAUT: gameService.UnlockAchievement(GSIds.achievement_one_small_step_for_men); break;
            case CharactersControl.ID_FUPA_TROOPA: gameService.UnlockAchievement(GSIds.achievement_vape_nation); break;
        }
    }
}
