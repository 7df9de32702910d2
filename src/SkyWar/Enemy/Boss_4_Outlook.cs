/*
 * Boss outlook that restarts its animator on Init and shows a pooled warning banner with an alarm
 * when the boss appears. On death it stops the animator, adds a screen-clearing effect and returns
 * itself to the pool. EffectAppear schedules OffWarning after the given duration, and OffWarning
 * hides the banner and starts the boss music. A repeated call cancels the pending OffWarning, so
 * only the last duration counts.
 */
using UnityEngine;


namespace SkyWar.Enemy
{
    public class Boss_4_Outlook : Enemy_AirOutlook
    {
        [SerializeField] private Animator animator;
        GameObject fxWarning;

        public override void Init()
        {
            animator.enabled = true;
            animator.SetBool("Appear", false);
            animator.SetTrigger("Setup");
            animator.SetBool("Appear", true);
            base.Init();
        }

        public void EffectAppear(float duration)
        {
            // The banner is fetched from the pool once and then reused on later appearances.
            if (fxWarning == null)
            {
                fxWarning = PoolingManager.GetObject(9021);//fx boss boss incomming;
            }

            fxWarning.transform.position = new Vector3(0, 3, 0);
            fxWarning.GetComponentInChildren<TextMesh>().text = "BOSS ICE";
            fxWarning.SetActive(true);
            AudioManager.PlaySoundStatic("Sfx_Alarm 2");
            if (IsInvoking("OffWarning")) CancelInvoke("OffWarning");
            Invoke("OffWarning", duration);
            // When there is no player, the ActionIgroneTime call and the timeScale reset are both
            // skipped.
            if (GP_Manager.instance.player != null)
            {
                GP_Manager.instance.player.GetComponent<IPlayerAction>().ActionIgroneTime(3f);
                Time.timeScale = 1;//fix khong the chuyen canh do bullet timeScale =0;
            }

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
        protected override void Die(float timeFx)
        {
            if (GP_Manager.instance.player != null)
            {
                GP_Manager.instance.player.GetComponent<IPlayerAction>().ActionIgroneTime(timeOff);
            }
            // The animator is stopped before the base death runs, so it no longer drives the
            // object while the death effects play.
            animator.enabled = false;
            base.Die(timeFx);
        }

        protected override void DieEffect(float delay)
        {
            base.DieEffect(delay);
            // The clearing effect is added after the base death effect.
            ClearScreen();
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
        /// <summary>
        /// Items burst first. The death effect is then detached, so it is no longer a child of the
        /// boss when the controller and this object go back to the pool.
        /// </summary>
        protected override void Off()
        {
            BurstItems();
            fxDie.transform.SetParent(null);
            controller.PoolObject();
            PoolingManager.PoolObject(gameObject);
        }
    }
}
