/*
 * A BepInEx plugin that, on Awake, applies every Harmony patch in its assembly and then loads an
 * asset bundle from the folder holding the plugin DLL into the static AB. A postfix on
 * Cosmetic_HandItem.Initialize runs when the cosmetic's globalMaterialBase names no material under
 * Resources and is not empty. It then fetches that material from AB, stores a copy in the item's
 * private materialDict and sets it as the data's globalMaterialSwap. Each swap sprite with a
 * materialBase also gets its own copy. AB stays null until Awake loads it, so the first lookup
 * uses ?. to tolerate a missing bundle.
 */
using BepInEx;
using BepInEx.Logging;
using HarmonyLib;
using UnityEngine;

using System.IO;
using System.Reflection;

using System.Collections.Generic;

namespace WK_Stamina_To_Hue;

[BepInPlugin(MyPluginInfo.PLUGIN_GUID, MyPluginInfo.PLUGIN_NAME, MyPluginInfo.PLUGIN_VERSION)]
public class Brivotro_S2H : BaseUnityPlugin
{
    /// <summary>
    /// Static so it can be used without a plugin instance; it is assigned from the base logger at
    /// the start of Awake.
    /// </summary>
    internal new static ManualLogSource Logger;
    private Harmony _harmony;

    /// <summary>
    /// Stays null when the bundle file is missing, because Awake returns before loading it.
    /// </summary>
    public static AssetBundle AB;
    
    private void Awake()
    {
        Logger = base.Logger;
        Logger.LogInfo($"Plugin {MyPluginInfo.PLUGIN_GUID} is loaded!");
        Logger.LogInfo("WK_Stamina_To_Hue credits - Brivotro (also goes by alias Sample Maker)");
        
        _harmony = new Harmony("Brivotro WK Stamina To Hue");
        // PatchAll scans the executing assembly for [HarmonyPatch] classes, which includes
        // Cosmetic_HandItem_Patch below.
        _harmony.PatchAll();
        Logger.LogInfo("Brivotro's WK Stamina To Hue (PWKS2H) Harmony Patches applied successfully.");
        
        string assetBunpath = Path.Combine(
            Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
            "pwks2h.bundle"
        );
        if (!File.Exists(assetBunpath))
        {
            Logger.LogError($"PWKS2H - Asset bundle not found at: {assetBunpath}");
            // Returning here leaves AB null, so the postfix's first bundle lookup yields null and
            // logs an error instead of throwing.
            return;
        }
        Logger.LogInfo($"PWKS2H - Asset bundle found at: {assetBunpath}");
        Logger.LogInfo("PWKS2H - Loading asset bundle pwks2h.bundle.");
        AB = AssetBundle.LoadFromFile(assetBunpath);
        AB.LoadAllAssets();
        Logger.LogInfo("PWKS2H - All assets found in pwks2h.bundle: ");
        foreach (var name in AB.GetAllAssetNames())
        {
            Logger.LogInfo($"PWKS2H - {name}");
        }
    }
}

public class HarmonyThing{
    /// <summary>
    /// FieldRefAccess resolves each private field by name once, in the static initializer, and
    /// returns a by-ref accessor that can be read or assigned.
    /// </summary>
    private static readonly AccessTools.FieldRef<Cosmetic_HandItem, Dictionary<string, Material>> materialDictRef =
        AccessTools.FieldRefAccess<Cosmetic_HandItem, Dictionary<string, Material>>("materialDict");

    private static readonly AccessTools.FieldRef<Cosmetic_HandItem.Cosmetic_HandItem_Data, Material>
        globalMaterialSwapRef =
            AccessTools.FieldRefAccess<Cosmetic_HandItem.Cosmetic_HandItem_Data, Material>("globalMaterialSwap");
    
    private static readonly AccessTools.FieldRef<Cosmetic_HandItem.SwapSprite, Material> swapSpriteMatRef =
        AccessTools.FieldRefAccess<Cosmetic_HandItem.SwapSprite, Material>("material");
    [HarmonyPatch(typeof(Cosmetic_HandItem))]
    [HarmonyPatch("Initialize")]
    
    public static class Cosmetic_HandItem_Patch{
        [HarmonyPostfix]
        private static void Postfix(Cosmetic_HandItem __instance){
            Debug.Log("PWKS2H - Harmony Postfix on Initialize() initiated on " + __instance.cosmeticData.id + ".");
            // The game's own material path is tried first and the bundle is only a fallback: a
            // base named foo is looked up as Cosmetics/Materials/foo, then as assets/foo.mat.
            Material globMatBase = Resources.Load<Material>("Cosmetics/Materials/" + __instance.cosmeticData.globalMaterialBase);
            if (globMatBase == null && __instance.cosmeticData.globalMaterialBase != "")
            {
                globMatBase = Brivotro_S2H.AB?.LoadAsset<Material>("assets/" + __instance.cosmeticData.globalMaterialBase + ".mat");
                if (globMatBase == null){
                    Debug.LogError("PWKS2H - " + __instance.cosmeticData.globalMaterialBase + " not found in pwks2h.bundle.");
                    return;
                }
                Debug.Log("PWKS2H - " + __instance.cosmeticData.globalMaterialBase + " found in pwks2h.bundle.");
                
                Debug.Log("PWKS2H - Adding " + __instance.cosmeticData.globalMaterialBase + " to materialDict.");
                // Dictionary.Add throws if the key already exists. The dictionary receives an
                // instantiated copy, while globalMaterialSwap below receives the bundle asset
                // itself.
                materialDictRef(__instance).Add(__instance.cosmeticData.globalMaterialBase, Material.Instantiate(globMatBase));
                
                Debug.Log("PWKS2H - Applying " + __instance.cosmeticData.globalMaterialBase + " to globalMaterialSwap.");
                globalMaterialSwapRef(__instance.cosmeticData) = globMatBase;
                
                Debug.Log("PWKS2H - Applying " + __instance.cosmeticData.globalMaterialBase +" to spawSprite materials (swapSprite loop).");
                foreach (var swapSprite in __instance.cosmeticData.swapSprites)
                {
                    if (!string.IsNullOrEmpty(swapSprite.materialBase))
                    {
                        // The material is keyed by the sprite's materialBase but is always a fresh
                        // copy of the global base material, not a material named by that key.
                        Material swapSpriteMat = Material.Instantiate(Brivotro_S2H.AB.LoadAsset<Material>("assets/" + __instance.cosmeticData.globalMaterialBase + ".mat"));
                        if(swapSpriteMat != null){
                            materialDictRef(__instance).Add(swapSprite.materialBase, swapSpriteMat);
                        }
                        swapSpriteMatRef(swapSprite) = swapSpriteMat;
                    }
                }
            }
        }
    }
}
