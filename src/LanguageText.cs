/*
 * Shows the localized string for key on a sibling TextMeshPro and sets it again on every language
 * change.
 */
using UnityEngine;
using TMPro;

public class LanguageText : MonoBehaviour
{
	[SerializeField]
	private string key;

	private TextMeshPro textMeshPro;

	void Awake()
	{
		this.textMeshPro = this.GetComponent<TextMeshPro>();
	}

    void Start()
    {
        // Awake has already cached the component, so SetText can run here.
        language.LanguageManager.onChangeLanguage += this.SetText;
        this.SetText();
    }
    
    void OnDestroy()
    {
        language.LanguageManager.onChangeLanguage -= this.SetText;
	}
	
	void SetText()
	{
		this.textMeshPro.text = language.LanguageManager.GetText(this.key);
	}
}
