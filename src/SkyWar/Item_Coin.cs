/*
 * Moves a coin down each frame. When it comes within collectRange of the player's first child, it
 * posts CollectCoins with its value and pools itself. Coins that fall below y = -10 are pooled
 * without being counted.
 */
using Observer;
using UnityEngine;

namespace SkyWar
{
    /// <summary>
    /// A dropped coin: it falls, and near the player's ship it is collected.
    /// </summary>
    public class Item_Coin : MonoBehaviour
    {
        [SerializeField] private int value = 1;
        [SerializeField] private float fallSpeed = 2f;
        [SerializeField] private float collectRange = 1.5f;

        private void Update()
        {
            // At the default 2 per second, a coin takes 5 s to fall from y 0 to -10.
            transform.position = transform.position - new Vector3(0, fallSpeed * Time.deltaTime, 0);
            var player = GP_Manager.instance != null ? GP_Manager.instance.player : null;
            if (player != null && Vector2.Distance(player.transform.GetChild(0).position, transform.position) < collectRange)
            {
                this.PostEvent(EventID.CollectCoins, value);
                PoolingManager.PoolObject(gameObject);
            }
            else if (transform.position.y < -10f)
            {
                PoolingManager.PoolObject(gameObject);
            }
        }
    }
}
