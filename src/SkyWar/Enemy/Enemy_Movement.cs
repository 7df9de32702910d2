/*
 * Drives an enemy either along a stored path or in a straight line, and ends the run when the move
 * is over. SetPath copies and shifts the path's points, puts the enemy on the first one and starts
 * moving after a delay; SetMove starts a straight move at once. Each Update applies any slow and
 * moves by speed times slow factor times frame time. It then eases the body toward the heading,
 * clears invulnerability the first time the enemy is inside the area, and moves the shadow.
 * OnMoveEnded posts a miss for a living enemy and pools it either way.
 */
using Observer;
using UnityEngine;

namespace SkyWar.Enemy
{
    public enum MoveType
    {
        MOVE_PATH_DELAY = 0,
        MOVE_BASE_DELAY = 1,
    }

    /// <summary>
    /// Moves an enemy along a path from PathManager, or in a straight line, turning its body
    /// toward its way. Leaving the 10.8 × 19.2 play area after being inside, or the end of the path,
    /// is a miss: the enemy goes back to the pool.
    /// </summary>
    public class Enemy_Movement : MonoBehaviour, IPath, IMove
    {
        [HideInInspector, SerializeField] protected Enemy_Controller controller;
        [SerializeField] protected Transform body;
        [SerializeField] protected float offsetAngle = 90f;

        protected Vector3 position, estimateFrame;
        protected Vector2 next;
        protected Vector2[] listPoints;
        protected float fixedZ = GameLayer.layerEnemy, step, percentStep = 1f, angle, distance, width;
        protected int typeMove, point, count;
        protected bool moving, inScene;

        private float slowFirst, slowOver, slowStart, slowEnd;

        protected virtual void OnValidate()
        {
            controller = GetComponent<Enemy_Controller>();
        }

        public virtual void SetPath(int idPath, Vector2 offset, float pathOffset, float delay, float spd)
        {
            Vector2[] points = PathManager.GetPathPoints(idPath);
            width = pathOffset;
            listPoints = new Vector2[points.Length];
            for (int i = 0; i < points.Length; i++)
            {
                // pathOffset shifts every point along x only, on top of offset.
                listPoints[i] = points[i] + offset + new Vector2(width, 0);
            }
            step = spd;
            percentStep = 1f;
            typeMove = (int)MoveType.MOVE_PATH_DELAY;
            fixedZ = GameLayer.layerEnemy;
            inScene = false;
            moving = false;
            if (listPoints.Length > 0)
            {
                next = listPoints[0];
                SetPosition(new Vector3(next.x, next.y, fixedZ));
            }
            // Until the delay runs out, the enemy waits on the first point without moving.
            Invoke("StartPathMove", delay);
        }

        protected virtual void StartPathMove()
        {
            point = 0;
            count = listPoints.Length;
            // An empty path leaves the enemy still.
            if (count == 0) return;
            next = listPoints[0];
            SetPosition(new Vector3(next.x, next.y, fixedZ));
            moving = true;
        }

        public virtual void SetMove(Vector2 start, float angle, float spd)
        {
            step = spd;
            percentStep = 1f;
            typeMove = (int)MoveType.MOVE_BASE_DELAY;
            fixedZ = GameLayer.layerEnemy;
            inScene = false;
            this.angle = angle;
            estimateFrame = new Vector3(start.x, start.y, fixedZ);
            SetPosition(estimateFrame);
            body.eulerAngles = new Vector3(0, 0, angle + offsetAngle);
            moving = true;
        }

        protected virtual void Update()
        {
            if (!moving) return;
            UpdateSlow();
            distance = step * percentStep * Time.deltaTime;
            if (typeMove == (int)MoveType.MOVE_PATH_DELAY)
            {
                // The last point has been reached. A path of one point ends on its first moving
                // frame.
                if (point >= count - 1)
                {
                    OnMoveEnded();
                    return;
                }
                Vector2 last = next;
                // A frame moves at most to the next point. Distance left over at a corner is
                // dropped, and point advances only when that point is reached exactly.
                next = Vector2.MoveTowards(next, listPoints[point + 1], distance);
                if (next == listPoints[point + 1]) point++;
                // A zero step keeps the old heading, since Atan2 of (0, 0) would give 0.
                if (next != last) angle = Mathf.Atan2(next.y - last.y, next.x - last.x) * 180 / Mathf.PI;
                SetPosition(new Vector3(next.x, next.y, fixedZ));
            }
            else
            {
                position = estimateFrame;
                // Angle 0 is +x here; e.g. angle -90 at speed 3 and a 0.02 s frame moves the enemy
                // 0.06 down.
                estimateFrame = position + new Vector3(Mathf.Cos(angle * Mathf.PI / 180), Mathf.Sin(angle * Mathf.PI / 180), 0) * distance;
                estimateFrame.z = fixedZ;
                SetPosition(estimateFrame);
            }
            LerpAngle();

            // This is half of the 10.8 × 19.2 area on each axis, centred on the origin. Leaving
            // the area does not end a path move; a path move ends at its last point.
            bool inside = Mathf.Abs(transform.position.x) < 5.4f && Mathf.Abs(transform.position.y) < 9.6f;
            if (!inScene && inside)
            {
                inScene = true;
                controller.DisableInvulnerability();
            }
            else if (inScene && !inside && typeMove == (int)MoveType.MOVE_BASE_DELAY)
            {
                OnMoveEnded();
                return;
            }
            controller.UpdateShadow(body.position, body.eulerAngles.z);
        }

        protected virtual void SetPosition(Vector3 pos)
        {
            transform.position = pos;
        }

        protected virtual void LerpAngle()
        {
            // Each frame closes a share of the gap equal to 10 × frame time, e.g. a fifth at 0.02
            // s, so the body turns smoothly.
            body.eulerAngles = new Vector3(0, 0, Mathf.LerpAngle(body.eulerAngles.z, angle + offsetAngle, 10f * Time.deltaTime));
        }

        /// <summary>
        /// The enemy got away: a miss, unless it had already died.
        /// </summary>
        protected void OnMoveEnded()
        {
            moving = false;
            if (controller.dataScript.IsAlive())
            {
                this.PostEvent(EventID.OnEnemyMiss, controller.dataScript.GetID());
            }
            controller.PoolObject();
        }

        /// <summary>
        /// Speed drops to firstSlow of itself, eases to slowOver, and is back to full after
        /// duration.
        /// </summary>
        public virtual void Slow(float firstSlow, float slowOver, float duration)
        {
            slowFirst = firstSlow;
            this.slowOver = slowOver;
            slowStart = Time.time;
            slowEnd = Time.time + duration;
            percentStep = firstSlow;
        }

        private void UpdateSlow()
        {
            // When slowEnd is not after slowStart, no slow is running; both start at 0.
            if (slowEnd <= slowStart) return;
            if (Time.time >= slowEnd)
            {
                percentStep = 1f;
                slowEnd = slowStart;
                return;
            }
            // The factor runs linearly from firstSlow to slowOver over the duration, e.g. 0.2 to
            // 0.8 over 2 s gives 0.5 after 1 s.
            percentStep = Mathf.Lerp(slowFirst, slowOver, (Time.time - slowStart) / (slowEnd - slowStart));
        }
    }
}
