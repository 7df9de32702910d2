/*
 * Tracks two stage quests: a kill quest that counts down a target number and a combo quest that
 * needs 20 kills without a break. Enemy-death, enemy-miss and player-damage events drive them, and
 * each change updates the TextMeshPro labels and animators. IsQuestCompleted reports whether both
 * are done, which GP_Manager requires for victory.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Observer;
using SkyWar.Spawner;

namespace SkyWar
{
    public class GP_StageQuests : MonoBehaviour
    {
        [HideInInspector]
        public static GP_StageQuests instance = null;

        [SerializeField]
        private GameObject[] allStageQuests;
        [SerializeField]
        private TextMeshPro textQuestCombo;
        [SerializeField]
        private TextMeshPro textQuestKill;

        private const int maxCombo = 20;
        int combo;
        bool isQuestComboCompleted;

        /// <summary>
        /// Kills still needed; the kill quest completes when this reaches 0 or below.
        /// </summary>
        int countTargets;
        bool isQuestKillCompleted;

        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            RegisterEvents();
            StartCoroutine(ShowQuests());
        }

        public bool IsQuestCompleted()
        {
            if (isQuestComboCompleted && isQuestKillCompleted)
            {
                return true;
            }

            return false;
        }
        public void SetTargetCount(int count)
        {
            // Takes 30% of count at level 0, 50% at level 1 and 70% above, truncated. So 25 at
            // level 1 gives 12. A result of 0, such as 3 at level 0, completes the quest at once.
            countTargets = (int)(count * (GP_Manager.stageLevel == 0 ? 0.3f : GP_Manager.stageLevel == 1 ? 0.5f : 0.7f));
            SetKill();
        }
        #region quest combo
        public void SetCombo()
        {
            // Once the combo quest is done, the label and text effects stop updating, breaks
            // included.
            if (!isQuestComboCompleted)
            {
                textQuestCombo.text = string.Format("<color=#{0}>x{1}</color>", combo < maxCombo ? "6BFFE9" : "F171FF", combo);
                textQuestCombo.GetComponent<Animator>().SetTrigger("Pop");
                if (combo >= maxCombo)
                {
                    isQuestComboCompleted = true;
                    allStageQuests[0].GetComponent<Animator>().Play("Completed");
                    textQuestCombo.text = string.Format("<color=#{0}>x{1}</color>", combo < maxCombo ? "6BFFE9" : "F171FF", combo);
                }

                
                // A break shows its text even if the combo was already 0; other texts appear only
                // at 5, 10, 15 and 20.
                if (combo == 0)
                {
                    GP_Effects.instance.SetTextEffect(language.LanguageManager.GetText("text_efx_breakcombo"));
                }
                else
                {
                    if (combo == 5)
                    {
                        GP_Effects.instance.SetTextEffect(language.LanguageManager.GetText("text_efx_nice"));
                    }
                    else if (combo == 10)
                    {
                        GP_Effects.instance.SetTextEffect(language.LanguageManager.GetText("text_efx_good"));
                    }
                    else if (combo == 15)
                    {
                        GP_Effects.instance.SetTextEffect(language.LanguageManager.GetText("text_efx_great"));
                    }
                    else if (combo == maxCombo)
                    {
                        GP_Effects.instance.SetTextEffect(language.LanguageManager.GetText("text_efx_excellent"));
                    }
                }
            }
        }
        #endregion

        #region quest kill
        public void SetKill()
        {
            if (!isQuestKillCompleted)
            {
                textQuestKill.text = countTargets.ToString();
                if (countTargets <= 0)
                {
                    isQuestKillCompleted = true;

                    // The completion animation is skipped if this panel is not yet shown, that is
                    // before ShowQuests runs.
                    if (allStageQuests[1].activeInHierarchy)
                    {
                        allStageQuests[1].GetComponent<Animator>().Play("Completed");
                    }
                }
            }
        }
        #endregion

        private void RegisterEvents()
        {
            this.RegisterListener(EventID.OnEnemyDie, OnEnemyDie);
            this.RegisterListener(EventID.OnEnemyMiss, OnEnemyMiss);
            this.RegisterListener(EventID.OnPlayerTakeDamage, CheckBreakCombo);
        }

        void CheckBreakCombo(object obj)
        {
            BreakCombo();
        }

        void OnEnemyDie(object obj)
        {
            int id = (int)obj;

            // Enemies flagged by WaveSpawner count toward neither quest.
            if(WaveSpawner.IsIgroneEnemyForKillCount(id))
            {
                return;
            }

            countTargets--;
            SetKill();
            // The combo is capped at maxCombo.
            combo = Mathf.Min(combo + 1, maxCombo);
            SetCombo();
        }

        void OnEnemyMiss(object obj)
        {
            int id = (int)obj;

            if(WaveSpawner.IsIgroneEnemyForKillCount(id))
            {
                return;
            }

            BreakCombo();
        }

        void BreakCombo()
        {
            combo = 0;
            SetCombo();
        }

        IEnumerator ShowQuests()
        {
            // Panels appear after one scaled second.
            yield return new WaitForSeconds(1);

            for (int i = 0; i < allStageQuests.Length; i++)
            {
                allStageQuests[i].SetActive(true);
            }
        }
    }

}
