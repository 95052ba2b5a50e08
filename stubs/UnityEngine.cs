// Stand-in for the Unity engine: only the members that src/ calls. A bundle here is a plain text
// file with one asset name a line (such as assets/glowhue.mat), each loaded as a Material.
namespace UnityEngine;

public class Object
{
    public string name;

    public static T Instantiate<T>(T original) where T : Object => (T)original.MemberwiseClone();
}

public class Material : Object
{
}

public class AssetBundle : Object
{
    // Unity looks assets up by name ignoring case.
    private readonly Dictionary<string, Material> assets = new(StringComparer.OrdinalIgnoreCase);

    public static AssetBundle LoadFromFile(string path)
    {
        var bundle = new AssetBundle { name = Path.GetFileName(path) };
        foreach (var line in File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l != ""))
        {
            bundle.assets[line] = new Material { name = Path.GetFileNameWithoutExtension(line) };
        }
        return bundle;
    }

    public Object[] LoadAllAssets() => [.. assets.Values];

    public string[] GetAllAssetNames() => [.. assets.Keys];

    public T LoadAsset<T>(string name) where T : Object => assets.GetValueOrDefault(name) as T;
}

public static class Resources
{
    /// <summary>
    /// The game's own assets are files Resources/&lt;path&gt;.mat under the working folder.
    /// </summary>
    public static T Load<T>(string path) where T : Object =>
        File.Exists(Path.Combine("Resources", path + ".mat")) ? new Material { name = Path.GetFileName(path) } as T : null;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);

    public static void LogError(object message) => Console.WriteLine("Error: " + message);
}
