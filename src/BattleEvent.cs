using UnityEngine;
/// <summary>
/// 击杀事件
/// </summary>
public class BattleEvent
{
	/// <summary>
	/// 优先触发级别
	/// </summary>
    public int priority;

    public event System.Action DoAction;

    public delegate void GoToPosDelegate(Vector3 pos);

	/// <summary>
	/// 击杀事件
	/// </summary>
    public GoToPosDelegate GoToPos;

    /// <summary>
    /// 获取击杀时NPC的正前方位置
    /// </summary>
    public Vector3 pos;

    public BattleEvent(int priority)
    {
        this.priority = priority;
    }

    /// <summary>
    /// Does nothing without a GoToPos handler. Set pos before calling, because it is passed on as
    /// is.
    /// </summary>
    public void DoEvent()
    {
        if (GoToPos != null)
        {
            GoToPos(pos);
        }
    }
}
