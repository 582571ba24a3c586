/*
 * Small handlers that play a sound at the object's position, clear a bool parameter on its
 * Animator, or deactivate the object, with one variant also messaging Lua.
 */
using UnityEngine;

public class AnimationEventBehaviour : MonoBehaviour
{
    Animator anim;

    void Start()
    {
        anim = GetComponent<Animator>();
    }

    //播放音频
    void PlaySound(string path)
    {
        BattleGroundView.soundMgr.PlayClipAtPoint(path, transform.position);
    }

    void OnCancelAnim(string animParam)
    {
        anim.SetBool(animParam, false);
    }

    void SetActiveFalse()
    {
        transform.gameObject.SetActive(false);
    }

    void SetActiveFalseAndNotify()
    {
        transform.gameObject.SetActive(false);
        // The object is hidden before Lua is notified, and the message carries an empty payload.
        ForLuaHelper.SendMsgToLua("CombatProcessControl", string.Empty);
    }
}
