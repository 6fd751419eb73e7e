// Loads Plugin once as the mod loader does (its Awake applies the patches), then calls the game's
// stand-ins so the patches act; the counts and patches are process-wide, so tests run in one class.
using System.Linq;
using HarmonyLib;
using UKammoReborn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UKammoReborn.Plugin;

public class PluginTests
{
    /// <summary>
    /// Counts read right after the plug-in loaded, before any test changed them; static because the
    /// counts live for the whole process.
    /// </summary>
    static readonly int[] AtLoad;
    static readonly GunControl Gun;

    /// <summary>
    /// Runs once before the first test; AddComponent sends Awake to Plugin here, so the patches are
    /// in place for every test.
    /// </summary>
    static PluginTests()
    {
        new GameObject("BepInEx_Manager").AddComponent<Plugin>();
        AtLoad = CurrentAmmo.Values.ToArray();
        Gun = new GameObject("Player").AddComponent<GunControl>();
    }

    /// <summary>
    /// Iterates a snapshot array, so objects created during an Update (the HUD) don't break the
    /// loop; destroyed objects compare equal to null and are skipped.
    /// </summary>
    static void Frame()
    {
        foreach (var go in Resources.FindObjectsOfTypeAll<GameObject>())
            if (go != null) go.SendMessage("Update");
    }

    /// <summary>
    /// Returns 1 when the original GunControl.Update ran and 0 when a patch skipped it; a null name
    /// leaves no current weapon. The button is reset to -1 so later frames see no press. Only the
    /// gun's object gets Update.
    /// </summary>
    static int Press(int button, string weapon)
    {
        int shots = Gun.fired;
        Gun.currentWeapon = weapon == null ? null : new GameObject(weapon);
        Input.buttonDown = button;
        Gun.gameObject.SendMessage("Update");
        Input.buttonDown = -1;
        return Gun.fired - shots;
    }

    static void SetAll(int value)
    {
        foreach (var type in MaxAmmo.Keys) CurrentAmmo[type] = value;
    }

    /// <summary>
    /// A kill need not change the counts, so fresh enemies are killed until the sum changes or 100
    /// kills pass; a type that never drops leaves the counts as they were.
    /// </summary>
    static void KillUntilDrop(string enemyType)
    {
        int before = CurrentAmmo.Values.Sum();
        for (int kills = 0; kills < 100 && CurrentAmmo.Values.Sum() == before; kills++)
        {
            var enemy = new GameObject("Enemy").AddComponent<EnemyIdentifier>();
            Traverse.Create(enemy).Field("enemyType").SetValue(enemyType);
            enemy.Death();
        }
    }

    /// <summary>
    /// SingleOrDefault throws if a second HUD exists, so every call also checks there is at most
    /// one.
    /// </summary>
    static Text Hud() => Resources.FindObjectsOfTypeAll<Text>().SingleOrDefault(t => t.name == "AmmoHUDContainer");

    [Fact]
    public void LoadFillsCountsAndAppliesPatches()
    {
        // Compares Values in order, so both dictionaries must enumerate their keys alike.
        Assert.Equal(MaxAmmo.Values, AtLoad);
        Assert.Equal(new[] { "EnemyIdentifier.Death", "GunControl.Update", "Punch.Update" },
            Harmony.GetAllPatchedMethods().Select(m => m.DeclaringType.Name + "." + m.Name).OrderBy(n => n));
    }

    [Fact]
    public void LeftPressSpendsOneAndRightPressFive()
    {
        ResetAllAmmo();
        Assert.Equal(1, Press(0, "Revolver"));
        Assert.Equal(1, Press(1, "Revolver"));
        // 200, less 1 for the left press and 5 for the right: 194.
        Assert.Equal(194, CurrentAmmo[WeaponType.Revolver]);
    }

    [Fact]
    public void NoPartialShotSpendsNothingAndSkipsUpdate()
    {
        // No reset: only this count matters, and 3 is below what a right press needs.
        CurrentAmmo[WeaponType.RocketLauncher] = 3;
        Assert.Equal(0, Press(1, "Rocket Launcher"));
        Assert.Equal(3, CurrentAmmo[WeaponType.RocketLauncher]);
    }

    [Theory]
    [InlineData("Alternative Revolver", WeaponType.AltRevolver)]
    [InlineData("Shotgun", WeaponType.Shotgun)]
    [InlineData("Nailgun", WeaponType.Nailgun)]
    [InlineData("Alt Nailgun", WeaponType.AltNailgun)]
    public void WeaponNameChoosesTheCount(string weapon, WeaponType type)
    {
        ResetAllAmmo();
        Press(0, weapon);
        Assert.Equal(MaxAmmo.Where(m => m.Key != type), CurrentAmmo.Where(c => c.Key != type));
        Assert.Equal(MaxAmmo[type] - 1, CurrentAmmo[type]);
    }

    [Theory]
    [InlineData("Hammer")]
    [InlineData(null)]
    public void UnmatchedOrMissingWeaponPassesThrough(string weapon)
    {
        ResetAllAmmo();
        Assert.Equal(1, Press(1, weapon));
        Assert.Equal(MaxAmmo.Values, CurrentAmmo.Values);
    }

    [Fact]
    public void SupremeKillRefillsFourTimes()
    {
        SetAll(0);
        KillUntilDrop("Supreme Husk");
        // Every count started at 0, so each value is one drop; 60 is the revolver's 15 times 4.
        Assert.Equal(new[] { 60, 32, 12, 240, 100, 4 }, CurrentAmmo.Values);
    }

    [Theory]
    [InlineData("Greater Demon", 2)]
    [InlineData("Lesser Husk", 1)]
    public void TierMultipliesRefillClampedAtMaximum(string enemyType, int multiplier)
    {
        SetAll(0);
        // 199 plus any refill passes 200, so the revolver slot shows the clamp at its maximum
        // while the others show base times multiplier, e.g. 8 × 2 = 16 for Greater Demon.
        CurrentAmmo[WeaponType.Revolver] = 199;
        KillUntilDrop(enemyType);
        Assert.Equal(new[] { 200, 8, 3, 60, 25, 1 }.Select((n, i) => i == 0 ? n : n * multiplier), CurrentAmmo.Values);
    }

    [Fact]
    public void KillWithoutEnemyTypeIsIgnored()
    {
        SetAll(0);
        KillUntilDrop(null);
        // The sum never changes here, so KillUntilDrop makes all 100 kills.
        Assert.All(CurrentAmmo.Values, n => Assert.Equal(0, n));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ParryRefillsEveryCountOnlyWhenParried(bool parried)
    {
        SetAll(0);
        var punch = new GameObject("Arm").AddComponent<Punch>();
        Traverse.Create(punch).Field("parried").SetValue(parried);
        punch.gameObject.SendMessage("Update");
        Assert.Equal(parried ? MaxAmmo.Values : new[] { 0, 0, 0, 0, 0, 0 }, CurrentAmmo.Values);
    }

    [Fact]
    public void HudOnCanvasShowsTheCounts()
    {
        ResetAllAmmo();
        // The first frame builds the HUD under the Canvas; the frame after the press updates its
        // text to 199/200.
        var canvas = new GameObject("Canvas");
        Frame();
        Press(0, "Revolver");
        Frame();
        Assert.Same(canvas, Hud().transform.parent.gameObject);
        Assert.Equal("REV: 199/200\nALT REV: 100/100\nSHOTGUN: 50/50\nNAIL: 1000/1000\nALT NAIL: 500/500\nROCKET: 30/30", Hud().text);
        // Destroying the Canvas also destroys the HUD under it, so later tests start with neither.
        Object.Destroy(canvas);
    }

    [Fact]
    public void HudWaitsForCanvasTakesGameFontAndIsRebuilt()
    {
        // Relies on no Canvas being left by other tests.
        Frame();
        Assert.Null(Hud());
        var canvas = new GameObject("Canvas");
        Frame();
        // With no other Text present, the HUD font is Arial.ttf; once a Text with another font
        // exists, the rebuilt HUD takes that one.
        Assert.Equal("Arial.ttf", Hud().font.name);
        var label = new GameObject("Label").AddComponent<Text>();
        label.font = new Font { name = "VCR_OSD_MONO" };
        Object.Destroy(canvas);
        Frame();
        Assert.Null(Hud());
        canvas = new GameObject("Canvas");
        Frame();
        Assert.Same(canvas, Hud().transform.parent.gameObject);
        Assert.Equal("VCR_OSD_MONO", Hud().font.name);
        Object.Destroy(canvas);
        // The label is removed too, so its font can't reach a later HUD.
        Object.Destroy(label.gameObject);
    }
}
