/*
 * Copies the serialized sorting layer and order onto this object's MeshRenderer when enabled and
 * on inspector edits, also in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public sealed class SortingLayerExposer : MonoBehaviour
{
	[SerializeField] private int SortingOrder = 0;
	[SerializeField] private string SortingLayerName = "Default";

	public void OnValidate()
	{
		apply();
	}

	public void OnEnable()
	{
		apply();
	}

	private void apply()
	{
		var meshRenderer = gameObject.GetComponent<MeshRenderer>();
		meshRenderer.sortingLayerName = SortingLayerName;
		meshRenderer.sortingOrder = SortingOrder;
	}
}
