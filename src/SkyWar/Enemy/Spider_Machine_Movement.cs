/*
 * Keeps a ground enemy hidden and harmless until it scrolls into view. After timeAppear seconds it
 * starts moving along a path or a straight line, plays its appear animation and can be hit.
 * SetMove and SetPath parent it to the map so it scrolls with the ground, and keep it invulnerable
 * until AppearDone, which also starts the turret. Motion ends once maxDistance is covered.
 */
using UnityEngine;

namespace SkyWar.Enemy
{
    public class Spider_Machine_Movement : Enemy_Movement
    {
        [SerializeField]
        private Animator animator;

        [SerializeField]
        private bool onMap = true;

        [SerializeField]
        private float angleOnMap = 90;

        [SerializeField]
        private float speedOnMap = 90;

        [SerializeField]
        private int indexPathOnMap = -1;

        [SerializeField]
        private float maxDistance = 5;

        private Vector3 rotation;
        private Vector2 direction;

        private Transform mapParent;
        private float yOffset;

        [SerializeField]
        private float timeAppear = 5f;

        private float timeToAppear;
        private bool delayAppear = true;

        [SerializeField]
        private Vector2 offsetOnMap;

        [SerializeField]
        private float pathOffset;

        [SerializeField]
        private Tank_Controller tankController;

        [SerializeField]
        private Collider2D hitCollider;

        private float distanceMoved;

        /// <summary>
        /// Runs on each reuse, so a recycled spider starts out of the scene again, with no turret
        /// fire and no hits taken.
        /// </summary>
        protected void OnEnable()
        {
            delayAppear = true;
            inScene = false;
            tankController.StopAttack();
            animator.SetTrigger("WaitState");
            hitCollider.enabled = false;
        }

        protected override void Update()
        {
            if (onMap)
            {
                if (!inScene)
                {
                    // It counts as entered once it is within 5.4 units of the centre horizontally
                    // and 10 vertically; Appear is then called and the appear timer starts.
                    if (Mathf.Abs(transform.position.x) < 5.4f)
                    {
                        if (Mathf.Abs(transform.position.y) < 10f)
                        {
                            inScene = true;
                            controller.Appear();
                            timeToAppear = Time.time + timeAppear;
                        }
                    }
                }

                if (inScene && delayAppear)
                {
                    if (timeToAppear < Time.time)
                    {
                        // A path index of -1 means no path: the spider moves straight from where
                        // it stands at angleOnMap, and offsetOnMap is cleared because only path
                        // mode reads it.
                        if (indexPathOnMap != -1)
                        {
                            SetPath(indexPathOnMap, offsetOnMap, pathOffset, 0, speedOnMap);
                        }
                        else
                        {
                            SetMove(transform.position, angleOnMap, speedOnMap);
                            offsetOnMap = Vector2.zero;
                        }

                        // This is the only place delayAppear is cleared, so this block runs once
                        // per enable, and from then on the lower block moves the spider.
                        delayAppear = false;
                        animator.SetTrigger("Appear");
                        hitCollider.enabled = true;
                    }
                }
            }

            if (!delayAppear)
            {
                // Adds the inherited distance value after each base.Update and skips base.Update
                // once the total reaches maxDistance. With 5 and 0.5 per frame, the Stop trigger
                // fires on the tenth frame.
                if (distanceMoved < maxDistance)
                {
                    base.Update();

                    distanceMoved += distance;

                    if (distanceMoved >= maxDistance)
                    {
                        animator.SetTrigger("Stop");
                    }
                }
            }
        }

        public override void SetMove(Vector2 start, float angle, float spd)
        {
            distanceMoved = 0;

            GetOffsetMap();

            step = spd;

            controller.EnableInvulnerability(true);

            percentStep = 1;
            typeMove = (int)MoveType.MOVE_BASE_DELAY;
            fixedZ = GameLayer.layerEnemy;
            estimateFrame = transform.position;
            SetPosition(new Vector3(start.x, start.y, fixedZ));
            body.eulerAngles = new Vector3(0, 0, angle + offsetAngle);

            this.angle = angle;
            moving = true;
        }

        public override void SetPath(int idPath, Vector2 offset, float pathOffset, float delay, float spd)
        {
            distanceMoved = 0;

            GetOffsetMap();

            controller.EnableInvulnerability(true);

            percentStep = 1;

            point = -1;
            count = 0;
            typeMove = (int)MoveType.MOVE_PATH_DELAY;

            width = pathOffset;

            Vector2[] points = PathManager.GetPathPoints(idPath);

            this.step = spd;
            // Copies the shared points shifted by offset. The path needs at least one point,
            // because next reads index 0.
            listPoints = new Vector2[points.Length];

            for (int i = 0, length = points.Length; i < length; i++)
            {
                listPoints[i] = points[i] + offset;
            }

            next = new Vector3(listPoints[0].x, listPoints[0].y, fixedZ);

            // Stores the gap between where the spider stands and the first point, and SetPosition
            // adds it back in path mode so the spider starts where it is. A local position of
            // (2,3) and a first point of (0,1) give (2,2).
            offsetOnMap = (Vector2)transform.localPosition - next;

            Invoke("StartPathMove", delay);
        }

        public void AppearDone()
        {
            controller.DisableInvulnerability();
            tankController.Attack();
        }

        protected override void SetPosition(Vector3 pos)
        {
            if (typeMove == (int)MoveType.MOVE_BASE_DELAY)
            {
                // Adds how far the map has scrolled since GetOffsetMap, so a straight move stays
                // on the ground. Example: map moved from 0 to -3 shifts y by -3. With no map there
                // is no scroll to add.
                pos.y += mapParent != null ? mapParent.position.y - yOffset : 0;
                pos.z = GameLayer.layerEnemyLand;
                transform.position = pos;
            }
            else
            {
                // Path mode works in map-local space, shifted by the gap stored in SetPath.
                pos += (Vector3)offsetOnMap;
                transform.localPosition = pos;
            }
        }

        private void GetOffsetMap()
        {
            // Attaches to the map only once, so later calls keep the same parent; if no map exists
            // yet, mapParent stays null and there is no scroll to record.
            if (mapParent == null && MapController.instance != null)
            {
                mapParent = MapController.instance.transform;
                transform.SetParent(mapParent);
            }

            // Taken again on every SetMove or SetPath, so the scroll that SetPosition adds counts
            // from the start of that move.
            yOffset = mapParent != null ? mapParent.position.y : 0;

        }
    }
}
