/*
 * Declares the callback a bullet runs on a hit or at its end, the two ways a linear bullet can
 * end, and the values a bullet is fired with.
 */
using UnityEngine;

namespace SkyWar
{
    public delegate void BLT_Action(GameObject obj, Vector3 pos);

    public enum DestroyTypes
    {
        TimeDestroy = 0,
        Boundary = 1,
    }

    /// <summary>
    /// What a bullet is fired with.
    /// </summary>
    public class BulletStartInfomations
    {
        public LayerMask targetLayer;
        public float startSpeed;
        public float startLifeTime;
        public float startSize;
        /// <summary>
        /// Given in degrees around z; Bullet_Linearly treats 0 as straight up.
        /// </summary>
        public float startRotation;

        public BulletStartInfomations(LayerMask targetLayer, float damage, float speed, float lifeTime, float size, float rotation)
        {
            this.targetLayer = targetLayer;
            startSpeed = speed;
            startLifeTime = lifeTime;
            startSize = size;
            startRotation = rotation;
        }
    }
}
