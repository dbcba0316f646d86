/// <summary>
/// Gathers the string ids for one leaderboard and a set of achievements in a static class, so
/// callers refer to them by name instead of repeating literals. Because they are const, their
/// values are compiled into each caller, and changing one means rebuilding the code that uses it.
/// </summary>
public static class GSIds {
    public const string leaderboard_score = "YOUR_LEADERBOARD_SCORE_ID";

    /// <summary>
    /// Achievement ids follow; most are grouped into numbered milestone series, and the rest carry
    /// no number in their names.
    /// </summary>
    public const string achievement_welcome = "YOUR_ACHIEVEMENT_WELCOME_ID";
    /// <summary>
    /// Score milestones step by 50, from 50 up to 200.
    /// </summary>
    public const string achievement_score_50 = "YOUR_ACHIEVEMENT_SCORE_50_ID";
    public const string achievement_score_100 = "YOUR_ACHIEVEMENT_SCORE_100_ID";
    public const string achievement_score_150 = "YOUR_ACHIEVEMENT_SCORE_150_ID";
    public const string achievement_score_200 = "YOUR_ACHIEVEMENT_SCORE_200_ID";
    /// <summary>
    /// Character-unlock milestones follow at 1, 5, 10, 20 and 30.
    /// </summary>
    public const string achievement_unlock_a_character = "YOUR_ACHIEVEMENT_UNLOCK_A_CHARACTER_ID";
    public const string achievement_unlock_5_characters = "YOUR_ACHIEVEMENT_UNLOCK_5_CHARACTERS_ID";
    public const string achievement_unlock_10_characters = "YOUR_ACHIEVEMENT_UNLOCK_10_CHARACTERS_ID";
    public const string achievement_unlock_20_characters = "YOUR_ACHIEVEMENT_UNLOCK_20_CHARACTERS_ID";
    public const string achievement_unlock_30_characters = "YOUR_ACHIEVEMENT_UNLOCK_30_CHARACTERS_ID";
    /// <summary>
    /// Jump-count milestones grow tenfold: 100, 1000, then 10000.
    /// </summary>
    public const string achievement_100_jumps = "YOUR_ACHIEVEMENT_100_JUMPS_ID";
    public const string achievement_1000_jumps = "YOUR_ACHIEVEMENT_1000_JUMPS_ID";
    public const string achievement_10000_jumps = "YOUR_ACHIEVEMENT_10000_JUMPS_ID";
    public const string achievement_the_answer_is_42 = "YOUR_ACHIEVEMENT_THE_ANSWER_IS_42_ID";
    public const string achievement_a_mans_best_friend = "YOUR_ACHIEVEMENT_A_MANS_BEST_FRIEND_ID";
    public const string achievement_a_womans_best_friend = "YOUR_ACHIEVEMENT_A_WOMANS_BEST_FRIEND_ID";
    public const string achievement_brainzzz = "YOUR_ACHIEVEMENT_BRAINZZZ_ID";
    public const string achievement_a_skullful_player = "YOUR_ACHIEVEMENT_A_SKULLFUL_PLAYER_ID";
    public const string achievement_toilet_paper_man = "YOUR_ACHIEVEMENT_TOILET_PAPER_MAN_ID";
    public const string achievement_the_only_one_that_counts = "YOUR_ACHIEVEMENT_THE_ONLY_ONE_THAT_COUNTS_ID";
    public const string achievement_one_small_step_for_men = "YOUR_ACHIEVEMENT_ONE_SMALL_STEP_FOR_MEN_ID";
    public const string achievement_vape_nation = "YOUR_ACHIEVEMENT_VAPE_NATION_ID";
}
