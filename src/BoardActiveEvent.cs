/// <summary>
/// Carries a board identifier and whether that board became active.
/// </summary>
public class BoardActiveEvent
{
    public BoardID id;
    public bool actived;
    public BoardActiveEvent(BoardID id, bool actived)
    {
        this.id = id;
        this.actived = actived;
    }
}
