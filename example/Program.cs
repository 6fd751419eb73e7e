// The example host: does the mod loader's part (creates Plugin on a GameObject) and the engine's
// (sends Update to every object each frame, the mouse feeds Input) through the stand-ins in stubs/.
using System;
using System.Linq;
using HarmonyLib;
using UKammoReborn;
using UnityEngine;
using UnityEngine.UI;

void Frame()
{
    foreach (var go in Resources.FindObjectsOfTypeAll<GameObject>())
        if (go != null) go.SendMessage("Update");
}

void Press(int button)
{
    Input.buttonDown = button;
    Frame();
    Input.buttonDown = -1;
}

void Show(string step)
{
    Console.WriteLine($"-- {step}: " + string.Join(", ", Plugin.CurrentAmmo.Select(a => $"{a.Key} {a.Value}")));
    var hud = Resources.FindObjectsOfTypeAll<Text>().FirstOrDefault(t => t.name == "AmmoHUDContainer");
    Console.WriteLine(hud == null ? "HUD: none" : $"HUD ({hud.font.name}, under {hud.transform.parent.gameObject.name} #{hud.transform.parent.GetHashCode()}):\n{hud.text}");
}

// 1. Load
new GameObject("BepInEx_Manager").AddComponent<Plugin>();
Console.WriteLine("Patched: " + string.Join(", ", Harmony.GetAllPatchedMethods().Select(m => m.DeclaringType.Name + "." + m.Name)));
Show("Load");

// 2. Fire: one left and one right press a weapon, then right presses on the rockets until one is refused.
var player = new GameObject("Player");
player.AddComponent<NewMovement>();
var gun = player.AddComponent<GunControl>();
var punch = player.AddComponent<Punch>();
foreach (var weapon in new[] { "Revolver", "Alternative Revolver", "Shotgun", "Nailgun", "Alternative Nailgun", "Rocket Launcher", "Hammer" })
{
    gun.currentWeapon = new GameObject(weapon);
    int shots = gun.fired;
    Press(0);
    Press(1);
    Console.WriteLine($"{weapon}: 2 presses, {gun.fired - shots} fired");
}
gun.currentWeapon = GameObject.Find("Rocket Launcher");
for (int presses = 1; presses <= 10; presses++)
{
    int shots = gun.fired;
    Press(1);
    if (gun.fired == shots)
    {
        Console.WriteLine($"Rocket Launcher: right press {presses} refused with {Plugin.CurrentAmmo[Plugin.WeaponType.RocketLauncher]} left");
        break;
    }
}
Show("Fire");

// 3. Enemy death: each tier is killed until one drops; the unknown one only once.
foreach (var type in new[] { "Supreme Husk", "Greater Demon", "Lesser Husk", null })
{
    int before = Plugin.CurrentAmmo.Values.Sum();
    for (int kills = 0; kills < 100 && Plugin.CurrentAmmo.Values.Sum() == before; kills++)
    {
        var enemy = new GameObject("Enemy").AddComponent<EnemyIdentifier>();
        Traverse.Create(enemy).Field("enemyType").SetValue(type);
        enemy.Death();
        if (type == null) break;
    }
    Show("Enemy death: " + (type ?? "no type"));
}

// 4. Parry
Traverse.Create(punch).Field("parried").SetValue(true);
Frame();
Traverse.Create(punch).Field("parried").SetValue(false);
Show("Parry");

// 5. HUD: none without a Canvas, built under one, following the counts, rebuilt on a new Canvas.
gun.currentWeapon = new GameObject("Revolver");
Frame();
Show("HUD without a Canvas");
new GameObject("Label").AddComponent<Text>().font = new Font { name = "VCR_OSD_MONO" };
var canvas = new GameObject("Canvas");
Frame();
Frame();
Show("HUD on a Canvas");
Press(0);
Frame();
Show("HUD after a left press");
UnityEngine.Object.Destroy(canvas);
Frame();
Show("HUD after the Canvas is destroyed");
new GameObject("Canvas");
Frame();
Press(1);
Frame();
Show("HUD on a new Canvas, after a right press");
