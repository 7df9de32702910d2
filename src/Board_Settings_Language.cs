/*
 * Shows the configured languages as a column of items under a parent, reusing existing children
 * and cloning a template for any extra, and highlights the entry matching the language manager's
 * current language. Picking an item only records the choice and moves the highlight; applying
 * writes the choice to the language manager, then closes the scene and loads the menu.
 */
using System;
using UnityEngine;

[Serializable]
public class ItemLanguage
{
    public language.Language language;

    public string strLanguage;

    public Sprite flag;
}

public class Board_Settings_Language : MonoBehaviour
{
    [SerializeField] private Transform parentItems;
    [SerializeField] private Color activeColor = Color.white;
    [SerializeField] private Color deactiveColor = Color.white;
    [SerializeField] private ItemLanguage[] listItemLanguage;
    [SerializeField] private GameObject itemTemplateObject;

    private Transform btnCurrent;
    
    private language.Language defaultLanguage;

    /// <summary>
    /// Blocks repeat apply presses until the board is enabled again.
    /// </summary>
    private Boolean isApplying = false;

    void OnEnable()
    {
        SetBoard();
        isApplying = false;
    }

    public void OnPressedButtonBack()
    {
        gameObject.SetActive(false);
    }

    public void OnPressedButtonChooseLanguage(Transform btn)
    {
        // The pressed item's sibling index selects the array entry, so the child order must match
        // listItemLanguage.
        int index = btn.GetSiblingIndex();
        var chosen = listItemLanguage[index].language;
        if (chosen != defaultLanguage)
        {
            defaultLanguage = chosen;
            btnCurrent.GetComponent<ItemLanguageScript>().SetColor(deactiveColor);
            btn.GetComponent<ItemLanguageScript>().SetColor(activeColor);
            btnCurrent = btn;
        }
    }

    public void OnPressedButtonApplyLanguage()
    {
        if (!isApplying)
        {
            isApplying = true;
            language.LanguageManager.language = defaultLanguage;
            LoadingManager.Instance.CloseScene(() =>
            {
                ScenesManager.LoadScene(ScenesManager.Scene.Menu);
            });
        }
    }

    private void SetBoard()
    {
        GameObject itemObj = null;
        // Starts from the manager's current language, so an unapplied choice is dropped whenever
        // the board is enabled again.
        defaultLanguage = language.LanguageManager.language;
        for (var i = 0; i < listItemLanguage.Length; i++)
        {
            if (i >= parentItems.childCount)
            {
                // Example: with two children, i = 2 creates a clone placed 3.2 units below the
                // template's y.
                itemObj = Instantiate(itemTemplateObject);
                itemObj.transform.SetParent(parentItems);
                itemObj.transform.localPosition = new Vector3(0, itemTemplateObject.transform.localPosition.y - i * 1.6f, -0.1f);
            }
            else
            {
                itemObj = parentItems.GetChild(i).gameObject;
            }

            itemObj.GetComponent<ItemLanguageScript>().SetLanguageBar(listItemLanguage[i].flag,
                listItemLanguage[i].strLanguage);
            if (listItemLanguage[i].language == defaultLanguage)
            {
                // Keeps the highlighted item so that a later choice can set its color back to
                // deactiveColor.
                btnCurrent = parentItems.GetChild(i);
                itemObj.GetComponent<ItemLanguageScript>().SetColor(activeColor);
            }
            else
            {
                itemObj.GetComponent<ItemLanguageScript>().SetColor(deactiveColor);
            }
            itemObj.SetActive(true);
        }
    }
}
