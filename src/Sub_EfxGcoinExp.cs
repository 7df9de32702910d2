using UnityEngine;

public enum TypeEfxGcoinExp
{
    Gcoin,
    Gem,
}

/// <summary>
/// The coin and gem bursts shown where a reward is credited.
/// </summary>
public class Sub_EfxGcoinExp : MonoBehaviour
{
    private static Sub_EfxGcoinExp instance;

    [SerializeField] private GameObject efxGcoin;
    [SerializeField] private GameObject efxGem;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Shows the effect at from. target, value and count are kept for the callers that pass
    /// them as null and -1: the effect's own defaults.
    /// </summary>
    public static void CallEffectStatic(TypeEfxGcoinExp type, Transform from, Transform target, int value, int count)
    {
        if (instance == null) return;
        var efx = type == TypeEfxGcoinExp.Gcoin ? instance.efxGcoin : instance.efxGem;
        efx.transform.position = from.position;
        efx.SetActive(false);
        efx.SetActive(true);
    }
}
