using Observer;
using SkyWar;
using UnityEngine;

namespace SpaceShooter.GP
{
    /// <summary>
    /// Turns the finger (the engine's mouse button and position) into OnTouchDown, OnTouchMove
    /// and OnTouchUp, each with the world position under it through GP_Manager's player camera.
    /// </summary>
    public class GP_Touch : MonoBehaviour
    {
        private void Update()
        {
            if (GP_Manager.instance == null) return;
            Vector3 world = GP_Manager.instance.cameraPlayer.ScreenToWorldPoint(Input.mousePosition);
            if (Input.GetMouseButtonDown(0))
            {
                this.PostEvent(EventID.OnTouchDown, world);
            }
            else if (Input.GetMouseButton(0))
            {
                this.PostEvent(EventID.OnTouchMove, world);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                this.PostEvent(EventID.OnTouchUp, world);
            }
        }
    }
}
