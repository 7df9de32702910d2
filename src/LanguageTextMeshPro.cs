using UnityEngine;
using TMPro;

public class LanguageTextMeshPro : MonoBehaviour
{
	[SerializeField]
	private string key;
	
	[SerializeField]
	[HideInInspector]
	private TextMeshPro text;
	
	public void SetKey(string newKey)
	{
		this.key = newKey;
		this.SetText();
	}

	void OnDrawGizmos()
	{
        // The hidden reference is stored here in the editor. Start never looks it up, so at
        // runtime it must already be set.
        this.text = this.GetComponent<TextMeshPro>();
		this.SetText();
	}

    void Start()
    {
        // If the reference was never stored, SetText only logs a warning.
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
