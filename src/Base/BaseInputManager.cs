namespace Base
{
    /// <summary>
    /// Base of the game's input manager; it only makes it a singleton.
    /// </summary>
    public class BaseInputManager<T> : BaseSingleton<T> where T : BaseInputManager<T>
    {
    }
}
