namespace Game
{
    /// <summary>
    /// What a pattern is for. LEVEL_NORMAL patterns sit in the normal list; every other filter is
    /// looked up in the special list. Saved as a number in the pattern data.
    /// </summary>
    public enum EnemyPatternFilter
    {
        LEVEL_NORMAL = 0,
        SHOOT_TUTORIAL = 1,
        SHIELD_TUTORIAL = 2,
        CHARGE_TUTORIAL = 3,
        RUNE_TUTORIAL = 4,
        RUNE_NORMAL_0 = 5,
        RUNE_NORMAL_1 = 6,
        RUNE_NORMAL_2 = 7,
        RUNE_NORMAL_3 = 8,
        RUNE_NORMAL_4 = 9,
        RUNE_NORMAL_5 = 10,
        RUNE_BOSS = 11,
        RUNE_FILL_TUTORIAL = 12,
        RUNE_FILL_NORMAL_0 = 13,
        RUNE_FILL_NORMAL_1 = 14,
        RUNE_FILL_NORMAL_2 = 15,
        RUNE_FILL_NORMAL_3 = 16,
        RUNE_FILL_NORMAL_4 = 17,
        RUNE_FILL_NORMAL_5 = 18,
        RUNE_FILL_BOSS = 19
    }
}
