using UnityEngine;

/// <summary>
/// The pool id of a pooled object's prefab.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    public int id;
}
