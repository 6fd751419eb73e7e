// Stand-in for the BepInEx mod loader: only the members the plug-in uses. The host creates the
// plug-in with GameObject.AddComponent, as the loader does.
using System;
using UnityEngine;

namespace BepInEx
{
    public class BaseUnityPlugin : MonoBehaviour
    {
        protected ManualLogSource Logger { get; } = new ManualLogSource();
    }

    public class ManualLogSource
    {
        public void LogInfo(object data) => Console.WriteLine("[Info] " + data);
    }

    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string guid, string name, string version) { }
    }

    public class BepInProcess : Attribute
    {
        public BepInProcess(string processName) { }
    }
}
