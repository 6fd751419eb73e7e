/*
 * After EnemyIdentifier.Death, reads the enemyType field by reflection and passes its text form to
 * ProcessEnemyDeath, which looks for tier words inside that text; a null value is ignored.
 */
using HarmonyLib;
using UnityEngine;

namespace UKammoReborn
{
    [HarmonyPatch(typeof(EnemyIdentifier), "Death")]
    public class EnemyDeathActionPatch
    {
        [HarmonyPostfix]
        public static void Postfix(EnemyIdentifier __instance)
        {
            object enemyTypeObj = Traverse.Create(__instance).Field("enemyType").GetValue();
            if (enemyTypeObj != null)
            {
                Plugin.ProcessEnemyDeath(enemyTypeObj.ToString());
            }
        }
    }
}
