namespace Game
{
    /// <summary>
    /// Languages of the texts. The order is the N key's cycle and the language panel's numbering.
    /// </summary>
    public enum TextLanguage
    {
        EN = 0,
        ES = 1,
        PT = 2,
        RU = 3,
        JA = 4,
        CH = 5
    }
}
