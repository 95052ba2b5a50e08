/*
 * Constants passed to the BepInPlugin attribute: identifier, display name and version.
 */
namespace WK_Stamina_To_Hue;

public static class MyPluginInfo
{
    public const string PLUGIN_GUID = "WK_Stamina_To_Hue";
    public const string PLUGIN_NAME = "WK Stamina To Hue";
    public const string PLUGIN_VERSION = "1.0.0";
}
