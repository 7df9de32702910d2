/*
 * Boss outlook that handles the boss's appearance, footsteps and death with pooled effects. On
 * appearance it shows a warning banner with an alarm and camera shake. Each footstep animation
 * event spawns pooled effects at two of the four feet. Either way of dying plays explosion and
 * wreck effects immediately and returns the boss to the pool. EffectAppear schedules OffWarning
 * after the given duration to hide the banner and start the boss music; a repeated call replaces
 * the pending one.
 */
using UnityEngine;

namespace SkyWar.Enemy
{
    public class Boss_5_Outlook : Enemy_Outlook
    {
        GameObject fxWarning;
        /// <summary>
        /// Length of the camera shake on death; zero or less skips the shake.
        /// </summary>
        [SerializeField] int timeVibr;
        /// <summary>
        /// Pool ids for the explosion, one of which is chosen at random on each death.
        /// </summary>
        [SerializeField] int[] idExplosions = new int[] { 9001, 9009 };
        [SerializeField] float lvVibr = 0.3f;
        [SerializeField] int idDestroyFx = 9215;

        /// <summary>
        /// Footstep spawn points: OnFoot1 uses foot1 and foot2, and OnFoot2 uses foot3 and foot4.
        /// </summary>
        [SerializeField] private Transform foot1;
        [SerializeField] private Transform foot2;
        [SerializeField] private Transform foot3;
        [SerializeField] private Transform foot4;

        protected GameObject fxDie;
        protected GameObject fxDestroyed;

        public override void Init()
        {
            base.Init();
        }

        /// <summary>
        /// Both ways of dying lead to the same immediate death with no delay.
        /// </summary>
        public override void DieWhenHitPlayer()
        {
            Die(0);
        }

        public override void DieWhenZeroHealthPoint()
        {
            Die(0);
        }

        public void EffectAppear(float duration)
        {
            if (fxWarning == null)
            {
                // The banner is taken from the pool once and then reused on later appearances.
                fxWarning = PoolingManager.GetObject(9021);//fx boss boss incomming;
            }

            fxWarning.transform.position = new Vector3(0, 3, 0);
            fxWarning.GetComponentInChildren<TextMesh>().text = "BOSS SPIDER MACHINE";
            fxWarning.SetActive(true);
            AudioManager.PlayMusicStatic("", 0f);
            AudioManager.PlaySoundStatic("Sfx_Alarm 2");
            VibrateCamera.ActionVibrateStatic(1500, 0.04f);
            if (IsInvoking("OffWarning")) CancelInvoke("OffWarning");
            Invoke("OffWarning", duration);
            if (GP_Manager.instance.player != null)
            {
                // Unlike death, which passes 5 seconds, the appearance passes 20 to the player's
                // ActionIgroneTime.
                GP_Manager.instance.player.GetComponent<IPlayerAction>().ActionIgroneTime(20f);
                Time.timeScale = 1;//fix khong the chuyen canh do bullet timeScale =0;
            }

        }

        /// <summary>
        /// Each effect is parented to the map rather than to the boss, so it stays where the foot
        /// was as the boss moves on. Each one gets a 2-second timer.
        /// </summary>
        public void OnFoot1()
        {
            GameObject fx = PoolingManager.GetObject(9024);
            fx.transform.position = foot1.position;
            fx.transform.SetParent(MapController.instance.transform);
            fx.GetComponent<IEffect>().SetTimer(2f);
            fx.SetActive(true);

            fx = PoolingManager.GetObject(9024);
            fx.transform.position = foot2.position;
            fx.transform.SetParent(MapController.instance.transform);
            fx.GetComponent<IEffect>().SetTimer(2f);
            fx.SetActive(true);
        }

        /// <summary>
        /// Does the same as OnFoot1 for the other pair of feet.
        /// </summary>
        public void OnFoot2()
        {
            GameObject fx = PoolingManager.GetObject(9024);
            fx.transform.position = foot3.position;
            fx.transform.SetParent(MapController.instance.transform);
            fx.GetComponent<IEffect>().SetTimer(2f);
            fx.SetActive(true);

            fx = PoolingManager.GetObject(9024);
            fx.transform.position = foot4.position;
            fx.transform.SetParent(MapController.instance.transform);
            fx.GetComponent<IEffect>().SetTimer(2f);
            fx.SetActive(true);
        }

        void OffWarning()
        {
            fxWarning.SetActive(false);

            if (!string.IsNullOrEmpty(sounds.sfxAppear))
            {
                AudioManager.PlaySoundStatic(sounds.sfxAppear);
            }
            AudioManager.PlayMusicStatic("Bgm_Boss 1", 0.75f);
        }

        void Die(float timeFx)
        {
            // The effects run first, and they already return the boss to the pool before the
            // player call follows.
            DieEffect(timeFx);
            if (GP_Manager.instance.player != null)
            {
                GP_Manager.instance.player.GetComponent<IPlayerAction>().ActionIgroneTime(5f);
            }
        }

        protected void DieEffect(float delay)//delay khong xoa dc ^^, muon delay -> dieLater;
        {
            // The explosion is placed at the first child's position on the bullet layer and
            // briefly follows that child until it is detached below.
            fxDie = PoolingManager.GetObject(idExplosions[Random.Range(0, idExplosions.Length)], new Vector3(transform.GetChild(0).position.x, transform.GetChild(0).position.y, GameLayer.layerBullet));
            fxDie.transform.SetParent(transform.GetChild(0));
            fxDie.SetActive(true);

            fxDestroyed = PoolingManager.GetObject(idDestroyFx, transform.GetChild(0).position);
            // The wreck effect copies the first child's scale and is parented to the map, so it
            // stays behind after the boss is pooled.
            fxDestroyed.transform.localScale = transform.GetChild(0).localScale;
            fxDestroyed.transform.SetParent(MapController.instance.transform);
            fxDestroyed.SetActive(true);

            if (timeVibr > 0)
            {
                VibrateCamera.ActionVibrateStatic(timeVibr, lvVibr);
            }

            ClearScreen();

            BurstItems();

            // The explosion is detached before pooling, so it no longer hangs under the boss when
            // the boss goes back to the pool.
            fxDie.transform.SetParent(null);
            controller.PoolObject();
            PoolingManager.PoolObject(gameObject);
        }

        /// <summary>
        /// Spawns a pooled effect at the boss position with a 1-second timer.
        /// </summary>
        protected void ClearScreen()
        {
            GameObject fx = PoolingManager.GetObject(9008);
            fx.transform.position = transform.position;
            fx.GetComponent<EffectController>().SetTimer(1);
            fx.SetActive(true);
        }
    }
}
