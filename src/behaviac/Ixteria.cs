/*
 * Declares shared enums, a delegate and interfaces across several namespaces: behavior-tree
 * statuses, operators and child policies, UI text and pointer-event kinds, battle unit states and
 * layer masks, and movement, noise and state-aspect contracts. None of it holds logic or state, so
 * the types only connect through the code that uses them.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using ixteria;
using PRIRORIO.Battle;
using UnityEngine;
using UnityEngine.AI;

namespace behaviac
{
    [TypeMetaInfo]
    public enum EBTStatus
    { 
        /// <summary>
        /// BT_INVALID is 0, so an unset EBTStatus field defaults to invalid rather than success or
        /// failure.
        /// </summary>
        BT_INVALID,
		BT_SUCCESS,
		BT_FAILURE,
		BT_RUNNING
	}
	/// <summary>
	/// Values run 0 to 3, so EAR_all equals EAR_success | EAR_failure (1 | 2 = 3) and EAR_none is
	/// the empty set.
	/// </summary>
	[Flags]
	public enum EActionResult
	{
		EAR_none,
		EAR_success,
		EAR_failure,
		EAR_all
	}

	internal struct Text
	{
		private const int kMaxTextLength = 228;
		/// <summary>
		/// Marshals the buffer inline as a fixed array of kMaxTextLength + 1, that is 229 bytes,
		/// instead of as a pointer.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = kMaxTextLength + 1)]
		private byte[] buffer;
	}
	internal enum CommandId
	{
		/// <summary>
		/// Numbering starts at 1, so CMDID_TEXT takes the value 2.
		/// </summary>
		CMDID_INITIAL_SETTINGS = 1,
		CMDID_TEXT
	}
	internal enum Platform
	{
		WINDOWS
	}
	public enum ERefType
	{
		ERT_Undefined,
        ERT_ValueType
    }
	public enum LogMode
	{
		ELM_tick,
		ELM_breaked,
		ELM_continue,
		ELM_jump,
		ELM_return,
		ELM_log
	}
	public delegate bool NodeHandler_t(BehaviorTask task, Agent agent, object user_data);
}
namespace ixteria
{
    public enum TextShowType
    {
        TYPE_NORMAL, 
        TYPE_PERCENT, 
        TYPE_COMMA,
        TYPE_VALUEONLY
    }
    public enum BindType
    {
        TYPE_WORLD, TYPE_PANEL
    }
    internal enum EventType
    {
        /// <summary>
        /// Explicit values 0 to 8 keep each event's integer stable if members are reordered.
        /// </summary>
        OnPointerDown = 0,
        OnPointerUp = 1,
        OnPointerClick = 2,
        OnScroll = 3,
        OnInitializePotentialDrag = 4,
        OnBeginDrag = 5,
        OnDrag = 6,
        OnEndDrag = 7,
        OnDrop = 8,
    }
}
namespace PlistCS
{
	public enum plistType
	{
		Auto,
		Binary,
		Xml
	}
}
namespace PRIRORIO.Battle
{
    public enum UnitStatus
    {
        Idle, Move, Shoot, Ass, Die, Escape
    }
    public enum Layers
    {
        /// <summary>
        /// Each member is one bit, so masks combine with | and test with &amp;; Ignore is bit 2,
        /// which is 4.
        /// </summary>
        Default = 1 << 0, Ignore = 1 << 2,
        Ground = 1 << 8, Wall = 1 << 9,
        Team1 = 1 << 10, Team2 = 1 << 11, Team3 = 1 << 12,
        Corpse = 1 << 20,
        /// <summary>
        /// Unit covers all three team bits, 1024 | 2048 | 4096 = 7168.
        /// </summary>
        Unit = Team1 | Team2 | Team3
    }
    public interface IMoving : IUnitBehavior
    {
        bool Disabled { get; set; }
        Vector3 UpdateDestination(NavMeshAgent agent);
    }
    public interface IMovable
    {
        bool IsMoving { get; set; }
        Vector3 DesPos { get; set; }
    }
    public interface INoisy
    {
        float MoveVolume { get; set; }
        float AttackVolume { get; set; }
    }
}
namespace SyleRel.AspectContainer
{
    public interface IAspect
    {
        IContainer Container { get; set; }
    }
    public interface IState : IAspect
    {
        void Enter();
        bool CanTransition(IState other);
        void Exit();
    }

}
namespace UnityEditor.XCodeEditor
{
    public enum TreeEnum
    {

        ABSOLUTE,
        GROUP,
        BUILT_PRODUCTS_DIR,
        DEVELOPER_DIR,
        SDKROOT,
        SOURCE_ROOT
    }

}
namespace behaviac
{
	public enum ECompareType
	{
		ECT_NONE,
		ECT_EQUAL,
		ECT_NOTEQUAL,
		ECT_GREATER,
		ECT_GREATEREQUAL,
		ECT_LESS,
		ECT_LESSEQUAL
	}
	public enum EOperatorType
	{
		E_INVALID,
		E_ASSIGN,
		E_ADD,
		E_SUB,
		E_MUL,
		E_DIV,
		E_EQUAL,
		E_NOTEQUAL,
		E_GREATER,
		E_GREATEREQUAL,
		E_LESS,
		E_LESSEQUAL
	}
	public enum TriggerMode
	{
		TM_Transfer,
		TM_Return
	}
	public interface IValue
	{ 
		void Log(Agent agent, string name, bool bForce);
	}
	public interface ICompareValue
	{
        /// <summary>
        /// Compares the elements at index in both lists.
        /// </summary>
        bool ItemEqual(IList ll, IList rl, int index);
		bool MemberEqual<U>(U lo, U ro, FieldInfo field);
	}
	public interface ICustomizedProperty : IProperty
	{
		IInstantiatedVariable Instantiate();
	}
	public enum CHILDFINISH_POLICY
	{
		CHILDFINISH_ONCE,
		CHILDFINISH_LOOP
	}
	public enum SUCCESS_POLICY
	{
		SUCCEED_ON_ONE,	
		SUCCEED_ON_ALL,	
	}
	public enum FAILURE_POLICY
	{
		FAIL_ON_ONE,	
		FAIL_ON_ALL,	
	}
	public enum EXIT_POLICY
	{
		EXIT_NONE,
		EXIT_ABORT_RUNNINGSIBLINGS,
	}
}
