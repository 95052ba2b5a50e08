/*
 * Runs the plug-in as the example does and checks what its Initialize postfix leaves in a hand
 * item. Each test writes pwks2h.bundle beside the test binary, resets the static bundle and
 * invokes the private Awake by reflection. It then builds items and reads private fields through
 * Harmony field refs. Log lines are caught by redirecting the console, which Dispose restores
 * after removing the patches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using HarmonyLib;
using UnityEngine;
using Xunit;

namespace WK_Stamina_To_Hue.Tests;

/// <summary>
/// Loads the plug-in as the example does. Each test awakes it once and the patches are removed
/// after it, since a postfix patched twice runs twice.
/// </summary>
public class PluginTests : IDisposable
{
    /// <summary>
    /// Kept so Dispose can restore the real console; tests read log lines from output instead.
    /// </summary>
    private readonly TextWriter console = Console.Out;
    private readonly StringWriter output = new();

    public PluginTests() => Console.SetOut(output);

    public void Dispose()
    {
        // UnpatchAll with no id removes patches of every owner, so the plug-in's own patches go
        // too.
        new Harmony("tests").UnpatchAll();
        Console.SetOut(console);
    }

    /// <summary>
    /// Awake(null) deletes the bundle to simulate a missing one; AB is cleared first so a failed
    /// load leaves null, not the previous test's bundle.
    /// </summary>
    private static void Awake(params string[] bundle)
    {
        var path = Path.Combine(AppContext.BaseDirectory, "pwks2h.bundle");
        if (bundle == null) File.Delete(path); else File.WriteAllLines(path, bundle);
        Brivotro_S2H.AB = null;
        typeof(Brivotro_S2H).GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(new Brivotro_S2H(), null);
    }

    /// <summary>
    /// Each material base becomes one swap sprite, in order, before the patched Initialize runs.
    /// </summary>
    private static Cosmetic_HandItem Initialize(string globalMaterialBase, params string[] materialBases)
    {
        var item = new Cosmetic_HandItem { cosmeticData = new() { id = "item", globalMaterialBase = globalMaterialBase } };
        foreach (var materialBase in materialBases)
        {
            item.cosmeticData.swapSprites.Add(new() { materialBase = materialBase });
        }
        item.Initialize();
        return item;
    }

    private static Dictionary<string, Material> MaterialDict(Cosmetic_HandItem item) =>
        AccessTools.FieldRefAccess<Cosmetic_HandItem, Dictionary<string, Material>>("materialDict")(item);

    [Fact]
    public void AwakeLoadsTheBundleBesideTheDll()
    {
        Awake("assets/glowhue.mat", "assets/other.mat");
        Assert.Equal(["assets/glowhue.mat", "assets/other.mat"], Brivotro_S2H.AB.GetAllAssetNames());
    }

    [Fact]
    public void AwakeWithoutBundleLogsAndLeavesItNull()
    {
        Awake(null);
        Assert.Null(Brivotro_S2H.AB);
        Assert.Contains("Asset bundle not found", output.ToString());
        Assert.Empty(MaterialDict(Initialize("missing", "base1")));
        Assert.Contains("missing not found in pwks2h.bundle.", output.ToString());
    }

    [Fact]
    public void MaterialOnlyInBundleIsCopiedIntoTheItem()
    {
        Awake("assets/glowhue.mat");
        // The empty base checks that a sprite with no base gets no dictionary entry and no
        // material.
        var item = Initialize("GlowHue", "base1", "");
        var asset = Brivotro_S2H.AB.LoadAsset<Material>("assets/glowhue.mat");
        var dict = MaterialDict(item);

        Assert.Equal(["GlowHue", "base1"], dict.Keys);
        // Every dictionary value is its own copy, while globalMaterialSwap holds the bundle asset
        // itself.
        Assert.All(dict.Values, copy => Assert.NotSame(asset, copy));
        Assert.NotSame(dict["GlowHue"], dict["base1"]);
        Assert.Same(asset, AccessTools.FieldRefAccess<Cosmetic_HandItem.Cosmetic_HandItem_Data, Material>("globalMaterialSwap")(item.cosmeticData));
        var spriteMaterial = AccessTools.FieldRefAccess<Cosmetic_HandItem.SwapSprite, Material>("material");
        Assert.Same(dict["base1"], spriteMaterial(item.cosmeticData.swapSprites[0]));
        Assert.Null(spriteMaterial(item.cosmeticData.swapSprites[1]));
    }

    [Fact]
    public void MaterialInResourcesOrNowhereAddsNothing()
    {
        // A relative path, because the Resources stub looks under the working folder.
        Directory.CreateDirectory("Resources/Cosmetics/Materials");
        File.WriteAllText("Resources/Cosmetics/Materials/ingame.mat", "");
        Awake("assets/ingame.mat");

        Assert.Empty(MaterialDict(Initialize("ingame", "base1")));
        // Output builds up over the test, so this check must come before the missing lookup logs.
        Assert.DoesNotContain("not found", output.ToString());
        Assert.Empty(MaterialDict(Initialize("missing", "base1")));
        Assert.Contains("missing not found in pwks2h.bundle.", output.ToString());
    }
}
