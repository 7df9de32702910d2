using TMPro;
using UnityEngine;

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
