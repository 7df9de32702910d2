/*
 * Fills in one language item's flag and label and tints its bar, which the language board uses
 * when it builds items and moves the highlight.
 */
using TMPro;
using UnityEngine;

public class ItemLanguageScript : MonoBehaviour
{
    [SerializeField] private SpriteRenderer barRenderer;
    [SerializeField] private SpriteRenderer flagRenderer;
    [SerializeField] private TextMeshPro textLanguage;

    public void SetLanguageBar(Sprite flag, string strLang)
    {
        flagRenderer.sprite = flag;
        textLanguage.text = strLang;
    }

    public void SetColor(Color color)
    {
        barRenderer.color = color;
    }
}
