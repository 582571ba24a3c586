using System;
using System.Collections.Generic;

/// <summary>
/// 线程事件：工作线程与主线程通讯
/// </summary>
public class ThreadEvent
{
    /// <summary>
    /// 事件Key
    /// </summary>
    public String Key;

    /// <summary>
    /// 参数队列
    /// </summary>
    public List<object> evParams = new List<object>();
}
