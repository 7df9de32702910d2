/*
 * Small contracts through which health, damage, pooling, movement, bullets, drones and the stage
 * flow reach objects without naming their classes.
 */
using System;
using SkyWar;
using UnityEngine;

public interface IHealth
{
    float GetStartHealth();
    float GetCurrentHealth();
    void GainHealth(int amount);
}

public interface IAlive
{
    bool IsAlive();
}

public interface IDamageable
{
    /// <summary>
    /// ignoreInvincible is optional and is false when left out.
    /// </summary>
    void TakeDamage(Damager damager, bool ignoreInvincible = false);
}

public interface IPooling
{
    int GetID();
}

/// <summary>
/// What the stage flow asks of the player's plane.
/// </summary>
public interface IPlayerAction
{
    void ActionIgroneTime(float time);
    void ActionDeployed(float time);
    /// <summary>
    /// Unlike IDrone's ActionStart, this one takes a done callback.
    /// </summary>
    void ActionStart(Action done);
    void ActionLockTime(float time);
    void ActionVictory();
    void ActionReborn();
}

public interface IUseItem
{
    void UseItems(int id);
}

public interface IDrone
{
    void ActionStart();
    void OnChangePlayer();
    void ActionVictory();
    void ActionDefeat();
}

public interface IPath
{
    void SetPath(int idPath, Vector2 offset, float pathOffset, float delay, float spd);
}

public interface IMove
{
    void SetMove(Vector2 start, float angle, float spd);
}

public interface IBullet
{
    void SetBullet(BulletStartInfomations startInfo);
    void SetActions(BLT_Action collided, BLT_Action destroyed);
}

public interface IMissile
{
    void SetTarget(Transform target, float angle);
}

public interface IBulletLinearly
{
    void SetBullet(float speed, float lifeTime, LayerMask targetLayer, BLT_Action collided, BLT_Action destroyed);
}

public interface IRevoke
{
    void Revoke(float delay);
}

public interface ILayer
{
    LayerMask GetTargetLayer();
}

public interface IAppear
{
    void Appear();
}

public interface IGun
{
    void SetDieAction(Action dieAction);
}

public interface IEffect
{
    /// <summary>
    /// EffectController implements this: each call cancels any pending return to the pool and
    /// restarts the countdown, so the last time given wins.
    /// </summary>
    void SetTimer(float time);
}

public interface IBurn
{
    void Burn(float damage, float interval, int count);
}
