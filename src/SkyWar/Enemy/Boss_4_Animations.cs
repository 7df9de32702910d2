/*
 * Moves the object once along a fixed path, from its first point to its last, starting each time
 * the component is enabled. Each frame it moves at most step times the frame time, with z held at
 * 3. The first child turns toward the direction of travel, and on the final segment it turns to a
 * fixed heading instead.
 */
using UnityEngine;
using System.Collections;

namespace SkyWar.Enemy
{
    public class Boss_4_Animations : MonoBehaviour
    {
        protected Vector2[] listPoints;
        /// <summary>
        /// World units per second along the path.
        /// </summary>
        [SerializeField] float step = 4;

        private void OnEnable()
        {
            StartCoroutine(BossInComing());
        }

        private IEnumerator BossInComing()
        {
            listPoints = PathManager.GetPathPoints(1205);
            int index = 0;
            int pointCount = listPoints.Length;
            bool moving = true;

            Vector2 nextPoint = listPoints[0];
            transform.position = new Vector3(nextPoint.x, nextPoint.y, 3f);
            float angle = transform.GetChild(0).eulerAngles.z;
            while (moving)
            {
                nextPoint = Vector2.MoveTowards(transform.position, listPoints[index + 1], step * Time.deltaTime);
                // Heading in degrees of this frame's move. Once index reaches pointCount minus 2
                // (the last segment) it is pinned to 90, so after the +90 below the child settles
                // at 180.
                angle = index < pointCount - 2 ? Mathf.Atan2(nextPoint.y - transform.position.y, nextPoint.x - transform.position.x) * 180 / Mathf.PI : 90f;
                transform.position = new Vector3(nextPoint.x, nextPoint.y, 3f);

                // The factor 15 times frame time sets how quickly the child eases toward the
                // heading, instead of snapping to it.
                transform.GetChild(0).eulerAngles = new Vector3(0, 0, Mathf.LerpAngle(transform.GetChild(0).eulerAngles.z, angle + 90, 15 * Time.deltaTime));
                // A point counts as reached once it is nearer than one frame's step. For example,
                // step 4 with a frame of 0.02 s gives 0.08 units.
                if (Vector2.Distance(transform.position, listPoints[index + 1]) < step * Time.deltaTime)
                {
                    index++;
                    if (index >= pointCount - 1)
                    {
                        moving = false;
                    }
                }
                yield return null;
            }
        }
    }
}
