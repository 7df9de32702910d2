/*
 * Shows a stage's reward boxes and grants their contents. SetMission makes one box for each
 * positive coin, gem, energy, shield or power bonus, plus one for each bonus device box. It clones
 * the first child of parentBonus until there are enough boxes, centers them in a row and fills
 * them through SetBox. SetMissionVictory runs a coroutine that adds each reward to GameDatas and
 * opens the boxes one at a time with short pauses, then invokes the callback. Both walk the
 * children by boxCount in the same fixed reward order, so that order must match in both methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Observer;
using UnityEngine;
using UnityEngine.UI;

public class Stage_Rewards : MonoBehaviour
{
    [SerializeField] Transform parentBonus;
    /// <summary>
    /// Index of the next child box to fill or open; each pass resets it to 0.
    /// </summary>
    int boxCount;

    /// <summary>
    /// The values index listSprites, and a device box adds its rank to Device, so listSprites needs
    /// entries from index 5 upward for every device rank.
    /// </summary>
    enum BoxType { Coin = 0, Gem, Energy, Shield, Power, Device }
    [SerializeField] Sprite[] listSprites;
    public void SetMission(bool completed, Bonus bonus)
    {
        boxCount = 0;
        int totalBox = 0;
        float offsetX = 2.2f;
        totalBox += bonus.bonusCoins > 0 ? 1 : 0;
        totalBox += bonus.bonusGems > 0 ? 1 : 0;
        totalBox += bonus.bonusEnergy > 0 ? 1 : 0;
        totalBox += bonus.bonusShield > 0 ? 1 : 0;
        totalBox += bonus.bonusPower > 0 ? 1 : 0;
        totalBox += bonus.bonusBoxNumber;
        // Example: for 3 boxes with offsetX 2.2, start is -2.2, which places the boxes at -2.2, 0
        // and 2.2 around the parent.
        float start = totalBox > 1 ? -((totalBox - 1) * offsetX / 2f) : 0;
        for (int i = 0; i < totalBox; i++)
        {
            // This clones child 0, so parentBonus needs at least one child. Starting from 1 child
            // with 3 boxes, the loop clones on i=0 and i=1 and ends with exactly 3 children.
            if (totalBox > parentBonus.childCount)
            {
                GameObject g = Instantiate(parentBonus.GetChild(0).gameObject);
                g.transform.SetParent(parentBonus);
            }
            parentBonus.GetChild(i).localPosition = new Vector3(start + offsetX * i, 0, 0);
            // Each box is hidden here, and SetBox shows it again once it is filled.
            parentBonus.GetChild(i).gameObject.SetActive(false);
        }
        // Leftover boxes from an earlier, larger reward set stay hidden.
        if (parentBonus.childCount > totalBox)
        {
            for (int i = totalBox; i < parentBonus.childCount; i++)
            {
                parentBonus.GetChild(i).gameObject.SetActive(false);
            }
        }
        SetBox(BoxType.Coin, bonus.bonusCoins,0,  completed, DeviceDatas.rankColors[1]);
        SetBox(BoxType.Gem, bonus.bonusGems, 0, completed, DeviceDatas.rankColors[2]);
        SetBox(BoxType.Energy, bonus.bonusEnergy, 0, completed, DeviceDatas.rankColors[1]);
        SetBox(BoxType.Shield, bonus.bonusShield, 0, completed, DeviceDatas.rankColors[2]);
        SetBox(BoxType.Power, bonus.bonusPower, 0, completed, DeviceDatas.rankColors[2]);
        for(int i = 0; i < bonus.bonusBoxNumber; i++)
        {
            // A device box always passes value 1, so it gets through SetBox's positive check.
            SetBox(BoxType.Device, 1, bonus.bonusBoxRank, completed, DeviceDatas.rankColors[2]);
        }
    }
    public void SetMissionVictory(bool rewarded, Bonus bonus, System.Action callback)
    {
        // Stopping first keeps a repeated call from running two grant sequences over the same
        // boxes.
        StopAllCoroutines();
        StartCoroutine(SetStageRewarded(rewarded, bonus, callback));
    }
    void SetBox(BoxType type,int value, int boxLv, bool completed, Color boxColor)
    {
        // A zero or negative value adds no box and leaves boxCount unchanged, which matches how
        // SetMission counts boxes.
        if(value > 0)
        {
            BonusBox box = parentBonus.GetChild(boxCount).GetComponent<BonusBox>();
            Sprite sprite = listSprites[(int)type + boxLv];
            box.SetBoxBonus(completed, boxColor, sprite, value);
            box.gameObject.SetActive(true);
            boxCount++;
        }
    }
    IEnumerator SetStageRewarded(bool rewarded, Bonus bonus, System.Action callback)
    {
        // If the reward was already given or the bonus is null, nothing is granted and only the
        // callback runs.
        if (!rewarded && bonus != null)
        {
            boxCount = 0;
            if (bonus.bonusCoins > 0)
            {
                GameDatas.Coins += bonus.bonusCoins;
                Sub_EfxGcoinExp.CallEffectStatic(TypeEfxGcoinExp.Gcoin, parentBonus.GetChild(boxCount), null, -1, -1);
                this.PostEvent(EventID.GRUpdate);
                parentBonus.GetChild(boxCount).GetComponent<BonusBox>().UnBoxBonus();
                boxCount++;
                // Realtime waits still pass when Time.timeScale is 0.
                yield return new WaitForSecondsRealtime(0.2f);
            }
            if (bonus.bonusGems > 0)
            {
                GameDatas.Gems += bonus.bonusGems;
                Sub_EfxGcoinExp.CallEffectStatic(TypeEfxGcoinExp.Gem, parentBonus.GetChild(boxCount), null, -1, -1);
                this.PostEvent(EventID.GRUpdate);
                parentBonus.GetChild(boxCount).GetComponent<BonusBox>().UnBoxBonus();
                boxCount++;
                yield return new WaitForSecondsRealtime(0.2f);
            }
            if (bonus.bonusEnergy > 0)
            {
                GameDatas.Energy += bonus.bonusEnergy;
                Sub_EfxGcoinExp.CallEffectStatic(TypeEfxGcoinExp.Gem, parentBonus.GetChild(boxCount), null, -1, -1);
                this.PostEvent(EventID.GRUpdate);
                parentBonus.GetChild(boxCount).GetComponent<BonusBox>().UnBoxBonus();
                boxCount++;
                yield return new WaitForSecondsRealtime(0.2f);
            }
            if (bonus.bonusShield > 0)
            {
                GameDatas.ItemShield += bonus.bonusShield;
                parentBonus.GetChild(boxCount).GetComponent<BonusBox>().UnBoxBonus();
                boxCount++;
                yield return new WaitForSecondsRealtime(0.2f);
            }
            if (bonus.bonusPower > 0)
            {
                GameDatas.ItemPowerup += bonus.bonusPower;
                parentBonus.GetChild(boxCount).GetComponent<BonusBox>().UnBoxBonus();
                boxCount++;
                yield return new WaitForSecondsRealtime(0.1f);
            }

            // Device boxes are only opened here, and no GameDatas value changes for them.
            for (int i = 0; i < bonus.bonusBoxNumber; i++)
            {
                parentBonus.GetChild(boxCount).GetComponent<BonusBox>().UnBoxBonus();
                boxCount++;
                yield return new WaitForSecondsRealtime(0.2f);
            }
        }
        // The callback runs on both paths, after every box has been opened.
        callback?.Invoke();
    }
}
