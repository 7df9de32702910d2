using UnityEngine;

/// <summary>
/// Base for pooled characters that have health and can be damaged and destroyed.
/// </summary>
public abstract class Sub_Character : Sub_Object, IHealth, IAlive, IDamageable
{
    public abstract float GetStartHealth(); // Return start health
    public abstract float GetCurrentHealth();// Return current health
    public abstract void GainHealth(int amount);// Method called to increases the current health
    public abstract bool IsAlive();// Method to check if the object is alive
    public abstract void TakeDamage(Damager damager, bool ignoreInvincible = false);// Method called to apply damage
    public abstract void Destroyed();//Method called when the object is destroyed
}

[RequireComponent(typeof(ObjectPool))]
public class Sub_Object : MonoBehaviour, IPooling
{
    [HideInInspector, SerializeField]
    protected ObjectPool m_OPScript;

    /// <summary>
    /// The pool reference is cached in the editor, which RequireComponent guarantees exists, so
    /// GetID does not search at runtime.
    /// </summary>
    protected virtual void OnValidate()
    {
        m_OPScript = GetComponent<ObjectPool>();
    }

    public int GetID()
    {
        return m_OPScript.id;
    }
}

/// <summary>
/// Carries the damage amount passed to TakeDamage.
/// </summary>
public class Damager
{
    public float damage;

    public Damager(float dmg)
    {
        damage = dmg;
    }
}
