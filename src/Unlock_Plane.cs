/*
 * Shows a popup for a newly unlocked plane or drone, with its avatar, localized name and four stat
 * rows. SetPlaneInfo or SetDroneInfo fills the rows from the saved level and balance data, stores
 * a callback, activates the object and plays the "active" animation. Opened must run before
 * OnPressedButtonClose can start the "close" animation, and isQuiting makes repeated presses do
 * nothing. Quit runs the stored callback once and then hides the popup.
 */
using System;
using SkyWar;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Unlock_Plane : MonoBehaviour {

    /// <summary>
    /// Plays the "active" and "close" states by name, so those state names must exist in its
    /// controller.
    /// </summary>
    [SerializeField] Animator animator;

    [SerializeField] SpriteRenderer avatar;
    [SerializeField, Header("Plane Informations")] TMPro.TextMeshPro textPlaneName;

    [Header("Plane Stats")]
    [SerializeField] TextMesh[] listTextStats;
    /// <summary>
    /// Both arrays are indexed by StatsInfo values, and SetPlaneInfo writes indices 0 to 3, so each
    /// needs at least four entries.
    /// </summary>
    [SerializeField] SpriteRenderer[] listRendererStats;

    /// <summary>
    /// Stored on each show and cleared after Quit invokes it, so one show runs it at most once.
    /// </summary>
    Action callback;
    bool isQuiting;
    bool isOpened;

    /// <summary>
    /// The first four entries follow StatsInfo order for planes, and drone mode also reads indices
    /// 4, 5 and 6, so at least seven are needed.
    /// </summary>
    [SerializeField] Sprite[] statSprites;

    /// <summary>
    /// Runs on every activation, so a reused popup starts with the close button disabled until
    /// Opened sets isOpened again.
    /// </summary>
    private void OnEnable()
    {
        this.isQuiting = false;
        this.isOpened = false;
    }

    public void SetPlaneInfo(int id, Sprite spr, Action callback)
    {
        int level = PlayerSavedDatas.GetPlaneLevel(id);
            
        avatar.sprite = spr;
        this.callback = callback;

        // Activating before Play lets OnEnable reset the flags and puts the Animator on an active
        // object when the state starts.
        this.gameObject.SetActive(true);
        animator.Play("active");

        // The localization key is built from the id; for example, id 12 gives
        // "text_plane_name_12".
        textPlaneName.GetComponent<LanguageTextMeshPro>().SetKey($"text_plane_name_{id}");

        // Restores the default icons, because SetDroneInfo may have swapped or cleared them on
        // this reused popup.
        for (int i = 0;i < 4; i++)
        {
            listRendererStats[i].sprite = statSprites[i];
        }

        // Shows the total at the current level followed by the per-level increase in green.
        listTextStats[(int)StatsInfo.Armor].text = $"{PlayerGetDatas.GetTotalArmor(id, level)}<color=#2DCC91FF> + {PlayerGetDatas.GetStepArmor(id)}</color>";
        listTextStats[(int)StatsInfo.Power].text = $"{PlayerGetDatas.GetTotalPower(id, level)}<color=#2DCC91FF> + {PlayerGetDatas.GetStepPower(id)}</color>";
        listTextStats[(int)StatsInfo.Rate].text = $"{PlayerGetDatas.GetRateStatus(id)}";
        // A total range of zero or less is shown as a purple infinity sign instead of a number.
        listTextStats[(int)StatsInfo.Range].text = $"{(PlayerGetDatas.GetTotalRange(id, level) > 0 ? PlayerGetDatas.GetTotalRange(id, level).ToString() : "<color=#823094>∞</color>")}";

    }

    /// <summary>
    /// Drones reuse the Armor and Power rows for their own stats and blank the Rate and Range rows.
    /// </summary>
    public void SetDroneInfo(int id, Sprite spr, Action callback)
    {
        int level = PlayerSavedDatas.GetPlaneLevel(id);

        avatar.sprite = spr;
        this.callback = callback;

        textPlaneName.GetComponent<LanguageTextMeshPro>().SetKey($"text_drone_name_{id}");

        listRendererStats[(int)StatsInfo.Rate].sprite = null;
        listRendererStats[(int)StatsInfo.Range].sprite = null;
        listTextStats[(int)StatsInfo.Rate].text = null;
        listTextStats[(int)StatsInfo.Range].text = null;

        // Most cases show start + step * level plus the step in green; for example, start 10, step
        // 2 and level 3 give "16 + 2".
        switch (id)
        {
            case 2001:
                {
                    listTextStats[(int)StatsInfo.Armor].text = $"{ Drone_Data_Balance.StartPower2001 + Drone_Data_Balance.StepPower2001 * level}" +
                        $"<color=#2DCC91FF> + {Drone_Data_Balance.StepPower2001}</color>";
                    

                    listTextStats[(int)StatsInfo.Power].text = null;
                    listRendererStats[(int)StatsInfo.Armor].sprite = statSprites[(int)StatsInfo.Power];
                    listRendererStats[(int)StatsInfo.Power].sprite = null;
                }
                break;
            case 2002:
                {
                    listTextStats[(int)StatsInfo.Armor].text = $"{Drone_Data_Balance.StartHeal2002 + Drone_Data_Balance.StepHeal2002 * level}" +
                        $"<color=#2DCC91FF> + {Drone_Data_Balance.StepHeal2002}</color>";
                    listTextStats[(int)StatsInfo.Power].text = $"{Drone_Data_Balance.RateHeal2002}";

                    // The heal drone uses two extra icons, at indices 4 and 5, past the four plane
                    // stat sprites.
                    listRendererStats[(int)StatsInfo.Armor].sprite = statSprites[4];
                    listRendererStats[(int)StatsInfo.Power].sprite = statSprites[5];
                }
                break;
            case 2003:
                {
                    listTextStats[(int)StatsInfo.Armor].text = $"{Drone_Data_Balance.StartAttractRange2003 + Drone_Data_Balance.StepAttractRange2003 * level}" +
                      $"<color=#2DCC91FF> + {Drone_Data_Balance.StepAttractRange2003}</color>";

                    listTextStats[(int)StatsInfo.Power].text = null;
                    listRendererStats[(int)StatsInfo.Armor].sprite = statSprites[6];
                    listRendererStats[(int)StatsInfo.Power].sprite = null;
                }
                break;
            case 2004:
                {
                    listTextStats[(int)StatsInfo.Armor].text = $"{Drone_Data_Balance.StartPower2004 + Drone_Data_Balance.StepPower2004 * level}" +
                        $"<color=#2DCC91FF> + {Drone_Data_Balance.StepPower2004}</color>";

                    listTextStats[(int)StatsInfo.Power].text = null;
                    listRendererStats[(int)StatsInfo.Armor].sprite = statSprites[(int)StatsInfo.Power];
                    listRendererStats[(int)StatsInfo.Power].sprite = null;
                }
                break;
            case 2005:
                {
                    // Here the value falls with level, start - step * level, and is shown in
                    // seconds; for example, start 5, step 0.5 and level 2 give "4 s - 0.5 s".
                    listTextStats[(int)StatsInfo.Armor].text = $"{Drone_Data_Balance.StartRateRecover2005 - Drone_Data_Balance.StepRateRecover2005 * level} s" +
                        $"<color=#2DCC91FF> - {Drone_Data_Balance.StepRateRecover2005} s</color>";
                    
                    listTextStats[(int)StatsInfo.Power].text = null;
                    listRendererStats[(int)StatsInfo.Armor].sprite = statSprites[5];
                    listRendererStats[(int)StatsInfo.Power].sprite = null;
                }
                break;
            case 2006:
                {
                    listTextStats[(int)StatsInfo.Armor].text = $"{Drone_Data_Balance.StartPower2004 + Drone_Data_Balance.StepPower2004 * level}" +
                        $"<color=#2DCC91FF> + {Drone_Data_Balance.StepPower2004}</color>";
                    
                    listTextStats[(int)StatsInfo.Power].text = null;
                    listRendererStats[(int)StatsInfo.Armor].sprite = statSprites[(int)StatsInfo.Power];
                    listRendererStats[(int)StatsInfo.Power].sprite = null;
                }
                break;
            case 2007:
                {
                    listTextStats[(int)StatsInfo.Armor].text = $"{Drone_Data_Balance.StartPower2004 + Drone_Data_Balance.StepPower2004 * level}" +
                        $"<color=#2DCC91FF> + {Drone_Data_Balance.StepPower2004}</color>";
                    
                    listTextStats[(int)StatsInfo.Power].text = null;
                    listRendererStats[(int)StatsInfo.Armor].sprite = statSprites[(int)StatsInfo.Armor];
                    listRendererStats[(int)StatsInfo.Power].sprite = null;
                }
                break;

            default:
                // Unknown ids blank the remaining two rows, so all four stat rows end up empty.
                listTextStats[(int)StatsInfo.Armor].text = null;
                listTextStats[(int)StatsInfo.Power].text = null;
                listRendererStats[(int)StatsInfo.Armor].sprite = null;
                listRendererStats[(int)StatsInfo.Power].sprite = null;
                break;
        }
        
        // Unlike SetPlaneInfo, activation comes after the rows are filled.
        this.gameObject.SetActive(true);
        animator.Play("active");
    }

    public void OnPressedButtonClose()
    {
        // isOpened is false until Opened runs, and isQuiting blocks a second close, so the close
        // animation starts at most once per show.
        if (isOpened && !isQuiting)
        {
            animator.Play("close");
            isQuiting = true;
        }
    }

    void Quit()
    {
        // The callback is cleared after it runs, so a later Quit without a new Set call invokes
        // nothing.
        if (callback != null)
        {
            callback();
            callback = null;
        }

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the flag that enables OnPressedButtonClose; OnEnable resets it on each activation.
    /// </summary>
    void Opened()
    {
        isOpened = true;
    }
}
