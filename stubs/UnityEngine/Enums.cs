// Stand-in for the Unity engine: the enums KeyCode, RuntimePlatform and SystemLanguage (values as in Unity).
namespace UnityEngine
{
    /// <summary>The keys the game names.</summary>
    public enum KeyCode
    {
        None = 0,
        Comma = 44,
        Alpha1 = 49, Alpha2 = 50,
        A = 97, D = 100, H = 104, J = 106, K = 107, M = 109, N = 110, X = 120,
        Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260,
        KeypadMinus = 269, KeypadPlus = 270,
        RightArrow = 275, LeftArrow = 276,
        End = 279,
        F1 = 282, F2 = 283, F3 = 284, F4 = 285, F5 = 286,
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17,
    }

    public enum SystemLanguage
    {
        Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Portuguese = 28,
        Russian = 30, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42,
    }
}
