/// <summary>
/// Chat bubble request sent to Lua as "CombatBubble": the life bar that shows it and the
/// situation key (e.g. "Find", "Hear", "Die") that Lua picks the text by.
/// </summary>
public class CombatBubble
{
    public LifeBarView lifeBarView;
    public string bubbleMsg;

    public CombatBubble(LifeBarView lifeBarView, string bubbleMsg)
    {
        this.lifeBarView = lifeBarView;
        this.bubbleMsg = bubbleMsg;
    }
}
