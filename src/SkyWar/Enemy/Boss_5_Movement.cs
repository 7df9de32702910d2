/*
 * Moves the boss in two phases. From a fixed start position it flies to the first path point,
 * slowing each frame from startSpeed down to a floor of 1. It then switches to moveSpd and loops
 * over the path points indefinitely. A typeMove other than 0 instead moves straight along angle at
 * 5 units per second until the boss leaves a 10 by 15 box. StartPathMove sets the state that
 * Update reads. The shadow is updated only on frames that reach the end of Update.
 */
using UnityEngine;

namespace SkyWar.Enemy
{
    public class Boss_5_Movement : Enemy_Movement
    {
        [SerializeField] protected Boss_5_Controller m_BossController;

        /// <summary>
        /// Speed at the start of the approach to the first path point.
        /// </summary>
        [SerializeField] float startSpeed = 5;
        /// <summary>
        /// Speed used once the boss is looping over the path.
        /// </summary>
        [SerializeField] float moveSpd = 1;
        [SerializeField] Vector3 startPosition = new Vector3(0, 18, 0);
        /// <summary>
        /// False while flying to the first path point, true once the boss is looping over the path.
        /// </summary>
        bool inPath;

        void Onvalidate()
        {
            m_BossController = GetComponent<Boss_5_Controller>();
        }

        protected override void Update()
        {
            // nếu di chuyển
            if (moving)
            {
                if (typeMove == 0)
                {
                    //nếu chưa trong quỹ đạo
                    if (!inPath)
                    {
                        if (Vector2.Distance(transform.position, listPoints[0]) > step * Time.deltaTime)
                        {
                            next = Vector2.MoveTowards(transform.position, listPoints[0], step * Time.deltaTime);

                            // The heading changes only while point is before the second-to-last
                            // index; otherwise the previous heading is kept.
                            angle = point < count - 2 ? Mathf.Atan2(next.y - transform.position.y, next.x - transform.position.x) * 180 / Mathf.PI : angle;

                            SetPosition(new Vector3(next.x, next.y, fixedZ));

                            LerpAngle();

                            // The approach decelerates at 4 units per second per second. For
                            // example, starting at 5 it reaches the floor of 1 after one second.
                            step = Mathf.Max(1f, step - 4f * Time.deltaTime);

                        }
                        else
                        {
                            // The first point is within one frame's step, so the loop begins here
                            // at moveSpd.
                            inPath = true;
                            m_BossController.MoveInPath();
                            step = moveSpd;
                        }
                        // Returning here skips the shadow update for every approach frame.
                        return;
                    }
                    else
                    {
                        // nếu điểm tiếp theo  và tiếp tục sẽ có khoảng cách nhỏ hơn độ dài 1 frame 
                        if (point >= 0 && point < count - 1)
                        {
                            // Arrival means being within one frame's step of the next point.
                            if (Vector2.Distance(transform.position, listPoints[point + 1]) < step * Time.deltaTime)
                            {
                                point++;
                                // Reaching the last point wraps point back to 0, so the boss heads
                                // for point 1 again. For example, with 5 points, reaching index 4
                                // sends it back toward index 1.
                                if (point == count - 1)
                                {
                                    point = 0;
                                }

                                if (point >= count - 1)
                                {
                                    OnMoveEnded();
                                    return;
                                }
                            }

                            next = Vector2.MoveTowards(transform.position, listPoints[point + 1], step * Time.deltaTime);
                            angle = point < count - 2 ? Mathf.Atan2(next.y - transform.position.y, next.x - transform.position.x) * 180 / Mathf.PI : angle;
                            SetPosition(new Vector3(next.x, next.y, fixedZ));
                            LerpAngle();
                        }
                    }
                }
                else
                {
                    // Straight mode uses angle in degrees. For example, angle 90 moves the boss
                    // only upward in y.
                    distance = 5 * Time.deltaTime;
                    position = transform.position;
                    estimateFrame.x = position.x + distance * Mathf.Cos(angle * Mathf.PI / 180);
                    estimateFrame.y = position.y + distance * Mathf.Sin(angle * Mathf.PI / 180);
                    estimateFrame.z = fixedZ;
                    transform.position = estimateFrame;

                    // The bounds check runs only once inScene is set; leaving |x| > 10 or |y| > 15
                    // ends the move.
                    if (inScene)
                    {
                        if (Mathf.Abs(transform.position.x) > 10f || Mathf.Abs(transform.position.y) > 15f)
                        {
                            OnMoveEnded();
                        }
                    }
                }
            }
            controller.UpdateShadow(body.position, body.eulerAngles.z);
        }

        protected override void LerpAngle()
        {
        }

        /// <summary>
        /// Places the boss at startPosition on the boss layer and begins the approach phase at
        /// startSpeed. Nothing happens when there are no path points.
        /// </summary>
        protected override void StartPathMove()
        {
            if (listPoints != null && listPoints.Length > 0)
            {
                inPath = false;
                moving = true;
                point = 0;
                step = startSpeed;
                fixedZ = GameLayer.layerBoss;
                count = listPoints.Length;
                startPosition.z = fixedZ;
                estimateFrame = transform.position;
                SetPosition(startPosition);
            }
        }
    }
}
