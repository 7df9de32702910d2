using UnityEngine;

namespace SkyWar
{
    /// <summary>
    /// The scrolling map: moves down by speed units a second of scaled time, carrying what is
    /// parented to it.
    /// </summary>
    public class MapController : MonoBehaviour
    {
        public static MapController instance;

        public float speed = 1f;

        private void Awake()
        {
            instance = this;
        }

        private void Update()
        {
            transform.position = transform.position - new Vector3(0, speed * Time.deltaTime, 0);
        }
    }
}
