/*
 * Each handler turns a request into a new action built from this object's UnitView unit and passes
 * it to BattleManager.Instance.Perform.
 */
using PRIRORIO.Battle;
using SyleRel.Notifications;
using UnityEngine;

/// <summary>
/// Turns the action requests posted on its unit's object ("UnitActionMoveStart" with the
/// destination, "UnitActionMoveStop", "UnitActionAtack" with the target unit) into battle actions.
/// </summary>
public class UnitActionTrigger : MonoBehaviour
{
    UnitView _unitView;

    void Awake()
    {
        // Every handler reads this, so the object needs a UnitView before any request is posted.
        _unitView = GetComponent<UnitView>();
        this.AddObserver(OnMoveStart, "UnitActionMoveStart", gameObject);
        this.AddObserver(OnMoveStop, "UnitActionMoveStop", gameObject);
        this.AddObserver(OnAttack, "UnitActionAtack", gameObject);
    }

    void OnDestroy()
    {
        // Passes the same names and sender as Awake, so the registrations made there are the ones
        // removed.
        this.RemoveObserver(OnMoveStart, "UnitActionMoveStart", gameObject);
        this.RemoveObserver(OnMoveStop, "UnitActionMoveStop", gameObject);
        this.RemoveObserver(OnAttack, "UnitActionAtack", gameObject);
    }

    void OnMoveStart(object sender, object args)
    {
        // args must be a boxed Vector3; any other value throws on the cast.
        BattleManager.Instance.Perform(new MoveStartAction(_unitView.Unit, (Vector3)args));
    }

    void OnMoveStop(object sender, object args)
    {
        BattleManager.Instance.Perform(new MoveStopAction(_unitView.Unit));
    }

    void OnAttack(object sender, object args)
    {
        // An argument that is not a Unit reaches AttackAction as null.
        BattleManager.Instance.Perform(new AttackAction(_unitView.Unit, args as Unit));
    }
}
