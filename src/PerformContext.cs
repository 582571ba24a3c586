/*
 * Plays one skill timeline. InitData sets the source, targets and PerformData and restarts the
 * clock. Each Update then advances time and fires HandleUnit or ClearUnit for every unit whose
 * start or end falls inside the step. The context turns inactive once time passes the data's
 * duration, and Hit forwards to the action given through SetHitAction.
 */
using System;
using UnityEngine;
/// <summary>
/// 技能动作上下文
/// 技能动作系统通过此成员变量来实现实际的表现效果
/// 每个技能动作可能同时影响多个单位，所以Tar为数组
/// </summary>
public class PerformContext
{
  private BattlePerformSystem m_performSys;
  private GameObject m_src;
  private GameObject[] m_tars;
  private PerformData m_data;
  private float m_time;
  private bool m_isActive;
  private Action m_hitAction;
  private bool m_didHit = false;
  public PerformContext(BattlePerformSystem performSys)
  {
    m_performSys = performSys;
  }

  public GameObject Src
  {
    get { return m_src; }
  }

  public GameObject Tar
  {
    get
    {
      if (m_tars != null && m_tars.Length > 0)
      {
        return m_tars[0];
      }
      return (GameObject)null;
    }
  }

  public GameObject[] Tars
  {
    get { return m_tars; }
  }

  public BattlePerformSystem PerformSystem
  {
    get { return m_performSys; }
  }

  public bool IsActive
  {
    get
    {
      return this.m_isActive;
    }
  }

  public void InitData(GameObject src, GameObject[] tars, PerformData performData)
  {
    this.m_src = src;
    this.m_tars = tars;
    this.m_data = performData;
    this.m_time = 0.0f;
    this.m_isActive = true;
  }

  public void SetHitAction(Action hitAction)
  {
    this.m_hitAction = hitAction;
  }

  public void Update(float deltaTime)
  {
    if (!this.m_isActive)
      return;
    float time = this.m_time + deltaTime;
    for (int index = 0; index < this.m_data.unitList.Count; ++index)
    {
      BaseUnit data = this.m_data.unitList[index];
      // A start fires when m_time <= start < new time. With start 0.5, time 0.45 and delta 0.1, it
      // fires once and no longer matches on the next frame; a start of 0 fires on the first
      // positive step.
      if ((double)this.m_time <= (double)data.startTime && (double)time > (double)data.startTime)
        data.HandleUnit(this);
      // Checked after the start, so a unit whose start and end fall in one step is handled before
      // it is cleared.
      if ((double)this.m_time <= (double)data.startTime + (double)data.duration && (double)time > (double)data.startTime + (double)data.duration)
        data.ClearUnit(this);
    }
    this.m_time = time;
    if ((double)this.m_time <= (double)this.m_data.duration)
      return;
    this.m_isActive = false;
  }

  public void DoPause()
  {

  }

  public void DoResume()
  {

  }

  public void Hit()
  {
    if (this.m_didHit || this.m_hitAction == null)
      return;
    this.m_hitAction();
    this.m_didHit = true;
  }


}
