using System.IO;
using System.Reflection;
using System.Text.Json;

namespace WK_Stamina_To_Hue;

/// <summary>
/// Does the host's part: the loader creates the plug-in and calls its Awake, then the game
/// initializes one hand cosmetic for each JSON file named on the command line.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var plugin = new Brivotro_S2H();
        typeof(Brivotro_S2H).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(plugin, null);
        var json = new JsonSerializerOptions { IncludeFields = true };
        foreach (var file in args)
        {
            var item = new Cosmetic_HandItem
            {
                cosmeticData = JsonSerializer.Deserialize<Cosmetic_HandItem.Cosmetic_HandItem_Data>(File.ReadAllText(file), json)
            };
            item.Initialize();
        }
    }
}
