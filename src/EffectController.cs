using UnityEngine;

/// <summary>
/// A pooled effect that goes back to the pool after its time.
/// </summary>
public class EffectController : MonoBehaviour, IEffect
{
    public void SetTimer(float time)
    {
        CancelInvoke("Off");
        Invoke("Off", time);
    }

    private void Off()
    {
        PoolingManager.PoolObject(gameObject);
    }
}
