namespace Game
{
    /// <summary>
    /// Enemy kinds: the obstacles of the other stages, then the main stage's ships and props. Saved
    /// as a number in prefabs and data.
    /// </summary>
    public enum EnemyType
    {
        CIRCLE_OBSTACLE = 0,
        DODGE_OBSTACLE = 1,
        MIRROR_OBSTACLE = 2,
        MAIN_SPINNER = 3,
        MAIN_CANNON = 4,
        MAIN_CATAPULT = 5,
        MAIN_CHARGER = 6,
        MAIN_FIELDUP = 7,
        MAIN_FIELDDOWN = 8,
        MAIN_HEAVY = 9,
        MAIN_LIGHT = 10,
        MAIN_MEDIUM = 11,
        MAIN_STAR = 12,
        MAIN_PORTAL = 13,
        MAIN_REFLECTOR = 14,
        MAIN_ROCK = 15,
        MAIN_RUBBER = 16,
        MAIN_RUNE = 17,
        MAIN_BOSS = 18,
        MAIN_SCOUT = 19,
        MAIN_SPLITTER = 20,
        MAIN_STATIC = 21,
        MAIN_TELEPORTER = 22,
        MAIN_WALL = 23
    }
}
