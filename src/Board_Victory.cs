using Observer;
using SkyWar;
using UnityEngine;

/// <summary>
/// The end of a won stage: the level is marked completed and the stage's coins and the level's
/// bonus (only the first time) are credited.
/// </summary>
public class Board_Victory : Board_StageEnd
{
    [SerializeField] private Stage_Rewards stageRewards;
    [SerializeField] private GameObject btnHome;

    public override void OpenBoard()
    {
        gameObject.SetActive(true);
        btnHome.SetActive(false);
        bool completed = StateDatas.GetStageLevelCompleted(GP_Manager.stageIndex, GP_Manager.stageLevel);
        StateDatas.SetStageLevelCompleted(GP_Manager.stageIndex, GP_Manager.stageLevel);
        GameDatas.Coins += GP_Manager.coins;
        this.PostEvent(EventID.GRUpdate);
        Bonus bonus = Resources.Load<DataBonus>("Datas/Bonus/DataBonus").StateBonusDatas[GP_Manager.stageIndex].listBonus[GP_Manager.stageLevel];
        stageRewards.SetMission(completed, bonus);
        stageRewards.SetMissionVictory(completed, bonus, () => btnHome.SetActive(true));
    }
}
