/*
 * Keeps a per-weapon ammunition count against fixed maximums and draws the counts as a text block
 * on the game's canvas. Awake fills every count first and only then applies all Harmony patches in
 * the assembly, so the patches find CurrentAmmo populated. The patches change the counts through
 * the static members: the fire patch spends through RequestFire, the death patch refills through
 * ProcessEnemyDeath, and the parry patch calls ResetAllAmmo. Update rebuilds the HUD whenever it
 * is missing and otherwise rewrites its text every frame from both dictionaries.
 */
using BepInEx;
using UnityEngine;
using UnityEngine.UI;
using HarmonyLib;
using System.Collections.Generic;

namespace UKammoReborn
{
    [BepInPlugin("com.username.ukammoreborn", "UKammoReborn", "1.0.2")]
    [BepInProcess("ultrakill.exe")]
    public class Plugin : BaseUnityPlugin
    {
        /// <summary>
        /// Fixed capacity per weapon; it needs a key for every WeaponType, because ResetAllAmmo and
        /// the HUD index it by each one.
        /// </summary>
        public static Dictionary<WeaponType, int> MaxAmmo = new Dictionary<WeaponType, int>
        {
            { WeaponType.Revolver, 200 },
            { WeaponType.AltRevolver, 100 },
            { WeaponType.Shotgun, 50 },
            { WeaponType.Nailgun, 1000 },
            { WeaponType.AltNailgun, 500 },
            { WeaponType.RocketLauncher, 30 }
        };

        /// <summary>
        /// Starts empty and is filled only by ResetAllAmmo; RequestFire, the refills and the HUD
        /// all assume every key is already present.
        /// </summary>
        public static Dictionary<WeaponType, int> CurrentAmmo = new Dictionary<WeaponType, int>();

        /// <summary>
        /// Shared across frames so the HUD is built once per canvas instead of every frame.
        /// </summary>
        private static GameObject _hudContainer;
        private static Text _hudText;
        /// <summary>
        /// Cached once found; while it stays null, each rebuild repeats the font search.
        /// </summary>
        private static Font _gameFont;

        private void Awake()
        {
            ResetAllAmmo();
            var harmony = new Harmony("com.username.ukammoreborn");
            harmony.PatchAll(typeof(Plugin).Assembly);
            Logger.LogInfo("UKammoReborn 1.0.2: Heavy Weapons Arsenal Engine Loaded Successfully.");
        }

        private void Update()
        {
            // Unity's null check also reports destroyed objects, so a HUD lost with its canvas is
            // rebuilt here; CreateAmmoHUD keeps returning early until a "Canvas" object exists.
            if (_hudText == null || _hudContainer == null)
            {
                CreateAmmoHUD();
            }
            else
            {
                UpdateHUDText();
            }
        }

        public static void ResetAllAmmo()
        {
            foreach (WeaponType type in System.Enum.GetValues(typeof(WeaponType)))
            {
                // The dictionary indexer throws if MaxAmmo lacks any enum value.
                CurrentAmmo[type] = MaxAmmo[type];
            }
        }

        public static bool RequestFire(WeaponType type, int cost)
        {
            // No partial shots: with 3 left and a cost of 5, nothing is spent and false is
            // returned.
            if (CurrentAmmo[type] >= cost)
            {
                CurrentAmmo[type] -= cost;
                return true;
            }
            return false;
        }

        public static void ProcessEnemyDeath(string enemyTypeString)
        {
            // The roll lies in 0..100 and succeeds at or below the chance, so a Supreme name (75)
            // drops about three times in four.
            float roll = Random.Range(0f, 100f);
            float dropChance = 50f;

            // Tested in this order, so a name with several tier words takes the first match; a
            // name with none keeps 50.
            if (enemyTypeString.Contains("Supreme")) dropChance = 75f;
            else if (enemyTypeString.Contains("Greater")) dropChance = 50f;
            else if (enemyTypeString.Contains("Lesser")) dropChance = 25f;

            if (roll <= dropChance)
            {
                // Supreme is tested last, so it overrides Greater; any other name keeps 1.
                int multiplier = 1;
                if (enemyTypeString.Contains("Greater")) multiplier = 2;
                if (enemyTypeString.Contains("Supreme")) multiplier = 4;

                // Each refill is clamped to its maximum: a Supreme kill adds 15 * 4 = 60 revolver
                // rounds, but 190 becomes 200, not 250.
                CurrentAmmo[WeaponType.Revolver] = Mathf.Min(MaxAmmo[WeaponType.Revolver], CurrentAmmo[WeaponType.Revolver] + (15 * multiplier));
                CurrentAmmo[WeaponType.AltRevolver] = Mathf.Min(MaxAmmo[WeaponType.AltRevolver], CurrentAmmo[WeaponType.AltRevolver] + (8 * multiplier));
                CurrentAmmo[WeaponType.Shotgun] = Mathf.Min(MaxAmmo[WeaponType.Shotgun], CurrentAmmo[WeaponType.Shotgun] + (3 * multiplier));
                CurrentAmmo[WeaponType.Nailgun] = Mathf.Min(MaxAmmo[WeaponType.Nailgun], CurrentAmmo[WeaponType.Nailgun] + (60 * multiplier));
                CurrentAmmo[WeaponType.AltNailgun] = Mathf.Min(MaxAmmo[WeaponType.AltNailgun], CurrentAmmo[WeaponType.AltNailgun] + (25 * multiplier));
                CurrentAmmo[WeaponType.RocketLauncher] = Mathf.Min(MaxAmmo[WeaponType.RocketLauncher], CurrentAmmo[WeaponType.RocketLauncher] + (1 * multiplier));

                Vector3 spawnPoint = MonoSingleton<NewMovement>.Instance != null ? MonoSingleton<NewMovement>.Instance.transform.position : Vector3.zero;
                print("UKammoReborn: Enemy dropped ammo resources near player context framework.");
            }
        }

        public static void CreateAmmoHUD()
        {
            GameObject canvasObj = GameObject.Find("Canvas");
            if (canvasObj == null) return;

            // Removes any earlier container so a rebuild never leaves two counters on screen.
            if (_hudContainer != null) Object.Destroy(_hudContainer);

            // Searches every loaded Text, inactive ones included, for a font with a matching name;
            // if none turns up, the built-in font is used below.
            if (_gameFont == null)
            {
                foreach (Text txt in Resources.FindObjectsOfTypeAll<Text>())
                {
                    if (txt.font != null && (txt.font.name.Contains("VCR") || txt.font.name.Contains("Vermin")))
                    {
                        _gameFont = txt.font;
                        break;
                    }
                }
            }

            _hudContainer = new GameObject("AmmoHUDContainer");
            _hudContainer.transform.SetParent(canvasObj.transform, false);
            RectTransform rect = _hudContainer.AddComponent<RectTransform>();
            rect.sizeDelta = new Vector2(400f, 250f);
            // Anchor and pivot both sit at the bottom-right corner, and the offset moves the box
            // 40 units left and 60 up, so the 400x250 box grows up and left from there.
            rect.anchorMin = new Vector2(1f, 0f);
            rect.anchorMax = new Vector2(1f, 0f);
            rect.pivot = new Vector2(1f, 0f);
            rect.anchoredPosition = new Vector2(-40f, 60f);

            _hudText = _hudContainer.AddComponent<Text>();
            _hudText.font = _gameFont != null ? _gameFont : Resources.GetBuiltinResource<Font>("Arial.ttf");
            _hudText.fontSize = 20;
            _hudText.color = new Color(1f, 0.15f, 0.15f, 0.95f);
            _hudText.alignment = TextAnchor.LowerRight;
            
            Shadow textShadow = _hudContainer.AddComponent<Shadow>();
            textShadow.effectColor = new Color(0f, 0f, 0f, 0.9f);
            textShadow.effectDistance = new Vector2(2f, -2f);
        }

        private static void UpdateHUDText()
        {
            if (_hudText == null) return;
            
            // Rebuilt every frame from the live counts, each line as current/maximum.
            _hudText.text = 
                $"REV: {CurrentAmmo[WeaponType.Revolver]}/{MaxAmmo[WeaponType.Revolver]}\n" +
                $"ALT REV: {CurrentAmmo[WeaponType.AltRevolver]}/{MaxAmmo[WeaponType.AltRevolver]}\n" +
                $"SHOTGUN: {CurrentAmmo[WeaponType.Shotgun]}/{MaxAmmo[WeaponType.Shotgun]}\n" +
                $"NAIL: {CurrentAmmo[WeaponType.Nailgun]}/{MaxAmmo[WeaponType.Nailgun]}\n" +
                $"ALT NAIL: {CurrentAmmo[WeaponType.AltNailgun]}/{MaxAmmo[WeaponType.AltNailgun]}\n" +
                $"ROCKET: {CurrentAmmo[WeaponType.RocketLauncher]}/{MaxAmmo[WeaponType.RocketLauncher]}";
        }

        public enum WeaponType { Revolver, AltRevolver, Shotgun, Nailgun, AltNailgun, RocketLauncher }
    }
}
