/*
 * Adds nothing to Enemy_AirOutlook; it gives this enemy its own component type.
 */
using UnityEngine;

namespace SkyWar.Enemy
{
	public class Enemy_3108_Outlook : Enemy_AirOutlook
	{
	}
}
