using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The scene curtain, kept across scenes: CloseScene plays "Close" before a scene is left,
/// OpenScene plays "Open" once it is loaded; each calls back when its animation is over.
/// </summary>
public class LoadingManager : MonoBehaviour
{
    public static LoadingManager Instance;

    [SerializeField] private Animator animator;
    [SerializeField] private float duration = 0.5f;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void CloseScene(Action done)
    {
        StartCoroutine(Play("Close", done));
    }

    public void OpenScene(Action done)
    {
        StartCoroutine(Play("Open", done));
    }

    private IEnumerator Play(string state, Action done)
    {
        animator.Play(state);
        // Unscaled, so the curtain also moves while the game is paused.
        yield return new WaitForSecondsRealtime(duration);
        if (done != null) done();
    }
}

/// <summary>
/// The engine scenes by name.
/// </summary>
public static class ScenesManager
{
    public enum Scene
    {
        Menu,
        Game,
    }

    public static Scene Current;

    public static void LoadScene(Scene scene)
    {
        Current = scene;
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene.ToString());
    }
}

public class TutorialGuide
{
    /// <summary>
    /// 0 is the in-game tutorial that GP_Manager.HasTut reads.
    /// </summary>
    public enum TutorialStep
    {
        InGame = 0,
        TutStage1_ChangeStageLevel = 1,
        TutStage1_Play = 2,
    }
}
