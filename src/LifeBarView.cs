/*
 * Drives the overhead bar of one battle unit: the HP bar, the seen and heard marks, the dodge and
 * help pop-ups, floating damage and heal numbers, and speech bubbles. SetUp must run before Start,
 * because Start reads the eye and hearing components from the UnitView that SetUp stores. Awake
 * resets every widget and subscribes to damage and dodge notifications, and OnDestroy removes
 * those subscriptions. Damage refreshes the bar and keeps it visible for three seconds, and
 * LateUpdate counts that down along with the mark timer while switching the marks by what the unit
 * currently sees or hears. Bubbles pass a once-per-combat message check and a priority check, then
 * hide through a single coroutine timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PRIRORIO.Battle;
using UnityEngine;
using UnityEngine.UI;
using ixteria;
using DG.Tweening;
using Common;
using LuaFramework;
using SyleRel.Notifications;

public class LifeBarView : MonoBehaviour
{
    public ProgressBar lifeBar;
    public GameObject progress;
    public Text infoTxt;
    public GameObject questionMark;
    public GameObject exclamationMark;
    public GameObject dodgeMark;
    private IDestructable m_unit;
    private UnitEyeExer m_eyeExer;
    private UnitHearExer m_hearExer;
    /// <summary>
    /// Seconds left on the current mark. SetText and each switch into SEE or HEAR set it to 1, and
    /// LateUpdate counts it down.
    /// </summary>
    private float m_time;
    /// <summary>
    /// Seconds the HP bar stays shown after ShowLifeBar. At zero or below, LateUpdate deactivates
    /// progress every frame.
    /// </summary>
    private float _delayHideTime;
    private InfoState m_infoState;
    private UnitView _unitView;
    public bool IsHero { get; set;}
    [Tooltip("加血 预制")]
    public GameObject addHpPrefab;
    [Tooltip("Hud 预制")]
    public GameObject hudPrefab;
    [Tooltip("Hud 起始位置")]
    Vector3 hudPos = Vector3.zero;
    [Tooltip("Hud 起始旋转")]
    Vector3 hudRotate = Vector3.zero;
    [Tooltip("Hud 父物体")]
    public Transform hudParent;
    [Tooltip("Hud 显示时间")]
    public float hudTime = 1.0f;

    #region Bubble Dialog
    [Tooltip("对话 显示的文字")]
    public Text bubbleDialogText;
    [Tooltip("对话 父物体")]
    public GameObject bubbleDialogParent;
    /// <summary>
    /// Message keys already shown in the current combat, cleared by Awake and LeaveCombat.
    /// </summary>
    List<string>saidBubbleMsg = new List<string>();
    #endregion

    #region SkillHint
    public GameObject help;
    public GameObject helpAnimator;
    public GameObject skillHint;
    public Image skillImage;
    #endregion
    Sequence mScoreSequence;
    Sequence mAddScoreSequence;

    Tweener dodgeTweener;
    /// <summary>
    /// Priority of the bubble currently on display, written by every IsPriority call that accepts.
    /// </summary>
    int m_priority;
    /// <summary>
    /// A bubble at this priority replaces any other bubble, and is replaced by any other,
    /// regardless of the higher-wins rule.
    /// </summary>
    int not_Priority = 1114;
    public void SetUp(UnitView unitView)
    {
        _unitView = unitView;
        m_unit = unitView.Unit;
        lifeBar.SetMaxValue(m_unit.MaxHp);
        lifeBar.SetValue(m_unit.CurHp);
        // Only locally controlled units get a green bar; every other unit keeps whatever colour
        // the bar already has.
        if (unitView.Unit.mode == PRIRORIO.Battle.ControlModes.Local)
        {
            lifeBar.SetColor(Color.green);
        }
    }
  
    public void SetText(string str)
    {
        infoTxt.text = str;
        m_time = 1;
    }
   
    void Start()
    {
        // MonsterView.Init adds the eye and the ear after SetUp ran, so they are looked up here.
        m_eyeExer = _unitView.GetComponent<UnitEyeExer>();
        m_hearExer = _unitView.GetComponent<UnitHearExer>();
    }

    void Awake()
    {
        mScoreSequence = DOTween.Sequence();
        // With auto-kill off, these shared sequences are not destroyed when they complete, so the
        // HUD methods can still append tweens to them later.
        mScoreSequence.SetAutoKill(false);
        mAddScoreSequence = DOTween.Sequence();
        mAddScoreSequence.SetAutoKill(false);
        bubbleDialogParent.SetActive(false);
        infoTxt.text = string.Empty;
        exclamationMark.SetActive(false);
        questionMark.SetActive(false);
        // The dodge and help pop-ups start at zero scale, so they stay invisible until a tween
        // grows them.
        dodgeMark.transform.localScale = Vector3.zero;
        help.transform.localScale = Vector3.zero;
        this.AddObserver(OnPerformDamage, ActionHelper.PerformNotification<DamageAction>());
        this.AddObserver(ShowDodgeMark, "OnDodge");
        saidBubbleMsg.Clear();
    }
    public void ShowDodgeMark(object sender, object msg)
    {
        var unit = sender as Unit;
        // Compared as plain references, so only a dodge by the unit bound in SetUp shows the mark.
        if ((object)unit != (object)m_unit)
            return;
        // The pop-up resets to y 1, rises to y 2 over 0.4 s while bouncing up to scale 0.015 over
        // 0.5 s, then waits 0.5 s and shrinks back to zero over 0.5 s.
        dodgeMark.transform.localPosition = new Vector3(0, 1, 0);
        dodgeMark.transform.DOLocalMoveY(2f, 0.4f);
        dodgeTweener = dodgeMark.transform.DOScale(0.015f, 0.5f);
        dodgeTweener.SetEase(Ease.InOutBounce);
        dodgeTweener.onComplete = () =>
        {
            dodgeMark.transform.DOScale(0f, 0.5f).SetDelay(0.5f);
        };
    }
    void OnDestroy()
    {
        this.RemoveObserver(OnPerformDamage, ActionHelper.PerformNotification<DamageAction>());
        this.RemoveObserver(ShowDodgeMark, "OnDodge");
    }

    public void OnPerformDeath()
    {
        progress.SetActive(false);
        questionMark.SetActive(false);
        exclamationMark.SetActive(false);
        dodgeMark.SetActive(false);
        help.SetActive(false);
        helpAnimator.SetActive(false);
        skillHint.SetActive(false);
    }

    public void ShowLifeBar()
    {
        progress.SetActive(true);
        _delayHideTime = 3;
    }
    protected void OnPerformDamage(object sender, object msg)
    {
        var action = msg as DamageAction;
        // Ignores damage to other units, and damage to this unit once its HP is zero or less, so
        // the bar is not refreshed or reshown after death.
        if (action.target != _unitView.Unit || m_unit.CurHp <= 0)
            return;
        lifeBar.SetValue(m_unit.CurHp);
        ShowLifeBar();
    }
    void LateUpdate()
    {

        // Hero bars skip the mark handling and the auto-hide countdown, so a hero bar shown by
        // ShowLifeBar stays shown.
        if (IsHero)
            return;

        // isNone is set once a sense state wins the frame. Seeing is checked first, so a unit that
        // both sees and hears shows SEE.
        var isNone = false;

        if (!isNone && m_eyeExer != null && m_eyeExer.VisibleUnit != null)
        {
            if (m_infoState != InfoState.SEE)
            {
                m_infoState = InfoState.SEE;
                exclamationMark.SetActive(true);
                questionMark.SetActive(false);
                m_time = 1;
                // The Find and Hear messages go to Lua only on entering a state, not on every
                // frame the state lasts.
                ForLuaHelper.SendMsgToLua("CombatBubble", new CombatBubble(this, "Find"));
            }
            isNone = true;
            // The exclamation mark shows for about a second after the unit starts seeing. Hearing
            // has no such timeout, so the question mark stays until the state changes.
            if (m_time <= 0)
            {
                exclamationMark.SetActive(false);
            }
        }

        if (!isNone && m_hearExer != null && m_hearExer.HasNoise)
        {
            if (m_infoState != InfoState.HEAR)
            {
                m_infoState = InfoState.HEAR;
                exclamationMark.SetActive(false);
                questionMark.SetActive(true);
                ForLuaHelper.SendMsgToLua("CombatBubble", new CombatBubble(this, "Hear"));
                m_time = 1;
            }
            isNone = true;
        }

        // When neither sense is active, the state resets once to NONE, clearing the text and both
        // marks.
        if (!isNone && m_infoState != InfoState.NONE)
        {
            m_infoState = InfoState.NONE;
            infoTxt.text = string.Empty;
            exclamationMark.SetActive(false);
            questionMark.SetActive(false);
        }

        if (m_time > 0)
        {
            m_time -= GameTime.instance.deltaTime;
        }

        // Example: ShowLifeBar sets 3, so about three seconds of frames later the value is at or
        // below zero and progress is deactivated on every frame until the next damage.
        if (_delayHideTime > 0)
        {
            _delayHideTime -= GameTime.instance.deltaTime;
        }
        else
        {
            progress.SetActive(false);
        }
    }
    void InstanceHUD(int id ,int damage)
    {
        // A negative amount is treated as healing and drawn by InstanceAddHUD instead.
        if (damage < 0)
        {
            InstanceAddHUD(id, damage);
            return;
        }

        // The pool key is id followed by Hud. Heal numbers use addHud, so the two kinds never
        // share a key.
        GameObject hud_go = ObjPool.Instance.CreateObject(id + "Hud", hudPrefab);
        hud_go.transform.SetParent(hudParent);
        hud_go.transform.localPosition = hudPos;
        hud_go.transform.localEulerAngles = hudRotate;

        Text hudText = hud_go.GetComponent<Text>();
        // The label counts from 0 to the damage over 0.3 s and is floored at each step, so 57
        // damage shows whole numbers ending at - 57.
        mScoreSequence.Append(DOTween.To(value =>
        {
            double newValue = System.Math.Floor(value);
            hudText.text = "- " + newValue;
        }, 0f, damage, 0.3f));
        Vector3 jumpTargetPos = new Vector3(0.5f, 0.5f, 0f);
        hud_go.transform.DOLocalJump(jumpTargetPos, 1, 1, hudTime);
        // The number goes back to the pool after hudTime, the same length as the jump, so it
        // disappears as the jump ends.
        ObjPool.Instance.CollectObject(hud_go, hudTime);
    }
    void InstanceAddHUD(int id, int damage)
    {
        GameObject hud_go = ObjPool.Instance.CreateObject(id + "addHud", addHpPrefab);
        hud_go.transform.SetParent(hudParent);
        hud_go.transform.localPosition = hudPos;
        hud_go.transform.localEulerAngles = hudRotate;
        Text hudText = hud_go.GetComponent<Text>();
        // The amount is negative, so the tween runs down from 0 and the sign is flipped for
        // display. With -25, a step at -12.4 floors to -13 and reads + 13, and the count ends at +
        // 25.
        mAddScoreSequence.Append(DOTween.To(value =>
        {
            double newValue = System.Math.Floor(value);
            hudText.text = "+ " + -newValue;
        }, 0f, damage, 1f));
        // The number rises for hudTime plus one second (2 s with the default hudTime of 1) and is
        // collected at that same moment.
        hud_go.transform.DOLocalMoveY(1f, hudTime + 1f);
        ObjPool.Instance.CollectObject(hud_go, hudTime + 1f);
    }


    private bool IsPriority(int priority)
    {
        // While a bubble is up, a new one must beat its priority or involve not_Priority; with no
        // bubble up, any priority wins. Example: while 5 is showing, 3 is refused and 1114 is
        // accepted, and after that even 3 replaces the 1114.
        if (bubbleDialogParent.activeSelf)
        {
            if (priority > m_priority)
            {
                m_priority = priority;
                return true;
            }
            else if (priority == not_Priority || m_priority == not_Priority)
            {
                m_priority = priority;
                return true;
            }
            else
            {
                return false;
            }
            
        }
        m_priority = priority;
        return true;
    }
    public void LeaveCombat()
    {
        saidBubbleMsg.Clear();
    }
    bool CanBubbleDialog(string bubbleMsg)
    {
        // Outside combat every bubble passes and nothing is recorded.
        if (!_unitView.Unit.IsCombat)
        {
            return true;
        }
        foreach(var msg in saidBubbleMsg)
        {
            if (bubbleMsg == msg)
            {
                return false;
            }
        }
        // A null key is never recorded, so keyless bubbles can repeat. A non-null key is recorded
        // here, before BubbleDialog's priority check, so a key refused for priority still counts
        // as said until LeaveCombat.
        if(bubbleMsg != null)
            saidBubbleMsg.Add(bubbleMsg);
        return true;
    }
    public void BubbleDialog(string content,float collectTime,string bubbleMsg = null,int priority = -10000)
    {
        if (!CanBubbleDialog(bubbleMsg))
        {
            return;
        }
        if (!IsPriority(priority))
        {
            return;
        }
        bubbleDialogParent.SetActive(true);
        bubbleDialogText.text = content;
        // Each accepted bubble starts its own hide timer; an earlier one still running is stopped
        // (the bubble's timer is the only coroutine the bar runs), so it cannot hide this one early.
        StopAllCoroutines();
        // A collectTime of 0 hides the bubble at once, in the same call that showed it.
        CollectObject(bubbleDialogParent, collectTime);
    }
    public void ShowSkillHint(string skillName)
    {
        // Dead units and heroes get no skill hint.
        if (m_unit.CurHp <= 0 || IsHero)
        { 
            return;
        }
        skillHint.SetActive(true);
        skillImage.sprite = LuaHelper.GetAtlasManager().GetSprite("CombatPanel", skillName);
    }
    public void CloseSkillHint()
    {
        skillHint.SetActive(false);
    }
    public void HelpActive(bool isTrue)
    {
        helpAnimator.SetActive(isTrue);
    }
    public void ShowHelp()
    {
        help.transform.localPosition = new Vector3(0, 0.5f, 0);
        help.transform.DOLocalMoveY(1f, 0.5f);
        // Same pop as the dodge mark, but lower (y 0.5 to 1). It reuses the dodgeTweener field,
        // replacing whatever dodge tween reference it held.
        dodgeTweener = help.transform.DOScale(0.015f, 0.5f);
        dodgeTweener.SetEase(Ease.InOutBounce);
        dodgeTweener.onComplete = () =>
        {
            help.transform.DOScale(0f, 0.5f).SetDelay(0.5f);
        };
    }

    /// <summary>
    /// Hides go at once when delay is 0; otherwise CollectObjectDelay hides it after delay seconds.
    /// </summary>
    void CollectObject(GameObject go, float delay=0f)
    {   if (delay == 0)
        {
            go.SetActive(false);
        }
        else
        {
            StartCoroutine(CollectObjectDelay(go, delay));
        }    
    }
    IEnumerator CollectObjectDelay(GameObject go, float delay)
    {
        // WaitForSeconds follows Unity's scaled time, and the null check covers an object
        // destroyed during the wait.
        yield return new WaitForSeconds(delay);
        if (go != null)
        {
            go.SetActive(false);
        }
    }
}
