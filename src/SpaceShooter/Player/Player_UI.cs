/*
 * Swaps between two UI roots: holding the plane hides the dynamic one and shows the static one.
 * Releasing moves the dynamic root to the plane's position, clamped to its own box, and shows it
 * again.
 */
using UnityEngine;

namespace SpaceShooter.Player
{
    public class Player_UI : MonoBehaviour
    {
        [SerializeField]
        private Transform parentUiDynamic;

        [SerializeField]
        private Transform parentUiStatic;

        /// <summary>
        /// A box of its own, set apart from Player_Movement's.
        /// </summary>
        [SerializeField]
        private Boundary boudary = new Player.Boundary(-2.5f, 2.5f, -6.75f, 6.5f);

        private void Start()
        {

        }

        public void HoldPlayer(Vector3 position)
        {
            parentUiDynamic.gameObject.SetActive(false);
            parentUiStatic.gameObject.SetActive(true);
        }

        public void ReleasePlayer(Vector3 position)
        {
            // Example: a plane at (3, -7) puts the UI at (2.5, -6.75).
            position.x = Mathf.Clamp(position.x, boudary.xMin, boudary.xMax);
            position.y = Mathf.Clamp(position.y, boudary.yMin, boudary.yMax);
            // The UI root keeps its own depth.
            position.z = parentUiDynamic.position.z;
            parentUiDynamic.position = position;

            parentUiDynamic.gameObject.SetActive(true);
            parentUiStatic.gameObject.SetActive(false);
        }
    }
}
