// Stand-in for the I2 Localization plug-in: it keeps the language set.
namespace I2.Loc
{
    public static class LocalizationManager
    {
        public static string CurrentLanguage;
    }
}
