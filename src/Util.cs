using UnityEngine;

public class Util
{
    /// <summary>
    /// True where the engine reports a Chinese system language; false switches the texts to English.
    /// </summary>
    public static bool SystemLanguage()
    {
        return Application.systemLanguage == UnityEngine.SystemLanguage.Chinese;
    }
}
