// Stand-in for BepInEx, the mod loader that hosts the plug-in: only the members that src/ calls.
using System.Reflection;
using BepInEx.Logging;

namespace BepInEx;

[AttributeUsage(AttributeTargets.Class)]
public class BepInPlugin : Attribute
{
    public BepInPlugin(string GUID, string Name, string Version) => this.Name = Name;

    public string Name { get; }
}

public abstract class BaseUnityPlugin
{
    protected BaseUnityPlugin() => Logger = new ManualLogSource(GetType().GetCustomAttribute<BepInPlugin>().Name);

    /// <summary>
    /// The plug-in's log, named after its BepInPlugin name.
    /// </summary>
    protected ManualLogSource Logger { get; }
}
