namespace Game
{
    /// <summary>
    /// Play style of a match, in the order the style picker lists them. Saved as a number.
    /// </summary>
    public enum StyleType
    {
        STANDARD = 0,
        LASER = 1,
        ONEDIMENSION = 2,
        PATIENT = 3,
        INFINITE = 4
    }
}
