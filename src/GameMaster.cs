/*
 * Keeps a single object alive across scene loads and exposes its two assigned materials through
 * static getters, which return null before any instance has run Awake.
 */
using UnityEngine;

public class GameMaster : MonoBehaviour
{
    [Header("Material")]
    public Material bloomMaterial;

    public Material grayscaleMaterial;

    static GameMaster instance = null;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            // Duplicates destroy themselves, keeping the first one's materials.
            Destroy(gameObject);
        }
    }

    public static Material GetBloomMaterialTemplate()
    {
        if (instance == null)
            return null;
        return instance.bloomMaterial;
    }

    public static Material GetGrayScaleMaterialTemplate()
    {
        if (instance == null)
            return null;
        return instance.grayscaleMaterial;
    }
}
