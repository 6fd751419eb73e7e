/*
 * Runs before each GunControl.Update and charges ammunition only on the frame a mouse button goes
 * down: 1 for the left button, 5 for the right. The weapon kind comes from lowercase substrings of
 * the current weapon's name, and unmatched names pass through. When the charge fails, returning
 * false makes Harmony skip the original Update for that frame.
 */
using HarmonyLib;
using UnityEngine;

namespace UKammoReborn
{
    [HarmonyPatch(typeof(GunControl), "Update")]
    public class WeaponFireProcessorPatch
    {
        [HarmonyPrefix]
        public static bool Prefix(GunControl __instance)
        {
            if (__instance.currentWeapon == null) return true;

            string wName = __instance.currentWeapon.name.ToLower();
            Plugin.WeaponType activeWeapon = Plugin.WeaponType.Revolver;
            bool isAlt = wName.Contains("alt");

            if (wName.Contains("revolver")) activeWeapon = isAlt ? Plugin.WeaponType.AltRevolver : Plugin.WeaponType.Revolver;
            else if (wName.Contains("shotgun")) activeWeapon = Plugin.WeaponType.Shotgun;
            else if (wName.Contains("nailgun")) activeWeapon = isAlt ? Plugin.WeaponType.AltNailgun : Plugin.WeaponType.Nailgun;
            else if (wName.Contains("rocket")) activeWeapon = Plugin.WeaponType.RocketLauncher;
            else return true;

            if (Input.GetMouseButtonDown(0))
            {
                return Plugin.RequestFire(activeWeapon, 1);
            }
            else if (Input.GetMouseButtonDown(1))
            {
                return Plugin.RequestFire(activeWeapon, 5);
            }

            return true;
        }
    }
}
