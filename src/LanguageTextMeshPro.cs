/*
 * Keyed localization for a TextMeshPro: gizmo drawing previews the text in the editor, Start
 * subscribes to language changes, and OnDestroy unsubscribes.
 */
using UnityEngine;
using TMPro;

public class LanguageTextMeshPro : MonoBehaviour
{
	[SerializeField]
	private string key;
	
	[SerializeField]
	[HideInInspector]
	private TextMeshPro text;
	
	/// <summary>
	/// Changes the key at runtime and shows its text at once.
	/// </summary>
	public void SetKey(string newKey)
	{
		this.key = newKey;
		this.SetText();
	}

	void OnDrawGizmos()
	{
        // The hidden reference is stored here in the editor; Start looks it up again at runtime.
        this.text = this.GetComponent<TextMeshPro>();
		this.SetText();
	}

    void Start()
    {
        this.text = this.GetComponent<TextMeshPro>();
        language.LanguageManager.onChangeLanguage += this.SetText;
        this.SetText();
    }
    
    void OnDestroy()
    {
        language.LanguageManager.onChangeLanguage -= this.SetText;
	}
	
	void SetText()
	{
		if(this.text != null)
		{
			this.text.text = language.LanguageManager.GetText(this.key);
		}
        else
        {
            // Without a TextMeshPro on this object, only the key is logged.
            Debug.LogWarning("MISSING:" + this.key);
        }
	}
}
