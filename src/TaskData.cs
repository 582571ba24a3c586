/// <summary>
/// Task kinds sent with TaskData.
/// </summary>
public static class TaskId
{
    public const int KillEnemyTask = 1;
}

/// <summary>
/// Progress report sent to Lua as "UpdateTaskData": the task kind, what it concerns and by how
/// much, e.g. (KillEnemyTask, unit name, 1), or (3, trap name, hero job, true) when a hero on a
/// trap dies.
/// </summary>
public class TaskData
{
    public int taskId;
    public object name;
    public object value;
    public bool isLeave;
    /// <summary>
    /// Attack type of a kill, when the killing damage had one.
    /// </summary>
    public string atkType;

    public TaskData(int taskId, object name, object value)
    {
        this.taskId = taskId;
        this.name = name;
        this.value = value;
    }

    public TaskData(int taskId, string name, string value, bool isLeave)
    {
        this.taskId = taskId;
        this.name = name;
        this.value = value;
        this.isLeave = isLeave;
    }
}
