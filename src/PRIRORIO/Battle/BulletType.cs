/*
 * Declares the shared vocabulary of the program: enums, small interfaces, delegates and data-only
 * structs spread over the global namespace and the PRIRORIO.Battle, Common, LuaInterface, LitJson,
 * LuaFramework and CoreSystem namespaces. No member has a body, so nothing runs and no state is
 * held here; the types only fix names, signatures and numeric values that implementing and calling
 * code depend on. Where enum members are numbered implicitly, inserting or reordering a member
 * shifts the value of every later one.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ally, Enemy and Neutrality are distinct bits, so sides combine with bitwise OR and are tested
/// with AND. AnySide is 1|2 = 3 and Any is 3|4 = 7, while None (0) matches no side.
/// </summary>
public enum Alliance
{
    None = 0,
    Ally = 1,
    Enemy = 2,
    Neutrality = 4,
    AnySide = Ally | Enemy,
    Any = AnySide | Neutrality,
}

//动画播放从0开始计数
public enum AnimStatus
{
    Idle,
    Move,
    Atk,
    Fill,
    Die,
}

public interface IAwake
{
    void Awake();
}

public interface ICommand
{
    void Execute(IMessage message);
}


public interface IDataLoader
{
    void Load(Dictionary<string, object> data);
}

public interface IDestroy
{
    void Destroy();
}


/// <summary>
/// Only Name is read-only; Body, arg and Table can all be set after the message is created.
/// </summary>
public interface IMessage
{
    string Name { get; }
    object Body { get; set; }
    int arg { get; set; }
    LuaInterface.LuaTable Table { get; set; }
    string ToString();
}

public interface IRelease
{
    /// <summary>
    /// Typed as int rather than as either enum; the SkillTarAlliance enum numbers Enemy 2 and Ally
    /// 3 while Alliance uses Ally 1 and Enemy 2, so the two cannot be cast into each other.
    /// </summary>
    int SkillTarAlliance { get; set; }
    string Name { get; set; }
    float UseR { get; set; }
    float EffectR { get; set; }
    float WarnR { get; set; }
    List<string> Effects { get; set; }
    string ModelPath { get; set; }
    string EffectPath { get; set; }
    List<float> Values { get; set; }
    List<float> AdditionalValues { get; set; }
}


public interface IUpdate
{
    void Update();
}

public interface IUpgrade
{
    void CheckUpgrade();
}

public interface IView
{
    void OnMessage(object sender, object message);
}

public interface IWeapon
{
    void Shoot();
    void Init(UnitView view);
}

// 接口用作加载和保存
public interface IXMLUnitConvertor
{
    void SaveToXML(System.Xml.XmlElement element);
    void ReadFromXML(System.Xml.XmlElement element);
}


internal enum HudModule
{
    Up,
}

internal enum InfoState
{
    NONE,
    HEAR,
    SEE,
}

public enum MoveType
{
    MOVE_LINEAR,
    MOVE_JUMP,
}

public enum PoseType
{
    POSE_TRIGGER,
    POSE_BOOL,
    POSE_INT,
    POSE_FLOAT,
}

/// <summary>
/// Numbering starts at 1, so TYPE_AUDIO is 2 and so on up to TYPE_SUBJECT at 11; a default value of
/// 0 matches no member.
/// </summary>
public enum SkillDataType
{
    TYPE_POSE = 1,
    TYPE_AUDIO,
    TYPE_EFFECT,
    TYPE_BULLET,
    TYPE_VALUE,
    TYPE_MOVE,
    TYPE_SHAKE,
    TYPE_PAUSE,
    TYPE_SCALE,
    TYPE_COLOR,
    TYPE_SUBJECT,
}

public enum SkillTarAlliance
{
    None,
    Ground,
    Enemy,
    Ally,
}

/// <summary>
/// TYPE_SRC is 1 and TYPE_TAR is 2, the same numbers EffectTargetType gives its members of those
/// names, since that enum puts TYPE_WORLD at 0 before them.
/// </summary>
public enum TargetType
{
    TYPE_SRC = 1,
    TYPE_TAR,
}


public enum UnitStates
{
    STATE_IDLE,
    STATE_LOCK_ATTACK,
    STATE_GUARD,
    STATE_SEARCH,
}

public enum EffectTargetType

{
    TYPE_WORLD,
    TYPE_SRC,
    TYPE_TAR,
    TYPE_HALF,
    TYPE_BULLET,
}

public enum BulletType

{
    BULLET_PARALLEL, //平行轨迹子弹
    BULLET_PARABOLA, //抛射体 
    BULLET_STRAIGHT, //直线
}

/// <summary>
/// 武将性别
/// </summary>
public enum Gender
{
    UNKNOW, //未知性别
    MALE, //男
    FEMALE //女
}
//绑点
public enum BindPoint
{
    POINT_WEAPON = 0,      //武器点
    POINT_ATTACK_1 = 1,    //攻击点1
    POINT_ATTACK_2 = 2,    //攻击点2
    POINT_HEAD = 3,        //头顶点
    POINT_BODY = 4,        //身体点
    POINT_BUFF = 5,        //Buff点
}

namespace PRIRORIO.Battle
{
    public enum ControlModes
    {
        Local,
        Computer,
        Machine,
        None
    }

    //可被破坏级别
    public interface IDestructable
    {
        /// <summary>
        /// Id is read-only through this interface, while hit points and the dead flag can be set by
        /// any holder of the reference.
        /// </summary>
        int Id { get; }
        int CurHp { get; set; }
        int MaxHp { get; set; }
        bool IsDead { get; set; }

    }

    //破坏级别
    public interface IBreak : IUnitBehavior
    {
        bool Disabled { get; set; }
    }

    //可视级别
    public interface IEyeable
    {
        Alliance LookAlliance { get; set; }
        float LookRange { get; set; }
        int LookDegree { get; set; }
        int LookAccuracy { get; set; }
    }

    //可听级别
    public interface IHearable
    {
        float HearRange { get; set; }
        float HearWaitTime { get; set; }
    }

    //可攻击级别
    public interface ICombatable
    {
        int AttackPoints { get; set; }
        float AttackRange { get; set; }
        float AttackFreq { get; set; }
        float AttackCD { get; set; }
        float AttackRecover { get; set; }
    }
}

// 通用可重置接口
namespace Common
{
    public interface IResetable
    {
        void OnReset();
    }
}


namespace LuaInterface
{
    /// <summary>
    /// Values are fixed explicitly so an integer status can be cast straight to this enum; 0 has no
    /// member and casts to an unnamed value.
    /// </summary>
    public enum LuaThreadStatus
    {
        LUA_YIELD = 1,
        LUA_ERRRUN = 2,
        LUA_ERRSYNTAX = 3,
        LUA_ERRMEM = 4,
        LUA_ERRERR = 5,
    }

    public static class ToLuaFlags
    {
        /// <summary>
        /// The two flags are separate bits (1 and 2), so they can be combined with bitwise OR.
        /// </summary>
        public const int INDEX_ERROR = 1;

        public const int USE_INT64 = 2;
    }

    public enum EventOp
    {
        None = 0,
        Add = 1,
        Sub = 2,
    }

    public delegate void LuaHook(System.IntPtr L, ref Lua_Debug ar);
}

namespace LitJson
{
    internal enum Condition
    {
        InArray,
        InObject,
        NotAProperty,
        Property,
        Value
    }

    public delegate void ExporterFunc(object obj, JsonWriter writer);

    public delegate object ImporterFunc(object input);

    internal struct PropertyMetadata
    {
        public System.Reflection.MemberInfo Info;
        public bool IsField;
        public System.Type Type;
    }

    public delegate IJsonWrapper WrapperFactory();
}

namespace LuaFramework
{
    public interface ITimerBehaviour
    {
        void TimerUpdate();
        bool IsDiscard();
        void OnDestory();
    }

    internal struct LuaCallBack
    {
        /// <summary>
        /// Only holds a Lua table and a Lua function side by side.
        /// </summary>
        public LuaInterface.LuaTable table;
        public LuaInterface.LuaFunction func;
    }

    public enum ViewStackIndex

    {
        StackBottom,
        StackNormal,
        StackTop
    }

    public enum ViewType
    {
        TypeNormal,
        TypeFullScreen,
        TypeModel,
        TypeModelStay
    }
}

namespace CoreSystem
{
    public enum ChapterEnum
    {
        condition = 0x00,
        condition1 = 0x01,
        condition2 = 0x02,
        condition3 = 0x03,
        condition4 = 0x04,
        condition5 = 0x05,
        condition6 = 0x06,
        condition7 = 0x07,
    }
}
