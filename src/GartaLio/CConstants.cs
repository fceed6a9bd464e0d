/*
 * Shared string constants for menu paths and a settings folder path.
 */
namespace GartaLio
{
    public class CConstants
    {
        public const string ROOT_MENU = "Tools/GartaLio/";
        public const string ASSETS_MENU = "Assets/GartaLio/";

        public const string SETTINGS_PATH = "CustomSettings/";
    }
}
