namespace Game
{
    /// <summary>
    /// Kind of stage. NORMAL is no stage the game switches to; a ship on a NORMAL stage does not
    /// tilt.
    /// </summary>
    public enum StageType
    {
        MAIN = 0,
        DODGE = 1,
        MIRROR = 2,
        CIRCLE = 3,
        NORMAL = 4
    }
}
