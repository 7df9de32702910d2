using SkyWar;
using UnityEngine;

namespace SpaceShooter.Player
{
    /// <summary>
    /// A drone beside the plane: the gun drones (2001, 2004) fire upward at their power, the heal
    /// drone (2002) heals the plane, the others ride along.
    /// </summary>
    public class Player_Drone : MonoBehaviour, IDrone
    {
        [SerializeField] private int idBullet = 8101;
        [SerializeField] private float shotRate = 0.5f;
        [SerializeField] private float bulletSpeed = 14f;
        [SerializeField] private LayerMask targetLayer;

        private bool running;
        private float power, heal, nextAction;
        private Vector3 offset;

        public void ActionStart()
        {
            int id = GetComponent<ObjectPool>().id;
            int level = PlayerSavedDatas.GetPlaneLevel(id);
            // Power is Start plus Step times the saved level for this id. Ids other than 2001 and
            // 2004 get 0 and never fire.
            power = id == 2001 ? Drone_Data_Balance.StartPower2001 + Drone_Data_Balance.StepPower2001 * level
                : id == 2004 ? Drone_Data_Balance.StartPower2004 + Drone_Data_Balance.StepPower2004 * level : 0;
            // Only id 2002 heals. A drone with neither power nor heal stays running but does
            // nothing in Update.
            heal = id == 2002 ? Drone_Data_Balance.StartHeal2002 + Drone_Data_Balance.StepHeal2002 * level : 0;
            offset = transform.localPosition;
            nextAction = Time.time;
            running = true;
        }

        /// <summary>
        /// Takes its place beside the plane swapped in.
        /// </summary>
        public void OnChangePlayer()
        {
            if (GP_Manager.instance.player == null) return;
            // A zero offset means ActionStart has not yet stored one, so the current local
            // position is kept as the slot.
            if (offset == Vector3.zero) offset = transform.localPosition;
            transform.SetParent(GP_Manager.instance.player.transform);
            transform.localScale = Vector3.one;
            transform.localPosition = offset;
        }

        public void ActionVictory()
        {
            running = false;
        }

        public void ActionDefeat()
        {
            running = false;
        }

        private void Update()
        {
            if (!running || Time.time < nextAction) return;
            if (power > 0)
            {
                nextAction = Time.time + shotRate;
                // Spawns 0.5 above the drone, with z set to the bullet layer.
                var bullet = PoolingManager.GetObject(idBullet, new Vector3(transform.position.x, transform.position.y + 0.5f, GameLayer.layerBullet));
                bullet.transform.rotation = Quaternion.Euler(0, 0, 0);
                // Damage comes from the drone's power when the bullet hits, not when it was fired.
                bullet.GetComponent<IBulletLinearly>().SetBullet(bulletSpeed, 3, targetLayer, OnBulletCollided, null);
                bullet.SetActive(true);
            }
            else if (heal > 0)
            {
                nextAction = Time.time + Drone_Data_Balance.RateHeal2002;
                // The heal interval still restarts when no plane is found above the drone, so that
                // tick is skipped.
                var plane = GetComponentInParent<Player_Ingame>();
                if (plane != null) plane.Heal(heal);
            }
        }

        private void OnBulletCollided(GameObject obj, Vector3 pos)
        {
            var target = obj.GetComponent<IDamageable>();
            if (target != null) target.TakeDamage(new Damager(power), false);
        }
    }
}
