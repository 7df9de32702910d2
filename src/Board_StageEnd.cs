using UnityEngine;

/// <summary>
/// A board that ends a stage; its button goes back to the Menu scene.
/// </summary>
public abstract class Board_StageEnd : Board
{
    public override void CloseBoard()
    {
        gameObject.SetActive(false);
    }

    public override void Escape()
    {
        OnPressedButtonHome();
    }

    /// <summary>
    /// Time resumes only once the curtain has closed, so the ended stage does not run again.
    /// </summary>
    public void OnPressedButtonHome()
    {
        LoadingManager.Instance.CloseScene(() =>
        {
            Time.timeScale = 1;
            ScenesManager.LoadScene(ScenesManager.Scene.Menu);
        });
    }
}
