/*
 * Chooses which plane is active and relays player actions as events. On enable it fills a
 * three-slot queue from the saved plane slots, lets a trial plane take slot 0, and selects index
 * 0. Selecting an index posts GPChangePlanes and leaves active only that child of parentPlayers.
 * Drones taken from the pool are parented to a plane and kept in listDrones. The start, plane
 * change, victory and defeat methods forward to each drone's IDrone.
 */
using Observer;
using SkyWar;
using SpaceShooter.GP;
using System.Collections.Generic;
using UnityEngine;

namespace SpaceShooter.Player
{
    public class Player_Controller : MonoBehaviour
    {
        [SerializeField]
        private Transform parentPlayers;

        private int[] playerQueue = new int[]
        {
            1001,
            1002,
            1004,
        };

        /// <summary>
        /// -1 so the first call with 0 counts as a change and runs.
        /// </summary>
        private int indexPlayer = -1;

        private List<GameObject> listDrones = new List<GameObject>();

        private void OnEnable()
        {
            // Fills the three entries on every enable, replacing the starting values.
            for (var i = 0; i < 3; i++)
            {
                playerQueue[i] = PlayerSavedDatas.GetPlaneSlot(i);
            }

            // A trial plane replaces only the first slot.
            if (GP_Manager.tryModePlayer)
            {
                playerQueue[0] = GP_Manager.tryId;
            }

            OnPressButtonChangeTypePlayer(0);
        }

        public void OnPressButtonChangeTypePlayer(int index)
        {
            // Repeating the current index does nothing and posts no event.
            if (index != indexPlayer)
            {
                indexPlayer = index;
                this.PostEvent(EventID.GPChangePlanes, index);
                // An index outside the children leaves every child as it was, though indexPlayer
                // and the event have already changed.
                for (var i = parentPlayers.childCount - 1; i >= 0; i--)
                {
                    if (indexPlayer >= 0 && indexPlayer < parentPlayers.childCount)
                    {
                        parentPlayers.GetChild(i).gameObject.SetActive(i == indexPlayer);
                    }
                }
            }
        }

        public void OnPressButtonUseItem(int index)
        {
            // Only posts the event; spending the item is left to listeners.
            this.PostEvent(EventID.UseItems, index);
        }

        private void SetDroneStart()
        {
            // Only lists of one or two drones are handled, started in slot order.
            if (listDrones.Count == 2)
            {
                listDrones[0].GetComponent<IDrone>().ActionStart();
                listDrones[1].GetComponent<IDrone>().ActionStart();
            }

            if (listDrones.Count == 1)
            {
                listDrones[0].GetComponent<IDrone>().ActionStart();
            }
        }

        private void OnChangePlayer()
        {
            if (listDrones.Count == 2)
            {
                listDrones[0].GetComponent<IDrone>().OnChangePlayer();
                listDrones[1].GetComponent<IDrone>().OnChangePlayer();
            }

            if (listDrones.Count == 1)
            {
                listDrones[0].GetComponent<IDrone>().OnChangePlayer();
            }
        }

        private void DroneVictoryActions()
        {
            if (listDrones == null || listDrones.Count == 0)
            {
                return;
            }

            // These walk the whole list, whatever its length.
            for (var i = 0; i < listDrones.Count; i++)
            {
                listDrones[i].GetComponent<IDrone>().ActionVictory();
            }
        }

        private void DroneDefeatActions()
        {
            if (listDrones == null || listDrones.Count == 0)
            {
                return;
            }

            for (var i = 0; i < listDrones.Count; i++)
            {
                listDrones[i].GetComponent<IDrone>().ActionDefeat();
            }
        }

        private void CreateDrones(Transform player)
        {
            // Only an empty list is filled, so a second call adds no drones; a slot value of 0 or
            // less means the slot is empty.
            if (listDrones.Count == 0)
            {
                var droneInSlot = PlayerSavedDatas.GetDroneSlot(0);
                if (droneInSlot > 0)
                {
                    // Slot 0 goes left and slot 1 right, at x -3 and 3 and y -1 in the plane's
                    // local space.
                    DeployDrone(new Vector3(-3, -1, 0), droneInSlot, player);
                }
                droneInSlot = PlayerSavedDatas.GetDroneSlot(1);
                if (droneInSlot > 0)
                {
                    DeployDrone(new Vector3(3, -1, 0), droneInSlot, player);
                }
            }
        }

        private void DeployDrone(
            Vector3 offset,
            int droneId,
            Transform player)
        {
            var drone = PoolingManager.GetObject(droneId);
            // Parented to the plane with scale reset to 1, so the offset is in the plane's local
            // units and the drone follows it.
            drone.transform.SetParent(player);
            drone.transform.localScale = Vector3.one;
            drone.transform.localPosition = offset;
            listDrones.Add(drone);
        }
    }
}
