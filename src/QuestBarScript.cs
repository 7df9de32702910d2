using UnityEngine;
using TMPro;
using SkyWar;
using language;

/// <summary>
/// Quest bar script.
/// </summary>
public class QuestBarScript : MonoBehaviour
{
    #region === Private serializeFields ===

    [SerializeField] private SpriteRenderer questBarRenderer = null;
    [SerializeField] private SpriteRenderer iconQuestRenderer = null;
    [SerializeField] private SpriteRenderer questSliderRenderer = null;
    [SerializeField] private float sliderLength = 0f;
    [SerializeField] private TextMeshPro textQuestName = null;
    [SerializeField] private TextMeshPro textQuestDesc = null;
    [SerializeField] private TextMeshPro textQuestProc = null;
    [SerializeField] private TextMeshPro textQuestRewa = null;
    [SerializeField] private GameObject btnGo = null;
    [SerializeField] private GameObject btnCollect = null;
    [SerializeField] private GameObject btnWatch = null;

    #endregion

    #region === Private fields ===

    private System.Action<int> actionGo = null;
    private System.Action<int, Transform> actionCollect = null;
    /// <summary>
    /// The identifier quest.
    /// </summary>
    private int idQuest = 0;

    #endregion

    #region === Public methods ===

    /// <summary>
    /// Sets the quest bar.
    /// </summary>
    /// <param name="sprBar">Spr bar.</param>
    /// <param name="sprIcon">Spr icon.</param>
    /// <param name="data">Data.</param>
    /// <param name="isCollect">Is collect.</param>
    /// <param name="actionGo">Action go.</param>
    /// <param name="actionCollect">Action collect.</param>
    public void SetQuestBar(Sprite sprBar, Sprite sprIcon, Quest data, bool isCollect, System.Action<int> actionGo, System.Action<int, Transform> actionCollect)
    {
        questBarRenderer.sprite = sprBar;
        iconQuestRenderer.sprite = sprIcon;

        // Integer counts are cast to float so the ratio is fractional; with valueMax 0 this yields
        // NaN or infinity, so rows need a positive maximum.
        float proc = (float)data.valueCrt / (float)data.valueMax;

        // Fill width scales linearly with progress: 3 of 4 with sliderLength 2 gives a bar 1.5
        // units wide, keeping the current height.
        questSliderRenderer.size = new Vector2(proc * sliderLength, questSliderRenderer.size.y);

        // Name text is white when the reward is ready to collect and yellow while the quest is
        // still in progress.
        textQuestName.text = string.Format("<color={0}>{1}</color>", (isCollect) ? "white" : "#F9D921FF", LanguageManager.GetText(data.questName));
        textQuestDesc.text = LanguageManager.GetText(data.questDesc);
        textQuestProc.text = string.Format("{0}/{1}", data.valueCrt, data.valueMax);
        textQuestRewa.text = string.Format("{0}", data.valueRew);

        // Id 0 marks the watch quest, so exactly one of go, watch or collect is shown for each
        // state.
        btnGo.SetActive((!isCollect && data.idQuest != 0));
        btnWatch.SetActive((!isCollect && data.idQuest == 0));
        btnCollect.SetActive(isCollect);

        // Id and callbacks are stored last, so the button handlers report the quest most recently
        // set on this row.
        this.idQuest = data.idQuest;
        this.actionGo = actionGo;
        this.actionCollect = actionCollect;
    }

    /// <summary>
    /// Raises the pressed button quest go event.
    /// </summary>
    public void OnPressedButtonQuestGo()
    {
        if (actionGo != null)
            actionGo(idQuest);
    }

    /// <summary>
    /// Raises the pressed button quest collect event.
    /// </summary>
    public void OnPressedButtonQuestCollect()
    {
        // Collect also passes the icon transform, giving the caller a position for any reward
        // effect.
        if (actionCollect != null)
            actionCollect(idQuest, iconQuestRenderer.transform);
    }

    #endregion
}

/// <summary>
/// Quest data class.
/// </summary>
[System.Serializable]
public class Quest
{
    public int idQuest = 0;
    public string questName = null;
    public string questDesc = null;
    public int valueCrt = 0;
    public int valueMax = 0;
    public int valueRew = 0;
    public TypeQuest typeQuest;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="_id">Id.</param>
    /// <param name="_name">Name.</param>
    /// <param name="_desc">Desc.</param>
    /// <param name="_valCrt">Value crt.</param>
    /// <param name="_valMax">Value max.</param>
    /// <param name="_type">Type.</param>
    /// <param name="_valRew">Value rew.</param>
    public Quest(int _id, string _name, string _desc, int _valCrt, int _valMax, TypeQuest _type, int _valRew)
    {
        this.idQuest = _id;
        this.questName = _name;
        this.questDesc = _desc;
        this.valueCrt = _valCrt;
        this.valueMax = _valMax;
        this.typeQuest = _type;
        this.valueRew = _valRew;
    }
}
