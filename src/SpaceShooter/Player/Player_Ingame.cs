using UnityEngine;

namespace SpaceShooter.Player
{
    public class Player_Ingame : MonoBehaviour
    {
        /// <summary>
        /// Static flags are shared by every instance and are read by both attack scripts.
        /// </summary>
        public static bool IsPowerUp = false;
        public static bool IsOnShield;
    }
}
