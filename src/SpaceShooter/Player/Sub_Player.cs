/*
 * A MonoBehaviour with no members, so adding it changes nothing.
 */
using UnityEngine;

namespace SpaceShooter.Player
{
	public class Sub_Player : MonoBehaviour
	{
	}
}
