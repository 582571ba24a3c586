using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the progress of extraction and patching, as the Update* messages report it: a number is a
/// percentage, anything else is shown as text.
/// </summary>
public class GameUpdatePanel : View
{
    public Text tips_txt;

    protected override void Awake()
    {
        m_messageList.Add(NotiConst.UPDATE_EXTRACT);
        m_messageList.Add(NotiConst.UPDATE_DOWNLOAD);
        m_messageList.Add(NotiConst.UPDATE_PROGRESS);
        m_messageList.Add(NotiConst.UPDATE_DONE);
        InitMessage();
    }

    protected new void OnDestroy()
    {
        UninitMessage();
        base.OnDestroy();
    }

    public override void OnMessage(object sender, object message)
    {
        IMessage msg = (IMessage)message;
        if (msg.Name == NotiConst.UPDATE_DONE)
        {
            tips_txt.text = string.Empty;
        }
        else if (msg.Body is int)
        {
            tips_txt.text = (int)msg.Body + "%";
        }
        else
        {
            tips_txt.text = msg.Body as string;
        }
    }
}
