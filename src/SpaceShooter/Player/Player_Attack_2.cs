/*
 * Aims a flamer at the nearest living enemy and damages whatever its flame particles touch. Each
 * frame a circle of radiusCheck around this object is scanned for colliders on targetLayer. The
 * closest one whose parent chain holds a living IAlive becomes the target, and parentRotate's z
 * angle eases toward it; with no target it eases back to 0. Awake subscribes to the particle
 * collision callback, which burns and damages the hit object by the power-up state.
 */
using UnityEngine;

namespace SpaceShooter.Player
{
    public class Player_Attack_2 : MonoBehaviour
    {
        [SerializeField]
        [Header("Rotate")]
        private Transform parentRotate;

        [SerializeField]
        [Space]
        private float offsetAngle;

        [SerializeField]
        [Range(0, 30f)]
        private float lerpAngle;

        [Header("Flamer")]
        [SerializeField]
        private FlameParticles flameParticles;

        [SerializeField]
        private LayerMask targetLayer;

        [SerializeField]
        [Range(0, 10)]
        private float radiusCheck = 5;

        private float checkRange;

        private Transform target;

        private Vector3 rotation;

        private Vector2 direction;

        private float angle;

        private float minDistance;

        /// <summary>
        /// Fixed buffer for the overlap query, so no array is allocated per frame; past 15
        /// colliders the rest are not seen.
        /// </summary>
        private Collider2D[] resultCols = new Collider2D[15];

        private ParticleSystem.MainModule mainPS;

        private bool init;

        private ParticleSystem.MinMaxCurve normalLifetime = new ParticleSystem.MinMaxCurve(0.3f, 0.4f);
        private ParticleSystem.MinMaxCurve supermodeLifetime = new ParticleSystem.MinMaxCurve(0.6f, 0.8f);

        [SerializeField]
        private float damageNormal = 1;

        [SerializeField]
        private float damagePowerUp = 2;

        private void Awake()
        {
            if (!init)
            {
                init = true;
                flameParticles.collisionCallback += OnParticleCollision;
                mainPS = flameParticles.GetComponent<ParticleSystem>().main;
                // The scan range is copied once, so later changes to radiusCheck do not reach the
                // scan.
                checkRange = radiusCheck;
            }

            flameParticles.gameObject.SetActive(true);
        }

        private void Update()
        {
            FindAndAttackEnemy();
        }

        private void OnParticleCollision(GameObject other)
        {
            var damageable = other.GetComponent<IDamageable>();
            var burnable = other.GetComponent<IBurn>();
            // An object that implements both interfaces gets both the burn and the direct hit.
            if (burnable != null)
            {
                burnable.Burn(Player_Ingame.IsPowerUp ? damagePowerUp : 
                                                        damageNormal, 0.6f, 3);
            }

            if (damageable != null)
            {
                damageable.TakeDamage(new Damager(
                    Player_Ingame.IsPowerUp ?   damagePowerUp : 
                                                    damageNormal),
                    false);
            }
        }

        private void FindAndAttackEnemy()
        {
            // found is the count written this frame; older entries past it are not read.
            var found = Physics2D.OverlapCircleNonAlloc(transform.position, checkRange, resultCols, targetLayer);

            // Starting the best distance at the scan radius means only hits within it can win;
            // with >= a later collider at an equal distance replaces an earlier one.
            minDistance = checkRange;
            target = null;

            for (int i = 0; i < found; i++)
            {
                // A null entry ends the scan early.
                if (resultCols[i] != null)
                {
                    // Distance is measured from parentRotate while the circle is centred on this
                    // object, so the two radii can differ near the edge.
                    var distance = Vector2.Distance(
                        parentRotate.position,
                        resultCols[i].transform.position);

                    var script = resultCols[i].GetComponentInParent<IAlive>();
                    if (minDistance >= distance 
                        && script != null
                        && script.IsAlive())
                    {
                        minDistance = distance;
                        target = resultCols[i].transform;
                    }
                }
                else
                {
                    break;
                }
            }

            if (target != null)
            {
                
                var script = target.GetComponentInParent<IAlive>();
                if (script != null)
                {
                    if (script.IsAlive())
                    {
                        direction = target.position - parentRotate.position;
                        // Vector2.Angle is unsigned, 0 to 180, so it is negated when the target is
                        // below. Example: a target straight below gives 90, then -90, then
                        // offsetAngle is added.
                        angle = Vector2.Angle(direction, Vector2.right);
                        if (target.position.y < parentRotate.position.y)
                        {
                            angle = -angle;
                        }

                        angle += offsetAngle;

                        // LerpAngle takes the short way round; lerpAngle times deltaTime is the
                        // fraction of the gap closed per frame, about a sixth with 10 at 60 fps.
                        rotation.z = Mathf.LerpAngle(
                            rotation.z,
                            angle,
                            lerpAngle * Time.deltaTime);
                        // Only z of rotation is ever set, so x and y of the pivot stay at 0.
                        parentRotate.eulerAngles = rotation;

                        return;
                    }
                    else
                    {
                        Debug.Log("enemy dead:" + target.parent.name);
                    }
                }
            }

            // No living target in range: ease back to 0 at the same rate.
            rotation.z = Mathf.LerpAngle(rotation.z, 0, lerpAngle * Time.deltaTime);
            parentRotate.eulerAngles = rotation;
        }
    }
}
