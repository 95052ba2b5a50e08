// Stand-in for BepInEx's logging: each call writes one line to the console.
namespace BepInEx.Logging;

public class ManualLogSource(string sourceName)
{
    public void LogInfo(object data) => Console.WriteLine($"[Info   : {sourceName}] {data}");

    public void LogError(object data) => Console.WriteLine($"[Error  : {sourceName}] {data}");
}
