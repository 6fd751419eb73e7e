// Stand-in for the game's own classes that the patches hook and the plug-in reads: plain bodies
// that let the plug-in run, not the game. The patched methods are kept from inlining.
using System.Runtime.CompilerServices;
using UnityEngine;

public class GunControl : MonoBehaviour
{
    public GameObject currentWeapon;
    /// <summary>Counts the shots this Update stands for, so a run shows whether it ran.</summary>
    public int fired;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Update()
    {
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) fired++;
    }
}

public class EnemyIdentifier : MonoBehaviour
{
    private object enemyType;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Death() => print((enemyType ?? "unknown enemy") + " died");
}

public class Punch : MonoBehaviour
{
    private bool parried;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Update() { }
}

public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    public static T Instance;

    private void Awake() => Instance = (T)this;
}

public class NewMovement : MonoSingleton<NewMovement> { }
