/*
 * Keeps a sibling TextMesh showing the localized string for key, updated in the editor while
 * gizmos draw and at runtime on language changes or SetKey.
 */
using UnityEngine;

public class LanguageTextMesh : MonoBehaviour
{
	[SerializeField]
	private string key;
	
	[SerializeField]
	[HideInInspector]
	private TextMesh text;
	
	public void SetKey(string newKey)
	{
		this.key = newKey;
		this.SetText();
	}
	
	void OnDrawGizmos()
	{
		this.text = this.GetComponent<TextMesh>();
		this.SetText();
	}
	
	void Start()
	{
		// Reuses the serialized reference stored while gizmos were drawn in the editor.
		if(this.text == null)
		{
			this.text = this.GetComponent<TextMesh>();
		}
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
            Debug.LogWarning("MISSING:" + this.key);
        }
	}
}
