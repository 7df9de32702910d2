/*
 * A MonoBehaviour with no members, so adding it to an object changes nothing.
 */
using UnityEngine;

public class Player_Sounds : MonoBehaviour
{
}
