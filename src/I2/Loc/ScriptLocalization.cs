/*
 * Typed shortcuts for fixed I2 localization keys. Each property looks up the translation on every
 * read, so the current language is always used.
 */
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        public static class NpcTalk_Blacksmith
        {
            public static string Line1 { get { return LocalizationManager.GetTranslation("NpcTalk/Blacksmith/Line1", true); } }
        }
        public static class TutorialSign
        {
            public static string Blacksmith { get { return LocalizationManager.GetTranslation("TutorialSign/Blacksmith", true); } }
            public static string Move { get { return LocalizationManager.GetTranslation("TutorialSign/Move", true); } }
        }
    }
}
