using System;
using UnityEngine;

public class CharacterUnlocker : MonoBehaviour
{
    private static readonly int AMOUNT_OF_UNLOCKS_BEFORE_DUPLICATES = 5;

    [SerializeField]
    private GameObject gameServiceManager;

    private GameServiceManager gameService;

    void Start()
    {
        gameService = gameServiceManager.GetComponent<GameServiceManager>();
    }
    
    //Will unlock new character and assume there is at least one valid character left to unlock
    public Character UnlockRandomCharacter()
    {
        Character unlockedCharacter = RollCharacter();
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
        throw new Exception("No valid character was rolled");
    }

    public void UpdateAchievementsAfterUnlockingCharacter(Character character)
    {
        int unlockedAmount = CharactersControl.charactersControl.unlockedCharactersIds.Count;
        gameService.UnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_1");
        gameService.UpdateAchievementProgress(
            "ACHIEVEMENT_ID_PLACEHOLDER_2",
            gameService.GetPercentageOfAchievement(5d, unlockedAmount));
        gameService.UpdateAchievementProgress(
            "ACHIEVEMENT_ID_PLACEHOLDER_3",
            gameService.GetPercentageOfAchievement(10d, unlockedAmount));
        gameService.UpdateAchievementProgress(
            "ACHIEVEMENT_ID_PLACEHOLDER_4",
            gameService.GetPercentageOfAchievement(20d, unlockedAmount));
        gameService.UpdateAchievementProgress(
            "ACHIEVEMENT_ID_PLACEHOLDER_5",
            gameService.GetPercentageOfAchievement(30d, unlockedAmount));
        switch (character.id)
        {
            case 10: gameService.UnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_6"); break;
            case 11: gameService.UnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_7"); break;
            case 27: gameService.UnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_8"); break;
            case 28: gameService.UnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_9"); break;
            case 29: gameService.UnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_10"); break;
            case 30: gameService.UnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_11"); break;
            case 31: gameService.UnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_12"); break;
            case 21: gameService.UnlockAchievement("ACHIEVEMENT_ID_PLACEHOLDER_13"); break;
        }
    }
}
