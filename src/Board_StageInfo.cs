/*
 * Shows one stage before play. It marks which of the stage's three levels are completed and picks
 * the first uncompleted one as current. From there the player can switch level, buy power-up and
 * shield items with coins, or start the game by spending energy. OnEnable rebuilds the level
 * icons, rewards, item counts and texts each time the board is shown, and starts a once-per-second
 * loop that greys the play button while energy is short. The shared crtLevel field drives the
 * highlight, the reward panel and GP_Manager.stageLevel. isOnQue records an open attention popup,
 * and isLoading stops a second play press from spending energy again.
 */
using Observer;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using language;
using SkyWar;

public class Board_StageInfo : Board
{
    [SerializeField]
    private TextMesh[] textCountItems;
    [SerializeField]
    private TextMeshPro[] textNameItems;
    [SerializeField]
    private SpriteRenderer[] btnBuyItemRenderers;
    [SerializeField]
    private TextMesh textCostPower;
    [SerializeField]
    private TextMesh textCostShield;
    [SerializeField]
    private GameObject textTip;

    [SerializeField, Header("Button Play")]
    private SpriteRenderer btnPlayRenderer;
    [SerializeField]
    private TextMeshPro textStage;
    [SerializeField]
    private TextMesh textEnergy;

    private bool isLoading = false;
    private DataBonus dataBonus;
    [SerializeField]
    private Stage_Rewards stageRewardScript;
    [SerializeField]
    private GameObject btnPlay;
    [SerializeField]
    private GameObject btnBack;

    [SerializeField]
    private Transform parentStageLevels;
    private int crtLevel = 0;
    [SerializeField]
    private GameObject[] starsStage;
    [SerializeField]
    private GameObject[] starsLevel;
    [SerializeField]
    private SpriteRenderer[] listLevelRenderers;
    [SerializeField]
    private Sprite[] listLevelSprites;
    [SerializeField]
    private Sprite lockLevelSprites;

    private bool isOnQue = false;

    [SerializeField]
    private Transform lightObject;

    private void Awake()
    {
        // Each renderer gets its own material copy, so the _EffectAmount values set later change
        // only that button.
        for (int i = 0; i < btnBuyItemRenderers.Length; i++)
        {
            btnBuyItemRenderers[i].material = Instantiate(btnBuyItemRenderers[i].material);
        }
        btnPlayRenderer.material = Instantiate(btnPlayRenderer.material);

        dataBonus = Resources.Load<DataBonus>("Datas/Bonus/DataBonus");
        // Cost index 0 is the power-up and index 1 the shield, the same slot indices that BuyItem
        // and UpdateItemNumber use.
        textCostPower.text = GameBalance.CostItems[0].ToString();
        textCostShield.text = GameBalance.CostItems[1].ToString();
    }

    private void OnEnable()
    {
        // -1 means no uncompleted level has been found yet. The loop takes the first uncompleted
        // level as current and shows the lock sprite on any later uncompleted ones. For example,
        // if levels 0 and 2 are done and level 1 is not, crtLevel becomes 1 and level 2 keeps its
        // own sprite and stars.
        crtLevel = -1;
        for (int i = 0; i < 3; i++)
        {
            if (StateDatas.GetStageLevelCompleted(GP_Manager.stageIndex, i))
            {
                starsStage[i].SetActive(true);
                starsLevel[i].SetActive(true);
                listLevelRenderers[i].sprite = listLevelSprites[i];
            }
            else
            {
                starsStage[i].SetActive(false);
                starsLevel[i].SetActive(false);
                if (crtLevel == -1)
                {
                    crtLevel = i;
                    listLevelRenderers[i].sprite = listLevelSprites[i];
                }
                else
                    listLevelRenderers[i].sprite = lockLevelSprites;
            }
        }

        // If all three levels are completed, crtLevel is still -1, so the last level (2) is
        // selected.
        crtLevel = crtLevel < 0 ? 2 : crtLevel;
        GP_Manager.stageLevel = crtLevel;
        // The highlight is moved to the child at the level index, so the children of
        // parentStageLevels must be in level order.
        lightObject.position = parentStageLevels.GetChild(crtLevel).position;

        SetStageRewards();

        UpdateItemNumber(0);
        UpdateItemNumber(1);
        // Clearing old coroutines before StartCoroutine below keeps a single MyUpdate loop
        // running, and resetting isLoading re-allows a play press.
        StopAllCoroutines();
        isLoading = false;

        textEnergy.text = GetEnergyCost().ToString();
        textStage.text = string.Format("{0} {1}", LanguageManager.GetText("text_stage_name"), GP_Manager.stageIndex + 1);
        StartCoroutine(MyUpdate());
        // Until the change-level tutorial step is done, play is hidden and the pointer points at
        // Back, which completes that step. After that, the pointer moves to play until the play
        // step is done.
        if (!GameStates.IsTutorialCompleted((int)TutorialGuide.TutorialStep.TutStage1_ChangeStageLevel))
        {
            btnPlay.SetActive(false);
            PointerManager.instance.SetPointer(btnBack.transform);
        }
        else if (!GameStates.IsTutorialCompleted((int)TutorialGuide.TutorialStep.TutStage1_Play))
        {
            btnPlay.SetActive(true);
            PointerManager.instance.SetPointer(btnPlay.transform);
        }
    }

    public override void OpenBoard()
    {
        gameObject.SetActive(true);
    }
    public override void CloseBoard()
    {
        gameObject.SetActive(false);
    }

    public override void Escape()
    {
        OnPressedButtonBack();
    }

    #region On Pressed Button
    public void OnPressedButtonPlay()
    {
        // Example: on stage index 3 the cost is 5. With energy 4 this branch is skipped and the
        // popup opens. With energy 9, energy drops to 4 and the game scene loads. A press while
        // already loading with enough energy does nothing.
        if (GameDatas.Energy >= GetEnergyCost() && !isLoading)
        {
            isLoading = true;
            GameStates.SetTutorialCompleted((int)TutorialGuide.TutorialStep.TutStage1_Play);
            GameDatas.Energy = Mathf.Max(0, GameDatas.Energy - GetEnergyCost());

            LoadingManager.Instance.CloseScene(() => { ScenesManager.LoadScene(ScenesManager.Scene.Game); });
        }
        else if (GameDatas.Energy < GetEnergyCost())
        {
            // The popup's callback with true clears the queue flag, hides this board and opens the
            // shop additively with its bar flag set.
            isOnQue = true;
            Board_Attention.SetBoardStatic(Attention.Energy, (obj) =>
            {
                if (obj)
                {
                    isOnQue = false;
                    gameObject.SetActive(false);
                    Board_Shop.openBar = true;
                    this.PostEvent(EventID.OpenBoard, new BoardEvent(BoardID.BoardShop, LoadBoardMode.Additive));
                }
            });
        }
    }

    /// <summary>
    /// Switching does not check completion here; SetStageRewards decides whether play is offered
    /// for the chosen level.
    /// </summary>
    public void OnPressedButtonChangeStageLevel(int lv)
    {
        if (crtLevel != lv)
        {
            crtLevel = lv;
            lightObject.position = parentStageLevels.GetChild(lv).position;
            SetStageRewards();
        }
    }

    public void OnPressedButtonBack()
    {
        // Back while a popup is open only closes the popup and keeps this board.
        if (isOnQue)
        {
            Board_Attention.CloseBoardStatic();
            isOnQue = false;
        }
        else
        {
            if (!GameStates.IsTutorialCompleted((int)TutorialGuide.TutorialStep.TutStage1_ChangeStageLevel))
            {
                PointerManager.instance.HidePointer();
                GameStates.SetTutorialCompleted((int)TutorialGuide.TutorialStep.TutStage1_ChangeStageLevel);
            }

            this.PostEvent(EventID.OpenBoard, new BoardEvent(BoardID.BoardMaps, LoadBoardMode.Single));
        }
    }
    #endregion

    public void OnPressedButtonBuyItem(int slotIndex)
    {
        BuyItem(slotIndex);
    }

    #region Stage Rewards
    private void SetStageRewards()
    {
        // A level above 0 is playable only if the previous level is completed. For example,
        // choosing level 2 while level 1 is not done hides play, shows the tip, and leaves
        // GP_Manager.stageLevel at the last playable choice.
        if (crtLevel > 0 && !StateDatas.GetStageLevelCompleted(GP_Manager.stageIndex, crtLevel - 1))
        {
            btnPlay.SetActive(false);
            textTip.SetActive(true);
        }
        else
        {
            btnPlay.SetActive(true);
            textTip.SetActive(false);
            GP_Manager.stageLevel = crtLevel;
        }

        if (dataBonus != null)
        {
            // Rewards are indexed first by stage, then by level, and the panel is told whether
            // this level is already completed.
            StageBonus templates = dataBonus.StateBonusDatas[GP_Manager.stageIndex];
            stageRewardScript.SetMission(StateDatas.GetStageLevelCompleted(GP_Manager.stageIndex, crtLevel), templates.listBonus[crtLevel]);
        }
    }
    #endregion

    private IEnumerator MyUpdate()
    {
        // The loop ends once the object is inactive, and an energy change shows on the play button
        // within about one second.
        while (gameObject.activeSelf)
        {
            UpdateButtonPlay();
            yield return new WaitForSeconds(1);
        }
    }

    private void UpdateButtonPlay()
    {
        // 0 leaves the button normal and 1 greys it when energy is below the cost.
        btnPlayRenderer.material.SetFloat("_EffectAmount", (GameDatas.Energy >= GetEnergyCost()) ? 0 : 1);
    }

    private int GetEnergyCost()
    {
        // Stages 0–7 cost 5 energy, 8–14 cost 7, and 15 and above cost 8.
        if (GP_Manager.stageIndex < 8)
            return 5;
        else if (GP_Manager.stageIndex < 15)
            return 7;
        else
            return 8;
    }

    #region Buy Item
    void BuyItem(int slotIndex)
    {
        int cost = 0;
        if (slotIndex == 0)
        {
            // At MaxItems the purchase is silently skipped, with no popup and no coins spent.
            if (GameDatas.ItemPowerup < GameBalance.MaxItems)
            {
                cost = GameBalance.CostItems[slotIndex];
                if (GameDatas.Coins >= cost)
                {
                    GameDatas.ItemPowerup++;
                    GameDatas.Coins -= cost;
                    this.PostEvent(EventID.GRUpdate);
                }
                else
                {
                    NotEnoughGCoins();
                }
            }
        }
        else if (slotIndex == 1)
        {
            if (GameDatas.ItemShield < GameBalance.MaxItems)
            {
                cost = GameBalance.CostItems[slotIndex];
                if (GameDatas.Coins >= cost)
                {
                    GameDatas.ItemShield++;
                    GameDatas.Coins -= cost;
                    this.PostEvent(EventID.GRUpdate);
                }
                else
                {
                    NotEnoughGCoins();
                }
            }
        }
        // Both slots are refreshed after every attempt, so their greyed states follow the new coin
        // and item counts.
        UpdateItemNumber(0);
        UpdateItemNumber(1);
    }

    /// <summary>
    /// isOnQue stays set until the popup reports true or Back closes it.
    /// </summary>
    void NotEnoughGCoins()
    {
        isOnQue = true;
        Board_Attention.SetBoardStatic(Attention.GCoins, (obj) =>
        {
            if (obj)
                isOnQue = false;
        });
    }

    void UpdateItemNumber(int slotIndex)
    {
        string count = null, name = null;
        if (slotIndex == 0)
        {
            count = GameDatas.ItemPowerup.ToString();
            // The label caps the shown count at PlayerMaxItems while the count text shows the raw
            // value. For example, 7 power-ups with a maximum of 5 show "5/5" and "7". Buying is
            // capped by MaxItems instead.
            name = string.Format("{0}\n{1}/{2}", LanguageManager.GetText("text_item_powerup"), Mathf.Min(GameDatas.ItemPowerup, GameBalance.PlayerMaxItems[0]), GameBalance.PlayerMaxItems[0]);

            // The buy button is greyed when coins are short or the item is at MaxItems.
            int colorValue = (GameDatas.Coins >= GameBalance.CostItems[slotIndex] && GameDatas.ItemPowerup < GameBalance.MaxItems) ? 0 : 1;
            btnBuyItemRenderers[slotIndex].material.SetFloat("_EffectAmount", colorValue);
        }
        else if (slotIndex == 1)
        {
            count = GameDatas.ItemShield.ToString();
            name = string.Format("{0}\n{1}/{2}", LanguageManager.GetText("text_item_shield"), Mathf.Min(GameDatas.ItemShield, GameBalance.PlayerMaxItems[1]), GameBalance.PlayerMaxItems[1]);
            int colorValue = (GameDatas.Coins >= GameBalance.CostItems[slotIndex] && GameDatas.ItemShield < GameBalance.MaxItems) ? 0 : 1;
            btnBuyItemRenderers[slotIndex].material.SetFloat("_EffectAmount", colorValue);
        }

        textCountItems[slotIndex].text = count;
        textNameItems[slotIndex].text = name;
    }
    #endregion
}

/// <summary>
/// One entry per stage in DataBonus.StateBonusDatas, with listBonus indexed by level 0–2.
/// </summary>
[Serializable]
public class StageBonus
{
    public Bonus[] listBonus;
}
