using LuaInterface;

/// <summary>
/// A named message sent through the facade: Body for C# senders, arg and Table for Lua ones.
/// </summary>
public class Message : IMessage
{
    public Message(string name, object body)
    {
        Name = name;
        Body = body;
    }

    public Message(string name, int arg, LuaTable table)
    {
        Name = name;
        this.arg = arg;
        Table = table;
    }

    public string Name { get; private set; }
    public object Body { get; set; }
    public int arg { get; set; }
    public LuaTable Table { get; set; }

    public override string ToString()
    {
        return "Message " + Name + " : " + Body;
    }
}
