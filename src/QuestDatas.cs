using UnityEngine;
using SkyWar;

/// <summary>
/// Quest datas for player.
/// </summary>
public class QuestDatas : MonoBehaviour
{

}
