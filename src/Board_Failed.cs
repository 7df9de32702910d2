using UnityEngine;

/// <summary>
/// The end of a lost stage.
/// </summary>
public class Board_Failed : Board_StageEnd
{
    public override void OpenBoard()
    {
        gameObject.SetActive(true);
    }
}
