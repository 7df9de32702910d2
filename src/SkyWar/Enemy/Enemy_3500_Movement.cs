/*
 * Moves an enemy along its base path until the player is within radius or the enemy drops below
 * yChase. It then heads straight for the player at spdChase units per second. timeDestroy seconds
 * after the chase begins, it kills itself by taking float.MaxValue damage through its controller.
 * OnEnable clears the chase, so a pooled enemy starts on its path again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SkyWar.Enemy
{
	public class Enemy_3500_Movement : Enemy_Movement
	{
		[SerializeField]
		private float radius = 2;
		[SerializeField]
		private float spdChase = 3;
		[SerializeField]
		private float yChase = -3;
		[SerializeField]
		private float timeDestroy = 2;

		private float timeToDestroy;
		private bool chasing;

		protected void OnEnable()
		{
			chasing = false;
			timeToDestroy = 0;
		}

		protected override void Update()
		{
			if (!chasing)
			{
				base.Update();

				if (GP_Manager.instance != null && GP_Manager.instance.player != null)
				{
					// Either trigger is enough: with radius 2 and yChase -3, a player 1.5 units
					// away or the enemy reaching y -3.1 starts the chase.
					if (Vector2.Distance(GP_Manager.instance.player.transform.position, transform.position) < radius || transform.position.y < yChase)
					{
						chasing = true;
						timeToDestroy = Time.time + timeDestroy;
					}
				}
			}
			else
			{
				if (GP_Manager.instance != null && GP_Manager.instance.player != null)
				{
					position = estimateFrame;

					// Vector2.MoveTowards never overshoots the player but drops z, so the next
					// line restores fixedZ.
					estimateFrame = Vector2.MoveTowards(transform.position, GP_Manager.instance.player.transform.position, spdChase * Time.deltaTime);
			
					estimateFrame.z = fixedZ;
					SetPosition(estimateFrame);
					// Checked only while a player exists, so with no player the self-destruct
					// waits.
					if (timeToDestroy < Time.time)
						controller.TakeDamage(new Damager(float.MaxValue), false);
				}
			}
		}
	}
}
