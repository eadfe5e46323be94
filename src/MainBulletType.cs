namespace Game
{
    /// <summary>
    /// Bullet kinds of the main stage. BulletsLogic pools the first ten; BOUNCEER only counts as a
    /// bounce bullet.
    /// </summary>
    public enum MainBulletType
    {
        ENEMY_BULLET = 0,
        ENEMY_BULLET_SMALL = 1,
        FRIENDLY_BULLET = 2,
        FRIENDLY_BULLET_SMALL = 3,
        CHARGER = 4,
        TELEPORTER = 5,
        SHIP1 = 6,
        SHIP2 = 7,
        LASER1 = 8,
        LASER2 = 9,
        BOUNCEER = 10
    }
}
