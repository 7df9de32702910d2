/*
 * Shows a two-sprite health bar: editor gizmo drawing sizes background and fill, Init unflips the
 * bar and hides it at full, and SetHpBar scales the fill's x by the clamped fraction, showing the
 * bar below full and hiding it at zero.
 */
using UnityEngine;

public class HP_Bar : MonoBehaviour 
{
	[SerializeField]
	private SpriteRenderer bgRenderer;
	[SerializeField]
	private SpriteRenderer hpRenderer;

	[Range(0.1f, 5f)]
	[SerializeField]
	private float fixedWidth = 0.1f;
	[SerializeField]
	private float fixedHeight = 0.32f;
	[SerializeField]
	private float delta = 0.01f;

	private Vector3 scaleHp = Vector3.one;

	private void OnDrawGizmos()
	{
		bgRenderer.size = new Vector2(fixedWidth, fixedHeight);
		// The fill is inset by delta on each side; width 0.1 with delta 0.01 gives 0.08.
		hpRenderer.size = new Vector2(fixedWidth, fixedHeight) - Vector2.one * delta * 2;

		hpRenderer.transform.localPosition = new Vector3(-hpRenderer.size.x /2, 0,-0.1f);

	}

	void Update ()
	{
		transform.eulerAngles = Vector3.zero;
	}

	public void Init()
	{
		// A negative world x-scale means a mirrored parent; flipping local x cancels it.
		if(transform.lossyScale.x < 0)
		{
			transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
		}
		if(gameObject.activeSelf)
		{
			gameObject.SetActive(false);
		}
		scaleHp.x = 1;
		hpRenderer.transform.localScale = scaleHp;
	}

	public void SetHpBar(float percent)
	{
		if(!gameObject.activeSelf && percent < 1)
		{
			gameObject.SetActive(true);
		}

		scaleHp.x = Mathf.Clamp01(percent);
		hpRenderer.transform.localScale = scaleHp;
		if(percent == 0)
		{
			gameObject.SetActive(false);
		}
	}
}
