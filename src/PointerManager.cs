using UnityEngine;

/// <summary>
/// The tutorial's pointing hand: it stays on its target until hidden.
/// </summary>
public class PointerManager : MonoBehaviour
{
    public static PointerManager instance;

    [SerializeField] private GameObject pointer;

    private void Awake()
    {
        instance = this;
    }

    public void SetPointer(Transform target)
    {
        pointer.transform.position = target.position;
        pointer.SetActive(true);
    }

    public void HidePointer()
    {
        pointer.SetActive(false);
    }
}
