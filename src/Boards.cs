using Observer;
using SkyWar;
using TMPro;
using UnityEngine;

/// <summary>
/// The root board of the Menu scene: the stages, each opening its stage info, and the buttons of
/// the daily quests and the energy.
/// </summary>
public class Board_Maps : Board
{
    public override void OpenBoard()
    {
        gameObject.SetActive(true);
    }

    public override void CloseBoard()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The root board has nowhere to go back to.
    /// </summary>
    public override void Escape()
    {
    }

    public void OnPressedButtonStage(int stageIndex)
    {
        GP_Manager.stageIndex = stageIndex;
        this.PostEvent(EventID.OpenBoard, new BoardEvent(BoardID.BoardStageInfo, LoadBoardMode.Single));
    }

    public void OnPressedButtonQuest()
    {
        this.PostEvent(EventID.OpenBoard, new BoardEvent(BoardID.BoardQuest, LoadBoardMode.Single));
    }

    /// <summary>
    /// The energy board is a popup over the map.
    /// </summary>
    public void OnPressedButtonEnergy()
    {
        this.PostEvent(EventID.OpenBoard, new BoardEvent(BoardID.BoardEnergy, LoadBoardMode.Additive));
    }
}

/// <summary>
/// Sells energy back to full for gems. openBar shows the energy bar first.
/// </summary>
public class Board_Shop : Board
{
    public static bool openBar;

    [SerializeField] private GameObject energyBar;
    [SerializeField] private TextMeshPro textEnergyCost;

    public override void OpenBoard()
    {
        gameObject.SetActive(true);
        energyBar.SetActive(openBar);
        openBar = false;
        textEnergyCost.text = GameBalance.CostEnergyFull.ToString();
    }

    public override void CloseBoard()
    {
        gameObject.SetActive(false);
    }

    public override void Escape()
    {
        OnPressedButtonBack();
    }

    public void OnPressedButtonBack()
    {
        this.PostEvent(EventID.CloseBoard, BoardID.BoardShop);
    }

    public void OnPressedButtonBuyEnergy()
    {
        if (GameDatas.Gems < GameBalance.CostEnergyFull)
        {
            Board_Attention.SetBoardStatic(Attention.Gems, null);
            return;
        }
        GameDatas.Gems -= GameBalance.CostEnergyFull;
        GameDatas.Energy = GameDatas.MaxEnergy;
        this.PostEvent(EventID.GRUpdate);
    }
}

/// <summary>
/// A board that ends a stage; its button goes back to the Menu scene.
/// </summary>
public abstract class Board_StageEnd : Board
{
    public override void CloseBoard()
    {
        gameObject.SetActive(false);
    }

    public override void Escape()
    {
        OnPressedButtonHome();
    }

    /// <summary>
    /// Time resumes only once the curtain has closed, so the ended stage does not run again.
    /// </summary>
    public void OnPressedButtonHome()
    {
        LoadingManager.Instance.CloseScene(() =>
        {
            Time.timeScale = 1;
            ScenesManager.LoadScene(ScenesManager.Scene.Menu);
        });
    }
}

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

/// <summary>
/// The end of a lost stage.
/// </summary>
public class Board_Failed : Board_StageEnd
{
    public override void OpenBoard()
    {
        gameObject.SetActive(true);
    }
}

/// <summary>
/// Pauses the stage while open.
/// </summary>
public class Board_Pause : Board
{
    public override void OpenBoard()
    {
        gameObject.SetActive(true);
        this.PostEvent(EventID.GamePausedEvent);
        Time.timeScale = 0;
    }

    public override void CloseBoard()
    {
        gameObject.SetActive(false);
        this.PostEvent(EventID.GameResumedEvent);
        Time.timeScale = 1;
    }

    public override void Escape()
    {
        OnPressedButtonResume();
    }

    /// <summary>
    /// GP_Manager's pause button.
    /// </summary>
    public void OnPressedButtonPause()
    {
        this.PostEvent(EventID.OpenBoard, new BoardEvent(BoardID.BoardPause, LoadBoardMode.Additive));
    }

    public void OnPressedButtonResume()
    {
        this.PostEvent(EventID.CloseBoard, BoardID.BoardPause);
    }
}

/// <summary>
/// A box of the stage rewards: its icon, colour and amount, marked once claimed.
/// </summary>
public class BonusBox : MonoBehaviour
{
    [SerializeField] private SpriteRenderer iconRenderer;
    [SerializeField] private SpriteRenderer boxRenderer;
    [SerializeField] private TextMeshPro textValue;
    [SerializeField] private GameObject claimed;

    public void SetBoxBonus(bool completed, Color color, Sprite sprite, int value)
    {
        iconRenderer.sprite = sprite;
        boxRenderer.color = color;
        textValue.text = value.ToString();
        claimed.SetActive(completed);
    }

    public void UnBoxBonus()
    {
        claimed.SetActive(true);
    }
}

public enum TypeEfxGcoinExp
{
    Gcoin,
    Gem,
}

/// <summary>
/// The coin and gem bursts shown where a reward is credited.
/// </summary>
public class Sub_EfxGcoinExp : MonoBehaviour
{
    private static Sub_EfxGcoinExp instance;

    [SerializeField] private GameObject efxGcoin;
    [SerializeField] private GameObject efxGem;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Shows the effect at from. target, value and count are kept for the callers that pass
    /// them as null and -1: the effect's own defaults.
    /// </summary>
    public static void CallEffectStatic(TypeEfxGcoinExp type, Transform from, Transform target, int value, int count)
    {
        if (instance == null) return;
        var efx = type == TypeEfxGcoinExp.Gcoin ? instance.efxGcoin : instance.efxGem;
        efx.transform.position = from.position;
        efx.SetActive(false);
        efx.SetActive(true);
    }
}
