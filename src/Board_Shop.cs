/*
 * Refills energy to GameDatas.MaxEnergy for GameBalance.CostEnergyFull gems, or shows the gems
 * attention when the player has fewer.
 */
using Observer;
using TMPro;
using UnityEngine;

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
        // openBar is one-shot: a caller sets it before opening, and resetting it here hides the
        // bar on the next open unless it is set again.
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
        // Posted after the wallet changes, as Board_Quest and Board_Victory also do.
        this.PostEvent(EventID.GRUpdate);
    }
}
