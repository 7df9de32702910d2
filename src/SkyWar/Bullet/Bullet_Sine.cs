/*
 * Moves a pooled bullet along a heading that wobbles slightly over time, and retires it when it
 * leaves a fixed rectangle, when its time runs out, or when it hits something on the target layer.
 * SetBullet must run before movement, since it sets the wobble frequency, the heading and whether
 * linecasting is on. Awake records each check point's offset from the bullet, and HitDetected uses
 * these offsets to sweep every point along the frame's motion. Hits found by the linecast in
 * Update or by the trigger callback both report the collision, spawn an effect and return the
 * object to the pool, with stop preventing a second handling.
 */
using UnityEngine;

namespace SkyWar.Bullet
{
    public class Bullet_Sine : Bullet_Controller
    {

        [UnityEngine.SerializeField] protected DestroyTypes destroyType = DestroyTypes.Boundary;
        /// <summary>
        /// Travel speed in units per second, scaled by deltaTime in Update; it is independent of
        /// the start speed, which only sets the wobble frequency.
        /// </summary>
        protected float distance = 6.8f;

        protected Vector3 estimateFrame, lastFrame;
        protected float distanceMove;
        protected bool stop;
        [SerializeField] protected Transform parentPoints;
        protected Transform[] checkPoints;
        [SerializeField, Range(0.1f, 3f)] protected float[] pointRadius;
        protected Vector2[] offsets;

        protected float rootBltSpd;

        [UnityEngine.SerializeField] float amplitude = 1 * 0.01f;
        float angleRadian;

        public bool linecastOn;
        protected RaycastHit2D hit2D;

        protected GameObject fxExplosion;

        protected virtual void Awake()
        {
            //------- Init points
            int count = parentPoints.childCount;
            checkPoints = new Transform[count];
            for (int i = 0; i < count; i++) {
                checkPoints[i] = parentPoints.GetChild(i);
            }
            if (checkPoints != null && checkPoints.Length > 0) {
                count = checkPoints.Length;
                offsets = new Vector2[count];
                for (int i = 0; i < count; i++) {
                    // The offset is taken in 2D, so z is dropped.
                    offsets[i] = transform.position - checkPoints[i].position;
                }
            } else {
                // With no child points, the bullet itself is the only check point with zero
                // offset; pointRadius still needs at least as many entries as there are check
                // points, because HitDetected indexes it directly.
                offsets = new Vector2[] { Vector2.zero };
                checkPoints = new Transform[1] { transform };
            }
        }

        protected virtual void OnEnable()
        {
            // Restarting from the current position keeps a reused pooled bullet from continuing
            // its previous path.
            estimateFrame = transform.position;
            stop = false;
        }

        protected virtual void FixedUpdate()
        {
            if (actived && !stop) {
                if (destroyType == DestroyTypes.TimeDestroy) {
                    // lifeTime is compared with Time.time, so it must hold the game time at which
                    // the bullet expires, not a duration.
                    if (Time.time >= lifeTime) {
                        OnDestroyed();
                    }
                } else {
                    //Check bondary
                    if (transform.position.y > 15f || transform.position.y < -15f ||
                        transform.position.x < -10f || transform.position.x > 10f)
                    {
                        // The allowed area is x in [-10, 10] and y in [-15, 15].
                        OnDestroyed();
                    }
                }
            }
        }

        protected virtual void Update()
        {
            if (actived && !stop) {
                //Update move
                lastFrame = transform.position;
                // The heading swings by at most amplitude radians, here ±0.01, at a rate set by
                // rootBltSpd.
                estimateFrame.x += Mathf.Cos(angleRadian + Mathf.Sin(Time.time * rootBltSpd) * amplitude) * distance * Time.deltaTime;
                estimateFrame.y += Mathf.Sin(angleRadian + Mathf.Sin(Time.time * rootBltSpd) * amplitude) * distance * Time.deltaTime;
                estimateFrame.z = GameLayer.layerBullet;
                transform.position = estimateFrame;
                // Only fast bullets sweep with linecasts; slower ones rely on OnTriggerEnter2D.
                if (linecastOn && HitDetected(lastFrame, estimateFrame, startInfo.targetLayer))
                {
                    if (hit2D.collider != null) {
                        OnCollide(hit2D.collider);
                        DestroyedEffect(hit2D.collider.transform, transform.position);
                    }
                    // Set before pooling so that neither Update nor the trigger handles this
                    // bullet again.
                    stop = true;
                    PoolingManager.PoolObject(gameObject);
                    return;
                }
                transform.position = estimateFrame;
                distanceMove += distance;
            }
        }

        public override void SetBullet(BulletStartInfomations startInfo)
        {
            base.SetBullet(startInfo);
            rootBltSpd = startInfo.startSpeed;
            // For example, a start speed of 15 enables linecasting, while 10 leaves it off.
            linecastOn = rootBltSpd >= 12f;
            // The added 90 degrees makes a rotation of 0 point along +y, because cos(90°)=0 and
            // sin(90°)=1.
            angleRadian = (startInfo.startRotation + 90f) * Mathf.PI / 180;
        }

        protected bool HitDetected(Vector2 pointStart, Vector2 pointEnd, LayerMask targetLayer)
        {
            int i = 0, count = checkPoints.Length;
            Vector2 start, end;
            for (; i < count; i++)
            {
                // Each check point sweeps from where it stood at pointStart, since the bullet
                // has already moved this frame.
                start = pointStart - offsets[i];
                end = pointEnd - offsets[i];
                // Stretches short steps so each sweep is at least that point's radius long.
                end = GetClampVector(start, end, pointRadius[i]);

                if (start != end) {
                    hit2D = Physics2D.Linecast(start, end, targetLayer);
                    // Hits on the bullet's own transform are ignored.
                    if (hit2D.transform != null && hit2D.transform != transform) {
                        estimateFrame = hit2D.point + offsets[i];
                        return true;
                    }
                }
            }

            return false;
        }

        LayerMask layerMask { get { return startInfo.targetLayer; } }

        protected virtual void OnTriggerEnter2D(Collider2D col)
        {
            // OR-ing in the collider's layer bit changes the mask only when that layer is not
            // already in it.
            if (layerMask != (layerMask | (1 << col.gameObject.layer))) {
                return;
            }
            if (!stop) {
                OnCollide(col);
                DestroyedEffect(col.transform, transform.position);
                PoolingManager.PoolObject(gameObject);
                stop = true;
            }
        }

        protected Vector2 GetClampVector(Vector2 A, Vector2 B, float d)
        {
            if (d != 0)
            {
                // For example, a 0.05 step with d = 0.2 gives times = 4 and an end point 0.2 from
                // A, while any step of length 0.2 or more is left unchanged.
                float times = Mathf.Max(1, d / Vector2.Distance(A, B));
                return new Vector2((B.x - A.x) * times + A.x, (B.y - A.y) * times + A.y);
            }
            // A radius of 0 yields the origin rather than B.
            return Vector2.zero;
        }

        protected void OnDestroyed()
        {
            // Listeners are notified before the object goes back to the pool.
            if (destroyed != null) {
                destroyed(gameObject, transform.position);
            }
            PoolingManager.PoolObject(gameObject);
        }

        protected virtual void OnCollide(Collider2D hit)
        {
            if (actived) {
                if (collided != null) {
                    collided(hit.gameObject, transform.position);
                }
                // Clearing actived makes collided fire at most once per activation, and it also
                // halts movement and the boundary checks.
                actived = false;
            }
        }

        protected virtual void DestroyedEffect(Transform fxParent, Vector3 fxPosition)
        {
            fxExplosion = PoolingManager.GetObject(9002, fxPosition);
            // Parenting the effect to the hit object makes it follow that object.
            fxExplosion.transform.SetParent(fxParent);
            fxExplosion.SetActive(true);
        }

        private void OnDrawGizmos()
        {
            if (parentPoints == null)
            {
                return;
            }
            Gizmos.color = Color.red;
            // Awake does not run in edit mode, so the points are gathered here so the gizmos can
            // be drawn.
            if (checkPoints == null || checkPoints.Length == 0)
            {
                int count = parentPoints.childCount;
                checkPoints = new Transform[count];
                for (int i = 0; i < count; i++)
                {
                    checkPoints[i] = parentPoints.GetChild(i);
                }
            }
            if (checkPoints != null && checkPoints.Length > 0)
            {
                for (int i = 0; i < checkPoints.Length; i++)
                {
                    // Points that have no radius entry are skipped.
                    if (checkPoints[i] != null && pointRadius.Length > i) {
                        Gizmos.DrawWireSphere(checkPoints[i].position, pointRadius[i]);
                    }
                }
            } else if (pointRadius != null && pointRadius.Length > 0) {
                Gizmos.DrawWireSphere(transform.position, pointRadius[0]);
            }
        }
    }
}
