/*
 * Fires homing rockets from each child of barrels in turn while a turret turns toward the player.
 * FixedUpdate marks the enemy in scene once its y is between -10 and 10, calls Appear and enables
 * shooting, then stops and pools it once it leaves that band. CheckShoot lets Shoot fire only when
 * two timers have passed: timeToShot spaces rockets and volleys, and timeTurnShot adds a pause
 * after turnNumber volleys. OnEnable restarts at the first barrel and holds the first shot back by
 * delayFirstShot.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SkyWar.Enemy
{
	public class Enemy_3215_Attack : Enemy_Attack
	{
		[SerializeField]
		protected int idBullet = 8001;
		[SerializeField]
		protected Transform barrels;
		[SerializeField]
		protected float turnRate = 0.2f;
		[SerializeField]
		protected float rate = 0.04f;
		[SerializeField]
		protected float spd = 30;

		[SerializeField]
		protected int turnNumber = 3;
		/// <summary>
		/// Completed volleys since the last pause; set back to 0 when it reaches turnNumber.
		/// </summary>
		protected int turnCount = 0;

		[SerializeField]
		[Header("Rotate")]
		private Transform parentRotate;
		[SerializeField]
		[Space]
		private float offsetAngle;
		[SerializeField, Range(0, 30)]
		private float lerpAngle;

		[SerializeField]
		protected float size = 1;
		protected GameObject bullet;
		protected BulletStartInfomations bulletStart;

		[SerializeField]
		protected float delayFirstShot = 2;
		protected float timeToShot;
		protected float timeTurnShot;

		protected Vector3 bltPosition;

		private Transform target;
		protected float angle;
		private Vector3 rotation;
		private Vector2 direction;

		protected int barrelCount;
		/// <summary>
		/// Index of the barrel child that fires next, running from 0 to barrelCount - 1 and then
		/// wrapping to 0.
		/// </summary>
		private int rocketCount = 0;
		[SerializeField]
		private float timeRocket = 0.3f;

		protected bool inScene;
		protected bool shooting;
		protected bool autoShoot;
		protected bool stopped;

		protected Vector3 sizeBullet;

		protected virtual void Awake()
		{
			// Read once here, so barrel children added later are not fired from.
			barrelCount = barrels.childCount;
			sizeBullet = new Vector3(size, size, 1f);
		}

		private void OnEnable()
		{
			stopped = false;
			rocketCount = 0;
			// With delayFirstShot 2, the first rocket leaves no sooner than two seconds after
			// enabling.
			timeToShot = Time.time + delayFirstShot;
		}

		protected virtual void FixedUpdate()
		{
			if (stopped) return;

			// Entering the band once switches to in scene; after that, leaving it calls Stop and
			// returns the object through m_CtrlScript.PoolObject.
			if (!inScene)
			{
				if (transform.position.y < 10)
				{
					if (transform.position.y > -10)
					{
						m_CtrlScript.Appear();
						autoShoot = true;
						inScene = true;
					}
				}
			}
			else
			{
				if (transform.position.y < -10 || transform.position.y > 10)
				{
					Stop();
					m_CtrlScript.PoolObject();
				}
			}

			if (autoShoot)
				CheckShoot();
		}

		private void Update()
		{
			if (autoShoot && GP_Manager.instance.player != null)
			{
				// The turret aims at the player's first child, not at its root transform.
				target = GP_Manager.instance.player.transform.GetChild(0);
				direction = target.position - parentRotate.position;
				// Vector2.Angle gives only 0 to 180, so the sign comes from whether the target is
				// below; a target down and to the left gives 135, which becomes -135.
				angle = Vector2.Angle(direction, Vector2.right);
				if (target.position.y < parentRotate.position.y) angle = -angle;
				angle += offsetAngle;
				// LerpAngle takes the short way across the ±180 wrap; lerpAngle, from 0 to 30,
				// times deltaTime sets the turn speed.
				rotation.z = Mathf.LerpAngle(rotation.z, angle, lerpAngle * Time.deltaTime);
				parentRotate.eulerAngles = rotation;
			}
		}

		public override void Init()
		{
		}

		public override void Stop()
		{
			stopped = true;
			inScene = false;
			this.autoShoot = false;
		}

		public override void Attack()
		{
		}

		protected virtual void CheckShoot()
		{
			// Both the turn pause and the shot timer must have passed before a rocket fires.
			if (Time.time < timeTurnShot) return;

			if (Time.time < timeToShot) return;

			// shooting blocks re-entry, and Shoot clears it again before it returns.
			if (!shooting)
			{
				shooting = true;
				Shoot();
			}
		}

		protected virtual void Shoot()
		{
			// While disabled or with no player, nothing fires and no timer moves, so CheckShoot
			// tries again every fixed step.
			if (!disable && GP_Manager.instance.player != null)
			{
				if (!string.IsNullOrEmpty(m_CtrlScript.GetSoundData().sfxShoot))
					AudioManager.PlaySoundStatic(m_CtrlScript.GetSoundData().sfxShoot);

				bullet = PoolingManager.GetObject(idBullet);

				IBullet iBullet = bullet.GetComponent<IBullet>();
				if (iBullet != null)
				{
					// Each rocket takes its heading and start point from the barrel child at
					// rocketCount, moved onto the bullet layer.
					angle = barrels.GetChild(rocketCount).eulerAngles.z;

					bltPosition = barrels.GetChild(rocketCount).position;
					bltPosition.z = GameLayer.layerBullet;

					bulletStart = new BulletStartInfomations(m_CtrlScript.TargetLayer, 0, spd, 5f, 1f, angle);
					iBullet.SetBullet(bulletStart);
					// Hits and bullet ends go to the handlers below; the pooled object must also
					// carry IMissile, which gets the player as its target.
					iBullet.SetActions(OnBulletCollided, OnBulletDestroyed);

					//for missile
					bullet.GetComponent<IMissile>().SetTarget(GP_Manager.instance.player.transform, angle);

					bullet.transform.position = bltPosition;
					bullet.transform.localScale = sizeBullet;
					bullet.SetActive(true);
				}

				// With 3 barrels, rockets 0 and 1 are each followed by timeRocket (0.3 s). Rocket
				// 2 is followed by rate (0.04 s) and completes a volley. After turnNumber (3)
				// volleys, the longer turnRate wait (0.2 s) applies.
				if (rocketCount < barrelCount - 1)
				{
					rocketCount++;
					timeToShot = Time.time + timeRocket;
				}
				else
				{
					rocketCount = 0;
					timeToShot = Time.time + rate;
					turnCount++;
				}
			}

			shooting = false;

			// Checked even when nothing fired, but turnCount only changes when a volley completes.
			if (turnCount == turnNumber)
			{
				turnCount = 0;
				timeTurnShot = Time.time + turnRate;
			}
		}

		protected void OnBulletDestroyed(GameObject obj, Vector3 pos)
		{
			// Spawns pooled effect 9001 at the bullet's own position rather than at pos.
			GameObject boomDestroy = PoolingManager.GetObject(9001, obj.transform.position);
			boomDestroy.SetActive(true);
		}

		protected void OnBulletCollided(GameObject obj, Vector3 pos)
		{
			// Damage, sized by m_CtrlScript.Power, goes to the IDamageable on the hit object's
			// parent; nothing happens if the parent has none.
			IDamageable damageable = obj.transform.parent.GetComponent<IDamageable>();
			if (damageable != null) damageable.TakeDamage(new Damager(m_CtrlScript.Power), false);
		}
	}
}
