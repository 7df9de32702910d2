/*
 * Bomb area effect: every physics step it finds the colliders on clearMaskTarget inside a circle
 * whose radius is the distance to borderPoint, and handles each collider once per activation.
 * Living targets take damageClear damage. Non-living ones that have a revoke and a target layer
 * other than layerEnemy are revoked. The scanned list is cleared on enable, so a reused object can
 * hit the same colliders again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SkyWar {
    public class Megabomb : MonoBehaviour {

        [SerializeField] private Transform borderPoint;
        [SerializeField] private LayerMask clearMaskTarget;
        [SerializeField] private LayerMask layerEnemy;
        [SerializeField] private float damageClear = 50000;

        private List<Collider2D> listMegabombScanned = new List<Collider2D>();

        private void OnEnable() {
            listMegabombScanned.Clear();
        }

        private void Start() {
            float bonus = 1 + GP_Manager.stageIndex / 5 * 0.3f;
            // Start runs once per component, so re-enabling the bomb keeps the scaled damage and
            // does not scale it again.
            damageClear = damageClear * bonus;
        }

        void FixedUpdate() {
            CheckBombClearEnemiesCircle();
        }

        void CheckBombClearEnemiesCircle() {
            // The radius is measured again on every step, so moving borderPoint grows or shrinks
            // the blast.
            Collider2D[] scanners = Physics2D.OverlapCircleAll(transform.position, Vector2.Distance(borderPoint.position, transform.position), clearMaskTarget);
            if(scanners != null && scanners.Length > 0) {
                for (int i = 0; i < scanners.Length; i++) {
                    // The bomb's own collider is ignored, and the list keeps a collider from being
                    // handled again on later physics steps.
                    if(scanners[i].gameObject != gameObject && !listMegabombScanned.Contains(scanners[i])) {
                        listMegabombScanned.Add(scanners[i]);
                        IAlive alive = scanners[i].GetComponentInParent<IAlive>();
                        if (alive != null && alive.IsAlive()) {
                            IDamageable killable = scanners[i].GetComponentInParent<IDamageable>();
                            if(killable != null) {
                                killable.TakeDamage(new Damager(damageClear), true);
                            }
                        } else {
                            IRevoke revoke = scanners[i].GetComponentInParent<IRevoke>();
                            ILayer layer = scanners[i].GetComponentInParent<ILayer>();
                            if(revoke != null && layer != null && layer.GetTargetLayer() != layerEnemy) {
                                revoke.Revoke(0);
                                listMegabombScanned.Add(scanners[i]);
                            }
                        }
                    }
                }
            }
        }
    }
}
