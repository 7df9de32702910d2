/*
 * Moves the plane by touch and slows time while no finger is down. While enabled it listens for
 * touch down, move and up events, and every handler does nothing while the game is paused or over.
 * Touch down stores an offset, which keeps the plane's distance from the finger when TypeControl
 * is 1, and marks the plane held. Move eases the plane toward finger plus offset, clamps it to
 * boundary and yaws it by the step. FixedUpdate eases timeScale toward 1 while held and toward 0.1
 * while released.
 */
using Observer;
using SkyWar;
using SpaceShooter.GP;
using UnityEngine;

namespace SpaceShooter.Player
{
    /// <summary>
    /// Clamp box in world x and y; the empty constructor leaves all four at 0.
    /// </summary>
    [System.Serializable]
    public class Boundary
    {
        public float xMin;
        public float xMax;
        public float yMin;
        public float yMax;

        public Boundary()
        {
        }

        public Boundary(
            float xMin,
            float xMax,
            float yMin,
            float yMax)
        {
            this.xMin = xMin;
            this.xMax = xMax;
            this.yMin = yMin;
            this.yMax = yMax;
        }
    }

	public class Player_Movement : MonoBehaviour
	{
        [SerializeField]
        private Transform playerIngame;

        [SerializeField]
        private Player_UI playerUiScript;

        private Vector3 position;

        private Vector3 offset;

        [SerializeField]
        private Boundary boundary;

        [SerializeField]
        private float speed;

        [SerializeField]
        private float tilt;

        private float velX;

        private bool isHoldPlayer;

        [SerializeField]
        private float clampAngle = 40;

        private const float timeSlowed = 0.1f;

        private void OnEnable()
        {
            // vSync off with a 60 fps target, set again on every enable.
            QualitySettings.vSyncCount = 0;
            Application.targetFrameRate = 60;
            RegisterListeners();
            // It starts released, so time slows until the first touch.
            ReleasePlayer();
        }

        private void OnDisable()
        {
            RemoveListeners();
        }

        private void RegisterListeners()
        {
            this.RegisterListener(EventID.OnTouchDown, OnBegan);
            this.RegisterListener(EventID.OnTouchUp, OnEnded);
            this.RegisterListener(EventID.OnTouchMove, OnMoved);
        }

        private void RemoveListeners()
        {
            this.RemoveListener(EventID.OnTouchDown, OnBegan);
            this.RemoveListener(EventID.OnTouchUp, OnEnded);
            this.RemoveListener(EventID.OnTouchMove, OnMoved);
        }

        private void OnBegan(object obj)
        {
            if (!GP_Manager.gamePaused && !GP_Manager.gameOver)
            {
                // The payload must be a Vector3, or the cast throws.
                position = (Vector3)obj;

                if (Player_Datas.TypeControl == 1)
                {
                    // Relative control: example, a ship at (0, -3) and a touch at (1, -5) give
                    // offset (-1, 2), so the ship starts where it is.
                    offset = playerIngame.position - position;
                }
                else
                {
                    offset = Vector3.zero;
                }

                position += offset;
                HoldPlayer();
            }
        }

        private void OnEnded(object obj)
        {
            if (!GP_Manager.gamePaused && !GP_Manager.gameOver)
            {
                position = (Vector3)obj;
                velX = 0;
                // Releasing resets the tilt at once.
                playerIngame.rotation = Quaternion.identity;
                ReleasePlayer();
            }
        }

        private void OnMoved(object obj)
        {
            if (!GP_Manager.gamePaused && !GP_Manager.gameOver)
            {
                position = (Vector3)obj + offset;
                // The fraction per event is speed × timeScale × deltaTime, so the ship follows
                // more slowly while time is slowed; with speed 10 at timeScale 1 and 60 fps it
                // closes a sixth of the gap.
                position = Vector3.Lerp(
                    playerIngame.position,
                    position,
                    speed * Time.timeScale * Time.deltaTime);

                // Tilt comes from the unclamped step, so pushing against an edge still tilts the
                // ship.
                velX = (position.x - playerIngame.position.x) * -tilt;

                position.x = Mathf.Clamp(position.x, boundary.xMin, boundary.xMax);
                position.y = Mathf.Clamp(position.y, boundary.yMin, boundary.yMax);
                // z is pinned to 5 whatever the touch gives.
                position.z = 5;
                playerIngame.position = position;
                // Yaw about y, capped at ±clampAngle degrees.
                playerIngame.rotation = Quaternion.Euler(0, Mathf.Clamp(velX, -clampAngle, clampAngle), 0);
            }
        }

        void FixedUpdate()
        {
            if (!GP_Manager.gamePaused && !GP_Manager.gameOver)
            {
                if (isHoldPlayer)
                {
                    // Held: each step closes 6 × fixedDeltaTime of the gap to 1, or 0.12 at 0.02.
                    if (Time.timeScale < 1)
                    {
                        Time.timeScale = Mathf.Lerp(
                            Time.timeScale,
                            1,
                            6 * Time.fixedDeltaTime);
                    }
                }
                else
                {
                    // Released: drops toward 0.1 at twice that rate.
                    if (Time.timeScale > timeSlowed)
                    {
                        Time.timeScale = Mathf.Lerp(
                            Time.timeScale,
                            timeSlowed,
                            12 * Time.fixedDeltaTime);
                    }
                }
            }
        }

        private void HoldPlayer()
        {
            isHoldPlayer = true;
            playerUiScript.HoldPlayer(playerIngame.position);
        }

        private void ReleasePlayer()
        {
            isHoldPlayer = false;
            playerUiScript.ReleasePlayer(playerIngame.position);
        }
	}
}
