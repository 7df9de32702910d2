using UnityEngine;

namespace SpaceShooter.Player
{
    public class Player_Datas : MonoBehaviour
    {
        /// <summary>
        /// Value 1 makes the ship drag relative to the finger; any other value sends the ship to
        /// the finger.
        /// </summary>
        public static int TypeControl = 0;
    }
}
