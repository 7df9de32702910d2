/*
 * Each physics step traces a laser from rootLaser that bounces between vertical walls at x = ±5.4
 * until it crosses the edge at y = ±9.6 or ten passes are used, and shows the points through the
 * LineRenderer. While Attack has set burning, each segment is tested as a one-unit-thick rotated
 * box against targetMask. A collider found there takes fixed damage through the IDamageable on its
 * parent. The editor gizmo redraws the same boxes when updateGizmos is on.
 */
using System.Collections.Generic;
using UnityEngine;
namespace SkyWar.Enemy
{
    public class Laser_Reflex_Attack : MonoBehaviour
    {
        public System.Action<Collider2D> callback;
        [SerializeField] private LineRenderer line;
        [SerializeField] private Transform rootLaser;
        [SerializeField] private bool updateGizmos;

        private float dmg = 50;

        private Vector2 A1;
        private Vector2 A2;
        private Vector2 B1;
        private Vector2 B2;
        private Vector2 M;

        private int count;

        protected bool burning;
        List<Vector3> listPoints = new List<Vector3>();
        [SerializeField] private LayerMask targetMask;
        private Vector2 center;
        private float angle;
        private Vector2 size;

        #region Unity Function
        private void FixedUpdate()
        {
            this.ReflexLaser();
            if (burning)
            {
                // With n points there are n - 1 segments, so a path holding only the start point
                // damages nothing.
                this.count = listPoints.Count - 1;
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        // This runs every physics step, so a target in the beam takes dmg per
                        // step, once for each segment it overlaps.
                        CheckArea(listPoints[i], listPoints[i + 1], 1);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Reflex Laser
        /// </summary>
        private void ReflexLaser()
        {
            this.A1 = this.rootLaser.position;
            M = Vector2.zero;
            // A2 is one point along the root's z angle, so A1 to A2 sets only the beam's
            // direction.
            this.A2 = this.A1 + MyPhysics2D.GetMultiplePoint(this.rootLaser.eulerAngles.z, 1f);

            int loop = 10;
            listPoints.Clear();
            listPoints.Add(new Vector3(A1.x, A1.y, this.transform.position.z));

            while (M.y >= -9.6f && M.y <= 9.6f && loop > 0)
            {
                loop--;
                this.B1 = new Vector2(-5.4f, -1);
                this.B2 = new Vector2(-5.4f, 1f);
                // The wall ahead follows the direction of travel: moving right meets x = 5.4,
                // otherwise x = -5.4.
                if (this.A1.x < this.A2.x)
                {
                    this.B1 = new Vector2(5.4f, -1);
                    this.B2 = new Vector2(5.4f, 1f);
                }
                bool isHit;
                this.M = MyPhysics2D.GetIntersectionPointCoordinates(A1, A2, this.B1, this.B2, out isHit);

                if (isHit)
                {
                    if (M.y >= -9.6f && M.y <= 9.6f)
                    {
                        listPoints.Add(new Vector3(M.x, M.y, this.transform.position.z));
                    }
                    else
                    {
                        B1 = new Vector2(-1, 9.6f);
                        B2 = new Vector2(1, 9.6f);

                        // A wall hit lying below the current start means the beam is heading down,
                        // so it exits through y = -9.6.
                        if (A1.y > M.y)
                        {
                            B1 = new Vector2(-1, -9.6f);
                            B2 = new Vector2(1, -9.6f);
                        }
                        this.A2 = this.M;
                        this.M = MyPhysics2D.GetIntersectionPointCoordinates(A1, A2, this.B1, this.B2, out isHit);
                        if (isHit)
                        {
                            // GetPosOutAB with 2 pushes the exit point further along the beam so
                            // the line reaches past the edge, and loop = 0 makes it the last
                            // point.
                            this.M = GetPosPlugin.GetPosOutAB(this.A1, this.M, 2);
                            listPoints.Add(new Vector3(M.x, M.y, this.transform.position.z));
                            loop = 0;
                        }
                    }
                }

                // Mirrors the start across the bounce height to get the outgoing direction: from
                // A1 = (0, 0) hitting M = (5.4, 2), A2 becomes (0, 4), so the next pass heads left
                // and up and meets x = -5.4 at y = 6.
                this.A2 = new Vector2(this.A1.x, M.y - (this.A1.y - M.y));
                this.A1 = this.M;
            }

            // Hiển thị
            line.positionCount = listPoints.Count;
            line.SetPositions(listPoints.ToArray());
        }

        #region CheckArea
        private void CheckArea(Vector2 A, Vector2 B, float length)
        {
            // The box is centred on the segment, turned to its signed angle (negated when the
            // segment runs downward), and sized segment length by length.
            center = (A + B) / 2;
            this.angle = Vector2.Angle(B - A, Vector2.right);
            if (B.y < A.y) angle = -angle;

            this.size.x = Vector2.Distance(A, B);
            this.size.y = length;

            // Check cho từng Area
            Collider2D col = Physics2D.OverlapBox(center, size, angle, targetMask);
            // OverlapBox returns one collider, so at most one target per segment is hit each step.
            if (col != null && col.gameObject != null)
            {
                OnBulletCollided(col);
            }
        }



        /// <summary>
        /// Xử lí khi có Object dính đạn
        /// </summary>
        protected void OnBulletCollided(Collider2D obj)
        {
            IDamageable damageable = obj.transform.parent.GetComponent<IDamageable>();
            if (damageable != null)
            {
                damageable.TakeDamage(new Damager(this.dmg), false);
            }
        }
        #endregion

        #region Gizmos
        private void OnDrawGizmos()
        {
            if (updateGizmos)
            {
                this.ReflexLaser();
                Vector2 A;
                Vector2 B;
                float length = 1;
                this.count = listPoints.Count - 1;
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        // Hẳng định từng vùng
                        A = listPoints[i];
                        B = listPoints[i + 1];

                        center = (A + B) / 2;
                        this.angle = Vector2.Angle(B - A, Vector2.right);
                        if (B.y < A.y) angle = -angle;

                        this.size.x = Vector2.Distance(A, B);
                        this.size.y = length;

                        // Gizmos
                        Gizmos.color = Color.red;
                        Debug.Log("Angle: " + angle);
                        Matrix4x4 matri =
                            Matrix4x4.TRS(center, Quaternion.Euler(0, 0, angle), size);
                        Matrix4x4 oldMatri = Gizmos.matrix;
                        // A unit cube scaled, rotated and moved by the matrix matches the
                        // OverlapBox area, and restoring the old matrix leaves later gizmos
                        // unaffected.
                        Gizmos.matrix *= matri;
                        Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
                        Gizmos.matrix = oldMatri;
                    }
                }
            }
        }
        #endregion

        #region Function
        public void Stop()
        {
            this.burning = false;
        }

        public void Attack()
        {
            this.burning = true;
        }

        /// <summary>
        /// Shifts pointA sideways by width along the left-hand normal of A to B: A = (0, 0), B =
        /// (2, 0) and width 1 give (0, 1). A zero width returns pointA unchanged.
        /// </summary>
        public static Vector2 GetOffsetPosition(Vector2 pointA, Vector2 pointB, float width)
        {
            if (width == 0) return pointA;

            Vector2 direction = pointB - pointA;
            direction.Normalize();
            Vector2 normal = new Vector2(-direction.y, direction.x);
            return pointA + (normal * width);
        }
        #endregion

    }
}
