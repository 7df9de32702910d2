/*
 * Moves a pooled bullet in a straight line and checks each frame's step for hits before taking it.
 * Update works out the next position from speed, frame time and the start rotation. HitDetected
 * then casts a line from every check point to where that point would land. A hit runs OnCollide
 * and DestroyedEffect and pools the bullet; otherwise the bullet moves. The end test, by lifetime
 * or by area, runs every frame, and OnDestroyed passes the bullet itself to the destroyed action
 * before pooling it.
 */
using UnityEngine;

namespace SkyWar.Bullet
{
    /// <summary>
    /// Flies straight along its start rotation (0 is up), hitting through linecasts from its check
    /// points, and ends by time or by leaving the area as destroyType says.
    /// </summary>
    public class Bullet_Linearly : Bullet_Controller, IBulletLinearly
    {
        [SerializeField] protected DestroyTypes destroyType = DestroyTypes.Boundary;
        [SerializeField] protected Transform parentPoints;
        [SerializeField, Range(0.1f, 3f)] protected float[] pointRadius = { 0.1f };

        protected float distance, distanceMove, rootBltSpd;
        protected Vector3 lastFrame, estimateFrame;
        protected bool stop;
        protected RaycastHit2D hit2D;

        private Transform[] checkPoints;
        private Vector2[] offsets;

        /// <summary>
        /// Each child of parentPoints becomes a check point, and its offset from the root is fixed
        /// as it stands in Awake. With no such children, the root itself is the only point, at zero
        /// offset.
        /// </summary>
        protected virtual void Awake()
        {
            int count = parentPoints != null ? parentPoints.childCount : 0;
            checkPoints = new Transform[count];
            offsets = new Vector2[count];
            for (int i = 0; i < count; i++)
            {
                checkPoints[i] = parentPoints.GetChild(i);
                offsets[i] = transform.position - checkPoints[i].position;
            }
            if (count == 0)
            {
                checkPoints = new Transform[] { transform };
                offsets = new Vector2[] { Vector2.zero };
            }
        }

        protected virtual void OnEnable()
        {
            estimateFrame = transform.position;
            stop = false;
        }

        protected virtual void Update()
        {
            if (actived && !stop)
            {
                // Degrees become radians with 90 added, so rotation 0 gives (cos 90°, sin 90°) =
                // (0, 1), straight up. At speed 8 and a 0.02 s frame, the step is 0.16.
                distance = rootBltSpd * Time.deltaTime;
                lastFrame = transform.position;
                estimateFrame.x = lastFrame.x + distance * Mathf.Cos((startInfo.startRotation + 90) * Mathf.PI / 180);
                estimateFrame.y = lastFrame.y + distance * Mathf.Sin((startInfo.startRotation + 90) * Mathf.PI / 180);
                estimateFrame.z = GameLayer.layerBullet;

                if (HitDetected(lastFrame, estimateFrame, startInfo.targetLayer))
                {
                    if (hit2D.collider != null)
                    {
                        OnCollide(hit2D.collider);
                        DestroyedEffect(hit2D.collider.transform, transform.position);
                    }
                    stop = true;
                    PoolingManager.PoolObject(gameObject);
                    return;
                }
                transform.position = estimateFrame;
                distanceMove += distance;
            }

            // TimeDestroy ends at the lifeTime set by SetBullet. Otherwise the bullet ends once it
            // is more than 10 from the origin in x or more than 15 in y.
            if (destroyType == DestroyTypes.TimeDestroy ? Time.time >= lifeTime
                : Mathf.Abs(transform.position.y) > 15 || Mathf.Abs(transform.position.x) > 10)
            {
                OnDestroyed();
            }
        }

        public override void SetBullet(BulletStartInfomations startInfo)
        {
            base.SetBullet(startInfo);
            rootBltSpd = startInfo.startSpeed;
            stop = false;
            estimateFrame = transform.position;
        }

        /// <summary>
        /// The rotation comes from the bullet's transform, set just before.
        /// </summary>
        public void SetBullet(float speed, float lifeTime, LayerMask targetLayer, BLT_Action collided, BLT_Action destroyed)
        {
            SetBullet(new BulletStartInfomations(targetLayer, 0, speed, lifeTime, transform.localScale.x, transform.eulerAngles.z));
            SetActions(collided, destroyed);
        }

        /// <summary>
        /// Casts from each check point along this frame's move, reaching at least its radius.
        /// </summary>
        protected bool HitDetected(Vector2 pointStart, Vector2 pointEnd, LayerMask targetLayer)
        {
            for (int i = 0; i < checkPoints.Length; i++)
            {
                Vector2 start = checkPoints[i].position;
                // This is the check point's own end: the root's next position less that point's
                // offset.
                Vector2 end = pointEnd - offsets[i];
                // Check points beyond the end of pointRadius reuse its last radius.
                float radius = pointRadius[Mathf.Min(i, pointRadius.Length - 1)];
                float length = Vector2.Distance(start, end);
                // Steps shorter than the radius are stretched to it in the same direction, e.g. a
                // 0.04 step with radius 0.1 is cast 0.1 long. A zero step is cast straight up.
                if (length < radius)
                {
                    end = length > 0 ? start + (end - start) / length * radius : start + Vector2.up * radius;
                }
                hit2D = Physics2D.Linecast(start, end, targetLayer);
                // Hits on the bullet's own collider are not counted. On a real hit, the root is
                // placed where that check point touched.
                if (hit2D.transform != null && hit2D.transform != transform)
                {
                    estimateFrame = hit2D.point + offsets[i];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The collided action runs once a bullet.
        /// </summary>
        protected virtual void OnCollide(Collider2D hit)
        {
            if (actived)
            {
                if (collided != null) collided(hit.gameObject, transform.position);
                actived = false;
            }
        }

        protected virtual void DestroyedEffect(Transform fxParent, Vector3 fxPosition)
        {
            var fx = PoolingManager.GetObject(9002, fxPosition);
            fx.transform.SetParent(fxParent);
            fx.SetActive(true);
        }

        protected void OnDestroyed()
        {
            if (destroyed != null) destroyed(gameObject, transform.position);
            actived = false;
            PoolingManager.PoolObject(gameObject);
        }
    }
}
