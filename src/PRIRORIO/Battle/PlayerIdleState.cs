/*
 * Handles player input while the battle is idle. Enter subscribes three handlers for unit clicks,
 * drag releases and terrain clicks, and Exit removes them; Enter first exits the instance entered
 * before, so one instance stays subscribed. A click on a mode 0 unit selects it, and a click on
 * any other unit makes the selected hero target it. A terrain click moves the selected hero, and a
 * quick second click near the first moves every visible hero that is not quiet into a formation.
 * Outside the old section, a sniper that is sniping keeps its position and target.
 */
using SyleRel.AspectContainer;
using SyleRel.Notifications;
using UnityEngine;
using UnityEngine.EventSystems;
using PRIRORIO.Battle;

namespace PRIRORIO.Battle
{
    /// <summary>
    /// Player idle state, when you select your target to move, attack and so on
    /// </summary>
    public class PlayerIdleState : BaseState
    {
        /// <summary>
        /// Static, so a new Enter can call Exit on whichever instance entered before it.
        /// </summary>
        private static PlayerIdleState lastPlayerIdleState = null;

        HeroView m_curSelectHeroView;
        /// <summary>
        /// Starts at construction time, so the very first terrain click is already compared against
        /// it for a double click.
        /// </summary>
        float lastClickTime = Time.realtimeSinceStartup;
        Vector2 lastClickScreenPos = Vector3.zero;
        float mouseDistance;
        /// <summary>
        /// Longest gap in seconds between two terrain clicks for the second one to count as a
        /// double click.
        /// </summary>
        public float doubleClickInterval = 0.3f;
        public override void Enter()
        {
            if (lastPlayerIdleState != null)
            {
                lastPlayerIdleState.Exit();
                lastPlayerIdleState = null;
            }
            lastPlayerIdleState = this;
            this.AddObserver(OnUnitClick, "OnUnitClick");
            this.AddObserver(OnPlayerUnitDragDone, "PlayerUnitDragDone");
            this.AddObserver(OnTerrainClick, "TerrainClick");
        }

        public override void Exit()
        {
            this.RemoveObserver(OnUnitClick, "OnUnitClick");
            this.RemoveObserver(OnPlayerUnitDragDone, "PlayerUnitDragDone");
            this.RemoveObserver(OnTerrainClick, "TerrainClick");
        }

        public void OnUnitClick(object sender, object msg)
        {
            var targetUnitView = sender as UnitView;
            var pointerEventData = msg as PointerEventData;
            // Mode 0 units become the selection; any other unit is treated as a target for the
            // hero selected earlier.
            if (targetUnitView.Unit.mode == 0)
            {
                m_curSelectHeroView = targetUnitView as HeroView;

                if (m_curSelectHeroView.Unit.UnitStatus == UnitStatus.Ass)
                {//正在暗杀不执行操作
                    return;
                }
            }
            else
            {
                // Uses the hero picked by an earlier click on a mode 0 unit; when that hero cannot
                // attack, Lua gets ForbiddenATK and nothing else happens.
                if (!m_curSelectHeroView.Hero.CanAttack)
                {
                    ForLuaHelper.SendMsgToLua("ForbiddenATK", 1);
                    return;
                }
                // The hero turns toward the clicked unit before the skill target check, so it
                // turns even when no target is posted.
                m_curSelectHeroView.transform.LookAt(targetUnitView.transform);
                // The target is posted to the hero only when skillTarType is anything other than
                // Enemy; in the new section a sniper that is sniping is also skipped.
                if (m_curSelectHeroView.skillTarType != SkillTarAlliance.Enemy)
                {
                    if (BattleManager.Instance.IsOldSection)
                    {
                        m_curSelectHeroView.gameObject.PostNotification("UnitSetAttackTar", targetUnitView.Unit);
                        targetUnitView.ShowSelectedCircle();
                    }
                    else
                    {
                        if (m_curSelectHeroView.Unit as sniper == null || !(m_curSelectHeroView.Unit as sniper).isSniping)
                        {
                            m_curSelectHeroView.gameObject.PostNotification("UnitSetAttackTar", targetUnitView.Unit);
                            targetUnitView.ShowSelectedCircle();
                        }
                    }
                }
                // Lua receives the target in every case that passed the CanAttack check, even when
                // the hero was not given it.
                ForLuaHelper.SendMsgToLua("UnitSetAttackTar", targetUnitView.Unit);


            }
        }

        public void OnPlayerUnitDragDone(object sender, object msg)
        {   
            var curUnitView = sender as UnitView;
            // Only drags that start on a mode 0 unit are handled.
            if(curUnitView.Unit.mode != 0)    {
                return;
            }
            var pointerEventData = msg as PointerEventData;
            // The object under the pointer at release decides the action: ground gives a move
            // order, and a unit gives an attack order.
            var obj = pointerEventData.pointerCurrentRaycast.gameObject;
            if (obj != null)
            {
                // The object's layer becomes a one-bit mask before the check; layer 8 gives 1 << 8
                // = 256.
                if (Layers.Ground.Contains(1 << obj.layer))
                {
                    if (curUnitView.Unit is IMovable)
                    {
                        if (BattleManager.Instance.IsOldSection)
                        {
                            (sender as UnitView).gameObject.PostNotification("UnitSetMoveDes", pointerEventData.pointerCurrentRaycast.worldPosition);
                            // Every move order in this class also places targetSelectedCircleTrans
                            // at (0, -100, 0).
                            BattleGroundView.Instance.targetSelectedCircleTrans.position = new Vector3(0, -100, 0);
                        }
                        else
                        {
                            if ((curUnitView.Unit as sniper) == null || !(curUnitView.Unit as sniper).isSniping)
                            {
                                (sender as UnitView).gameObject.PostNotification("UnitSetMoveDes", pointerEventData.pointerCurrentRaycast.worldPosition);
                                BattleGroundView.Instance.targetSelectedCircleTrans.position = new Vector3(0, -100, 0);
                            }
                        }
                    }
                }
                else if (Layers.Unit.Contains(1 << obj.layer))
                {
                    if (curUnitView.Unit is ICombatable)
                    {
                        var tarUnitView = obj.GetComponent<UnitView>();
                        var tarUnit = tarUnitView.Unit;
                        // Dropping onto another mode 0 unit, or onto an object whose view has no
                        // Unit, does nothing.
                        if (tarUnit != null && tarUnit.mode != 0)
                        {
                           // Lua is told before the sniping check, so it hears of the target even
                           // when a sniping sniper keeps its old one.
                           ForLuaHelper.SendMsgToLua("UnitSetAttackTar", tarUnit);
                            if (BattleManager.Instance.IsOldSection)
                            {
                                (sender as UnitView).gameObject.PostNotification("UnitSetAttackTar", tarUnit);
                                tarUnit.UnitView.ShowSelectedCircle();
                                Debug.Log(string.Format("<color=yellow>tarUnit.UnitView:{0}</color>", tarUnit.UnitView));
                            }
                            else
                            {
                                if ((curUnitView.Unit as sniper) == null || !(curUnitView.Unit as sniper).isSniping)
                                {
                                    (sender as UnitView).gameObject.PostNotification("UnitSetAttackTar", tarUnit);
                                    tarUnit.UnitView.ShowSelectedCircle();
                                }
                            }
                        }
                    }
                }
            }
        }

        public void OnTerrainClick(object sender, object msg)
        {
            if (m_curSelectHeroView.Unit.UnitStatus == UnitStatus.Ass)
            {//正在暗杀不执行操作
                return;
            }

            var terrainPointerEventData = msg as PointerEventData;
            var curHeroView = m_curSelectHeroView;
            // A hero with a ground-targeted skill takes the click point as its release position
            // and does not move.
            if (curHeroView.skillTarType == SkillTarAlliance.Ground)
            {
                m_curSelectHeroView.gameObject.PostNotification("OnGetReleasePos", terrainPointerEventData.pointerCurrentRaycast.worldPosition);
                return;
            }

            // If the hit distance changed by more than 0.2 between press and now, the click is
            // ignored.
            float curMouseDistance = Mathf.Abs(terrainPointerEventData.pointerCurrentRaycast.distance - terrainPointerEventData.pointerPressRaycast.distance);
            if (curMouseDistance > 0.2f)
            {
                return;
            }
            m_curSelectHeroView.SetObstacle(false);
            // A double click needs both a gap under doubleClickInterval and a screen distance
            // under 100 from the last recorded click. Any other click takes the single-move path
            // below and records its own time and position.
            if (Time.realtimeSinceStartup - lastClickTime < doubleClickInterval)
            {
                float mouseDistance = Mathf.Abs((this.lastClickScreenPos - terrainPointerEventData.pointerCurrentRaycast.screenPosition).magnitude);
                if ( mouseDistance < 100)
                {
                    var worldPos = terrainPointerEventData.pointerCurrentRaycast.worldPosition;
                    // The midpoint lies 1.5 units short of the click, on the line from the
                    // selected hero; a hero at (0,0,0) with a click at (0,0,6) gives (0,0,4.5).
                    var midpoint = worldPos - 1.5f * (worldPos - curHeroView.transform.position).normalized;
                    // The flank comes from the midpoint's own coordinates rather than from the
                    // movement direction; midpoint (0,0,4.5) gives flank (0,0,1.5).
                    var flank = 1.5f * GetVerticalDir(midpoint);

                    int helpIndex = 1;
                    // The order of HeroView.heroViews decides placement. The selected hero goes to
                    // the click point. The first other hero goes to midpoint minus flank and the
                    // second to midpoint plus flank. Every later hero goes to midpoint plus twice
                    // flank, so from the third helper on, they share one spot.
                    foreach (var item in HeroView.heroViews)
                    {
                        // Heroes that are not visible, or that have IsQuiet set, stay where they
                        // are.
                        if (item.isVisible && !item.Hero.IsQuiet)
                        {
                            if (item == curHeroView)
                            {
                                item.gameObject.PostNotification("UnitSetMoveDes", worldPos);
                                BattleGroundView.Instance.targetSelectedCircleTrans.position = new Vector3(0, -100, 0);
                            }
                            else
                            {
                                var desPos = midpoint;
                                if (helpIndex == 1)
                                {
                                    desPos -= flank;
                                }
                                else if (helpIndex == 2)
                                {
                                    desPos += flank;
                                }
                                else
                                {
                                    desPos += 2 * flank;
                                }
                                helpIndex += 1;
                                item.gameObject.PostNotification("UnitSetMoveDes", desPos);
                                BattleGroundView.Instance.targetSelectedCircleTrans.position = new Vector3(0, -100, 0);
                            }
                        }
                    }
                    // Returns without updating lastClickTime, so a further quick click near the
                    // recorded spot is also handled as a double click.
                    return;
                }
            }
            lastClickTime = Time.realtimeSinceStartup;
            lastClickScreenPos = terrainPointerEventData.pointerCurrentRaycast.screenPosition;
            if (BattleManager.Instance.IsOldSection)
            {
                (m_curSelectHeroView as UnitView).gameObject.PostNotification("UnitSetMoveDes", terrainPointerEventData.pointerCurrentRaycast.worldPosition);
                BattleGroundView.Instance.targetSelectedCircleTrans.position = new Vector3(0, -100, 0);
            }
            else
            {
                // Outside the old section, a sniper that is sniping keeps its position, and Lua
                // shows a tip instead.
                if ((m_curSelectHeroView.Unit as sniper) == null || !(m_curSelectHeroView.Unit as sniper).isSniping)
                {
                    (m_curSelectHeroView as UnitView).gameObject.PostNotification("UnitSetMoveDes", terrainPointerEventData.pointerCurrentRaycast.worldPosition);
                    BattleGroundView.Instance.targetSelectedCircleTrans.position = new Vector3(0, -100, 0);
                }
                else
                {
                    ForLuaHelper.SendMsgToLua("ShowUITips", "during sniping can't move");
                }
            }
        }

        /// <summary>
        /// Negates x, keeps y and z, and normalizes, so (3,0,4) gives (-0.6,0,0.8); a zero vector
        /// gives zero.
        /// </summary>
        public static Vector3 GetVerticalDir(Vector3 vec3)
        {
            Vector3 res = new Vector3(-vec3.x, vec3.y, vec3.z).normalized;
            return res;
        }
    }
}
