/*
 * After every Punch.Update, reads the private parried field and refills every weapon for each
 * frame it stays true.
 */
using HarmonyLib;

namespace UKammoReborn
{
    [HarmonyPatch(typeof(Punch), "Update")]
    public class ParryActionPatch
    {
        [HarmonyPostfix]
        public static void Postfix(Punch __instance)
        {
            bool isParried = Traverse.Create(__instance).Field("parried").GetValue<bool>();
            if (isParried)
            {
                Plugin.ResetAllAmmo();
            }
        }
    }
}
