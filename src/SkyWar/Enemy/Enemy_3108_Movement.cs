/*
 * Holds an enemy at its spawn point for two seconds while a pooled warning marker at height 9
 * slides toward the player's x. It then places the enemy at y 12 at the marker's last x and sets
 * it moving. SetMove sets the pose, calls Appear to fetch the marker, and schedules OnMove by
 * name. Until then, Update steers the marker and copies its x into estimateFrame before the base
 * update runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SkyWar.Enemy
{
	public class Enemy_3108_Movement : Enemy_Movement
	{
		[SerializeField]
		private float spdLerpWarning = 8;

		private GameObject goWarning;
		private Transform target;
		private bool inCheckPlayer;

		protected override void Update()
		{
			if (inCheckPlayer && GP_Manager.instance != null && GP_Manager.instance.player != null)
			{
				target = GP_Manager.instance.player.transform;
				// The lerp factor is deltaTime times spdLerpWarning, so at 60 fps with 8 the
				// marker closes about 0.13 of the gap each frame and trails the player rather than
				// snapping to it.
				goWarning.transform.position = Vector3.Lerp(goWarning.transform.position, new Vector3(target.position.x, 9, GameLayer.layerBullet), Time.deltaTime * spdLerpWarning);
				// Only x comes from the marker; the y and z that SetMove gave estimateFrame stay
				// until OnMove.
				estimateFrame.x = goWarning.transform.position.x;
			}
			base.Update();
		}

		/// <summary>
		/// Left empty, so slowing effects do not change this enemy's movement.
		/// </summary>
		public override void Slow(float firstSlow, float slowOver, float duration)
		{
		}

		public override void SetMove(Vector2 start, float angle, float spd)
		{
			this.step = spd;
			this.controller.EnableInvulnerability(true);
			this.inScene = false;
			this.percentStep = 1f;
			this.typeMove = 1;
			this.fixedZ = GameLayer.layerEnemy;
			SetPosition(new Vector3(start.x, start.y, fixedZ));
			estimateFrame = this.transform.position;

			this.body.eulerAngles = new Vector3(0, 0, angle + 90);
			this.angle = angle;
			this.moving = false;

			Appear();
			// The string must match the OnMove method name for this delayed call to reach it.
			Invoke("OnMove", 2);
		}

		private void Appear()
		{
			if (GP_Manager.instance != null && GP_Manager.instance.player != null)
			{
				target = GP_Manager.instance.player.transform;
				goWarning = PoolingManager.GetObject(9005, new Vector3(-99, 9, GameLayer.layerBullet));
				goWarning.SetActive(true);
				goWarning.transform.position = new Vector3(target.position.x, 9, GameLayer.layerBullet);
				// Only a shown marker tracks the player; with no player the enemy dives where it
				// stands.
				inCheckPlayer = true;
			}
		}

		private void OnMove()
		{
			if (goWarning != null)
			{
				// Clearing inCheckPlayer stops Update from moving the marker and overwriting
				// estimateFrame.x.
				goWarning = null;
				inCheckPlayer = false;
			}

			// estimateFrame keeps the last tracked x, or the spawn x when there was no player, and
			// takes y 12.
			estimateFrame.y = 12;
			estimateFrame.z = fixedZ;
			SetPosition(estimateFrame);
			moving = true;
		}
	}
}
