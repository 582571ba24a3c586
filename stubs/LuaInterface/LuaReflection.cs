// Stand-in for the wrap classes ToLua's generator writes (LuaInterface): RegType binds a C# type by reflection.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using KeraLua;

namespace LuaInterface
{
    public partial class LuaState
    {
        const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.FlattenHierarchy;
        readonly Dictionary<Type, int> reflectMetaRefs = new Dictionary<Type, int>();

        /// <summary>
        /// Registers the type in the open module as a table of its name: its static methods,
        /// properties and fields, and New for its constructors. Its instances go to Lua as userdata
        /// with the same members: `obj:Method(...)`, `obj.property`. Overloads are picked by the
        /// count and types of the arguments; a call no overload takes is a Lua error.
        /// </summary>
        public void RegType(Type type)
        {
            OpenTable(regStack.Peek().Key, type.Name);
            int table = L.GetTop();
            L.RawGetInteger(LuaRegistry.Index, TypeMeta(L, type, table));
            L.SetMetaTable(table);
            L.Pop(1);
        }

        // The metatable of the type's members, held in the table at index (0: a new table); made
        // once per type.
        int TypeMeta(Lua lua, Type type, int table)
        {
            int meta;
            if (reflectMetaRefs.TryGetValue(type, out meta))
            {
                return meta;
            }
            int top = lua.GetTop();
            if (table == 0)
            {
                lua.NewTable();
                table = lua.GetTop();
            }
            lua.RawGetInteger(LuaRegistry.Index, newTypeRef);
            lua.PushCopy(table);
            lua.Call(1, 1);
            int mt = lua.GetTop();
            Dictionary<string, List<MethodBase>> methods = new Dictionary<string, List<MethodBase>>();
            foreach (MethodBase m in type.GetMethods(Members))
            {
                if (!m.ContainsGenericParameters) Add(methods, m.Name, m);
            }
            foreach (ConstructorInfo c in type.GetConstructors())
            {
                Add(methods, "New", c);
            }
            foreach (KeyValuePair<string, List<MethodBase>> kv in methods)
            {
                MethodBase[] overloads = kv.Value.ToArray();
                PushFunction(lua, p => Invoke(p, overloads));
                lua.SetField(table, kv.Key);
            }
            lua.GetField(mt, ".get");
            lua.GetField(mt, ".set");
            HashSet<string> done = new HashSet<string>();
            foreach (MemberInfo m in type.GetMembers(Members))
            {
                PropertyInfo pi = m as PropertyInfo;
                FieldInfo fi = m as FieldInfo;
                // Indexers are skipped here. ToLua's generated wraps expose them to Lua as this.
                if (pi == null && fi == null || pi != null && pi.GetIndexParameters().Length > 0 || !done.Add(m.Name))
                {
                    continue;
                }
                Type vt = pi != null ? pi.PropertyType : fi.FieldType;
                bool isStatic = pi != null ? (pi.GetMethod ?? pi.SetMethod).IsStatic : fi.IsStatic;
                if (pi == null || pi.GetMethod != null && pi.GetMethod.IsPublic)
                {
                    PushFunction(lua, p => Get(p, isStatic ? null : Self(p, type), pi, fi));
                    lua.SetField(mt + 1, m.Name);
                }
                if (pi != null ? pi.SetMethod != null && pi.SetMethod.IsPublic : !fi.IsInitOnly && !fi.IsLiteral)
                {
                    PushFunction(lua, p => Set(p, isStatic ? null : Self(p, type), pi, fi, vt));
                    lua.SetField(mt + 2, m.Name);
                }
            }
            lua.PushCopy(mt);
            meta = lua.Ref(LuaRegistry.Index);
            reflectMetaRefs[type] = meta;
            lua.SetTop(top);
            return meta;
        }

        static void Add(Dictionary<string, List<MethodBase>> methods, string name, MethodBase m)
        {
            List<MethodBase> list;
            if (!methods.TryGetValue(name, out list)) methods[name] = list = new List<MethodBase>();
            list.Add(m);
        }

        void PushFunction(Lua lua, LuaCSFunction func)
        {
            lua.RawGetInteger(LuaRegistry.Index, wrapRef);
            lua.PushCFunction(Trampoline(func));
            lua.Call(1, 1);
        }

        object Self(IntPtr p, Type type)
        {
            object o = ToObject(Lua.FromIntPtr(p), 1);
            if (!type.IsInstanceOfType(o))
            {
                throw new LuaException(type.FullName + " expected, got " + (o != null ? o.GetType().FullName : Lua.FromIntPtr(p).TypeName(1)));
            }
            return o;
        }

        int Get(IntPtr p, object self, PropertyInfo pi, FieldInfo fi)
        {
            PushVar(Lua.FromIntPtr(p), pi != null ? pi.GetValue(self) : fi.GetValue(self));
            return 1;
        }

        int Set(IntPtr p, object self, PropertyInfo pi, FieldInfo fi, Type type)
        {
            bool ok;
            object value = ToType(Lua.FromIntPtr(p), 2, type, out ok);
            if (!ok)
            {
                throw new LuaException(string.Format("{0} expected, got {1}", type.FullName, Lua.FromIntPtr(p).TypeName(2)));
            }
            if (pi != null) pi.SetValue(self, value); else fi.SetValue(self, value);
            return 0;
        }

        // Calls the first overload the arguments fit: an instance method takes self as argument 1.
        int Invoke(IntPtr p, MethodBase[] overloads)
        {
            Lua lua = Lua.FromIntPtr(p);
            int n = lua.GetTop();
            foreach (MethodBase m in overloads)
            {
                int first = m.IsStatic || m.IsConstructor ? 1 : 2;
                object self = first == 2 ? ToObject(lua, 1) : null;
                ParameterInfo[] ps = m.GetParameters();
                int given = n - first + 1;
                if (first == 2 && !m.DeclaringType.IsInstanceOfType(self) || given > ps.Length || given < 0 || given < ps.Length && !ps[given].IsOptional)
                {
                    continue;
                }
                object[] args = new object[ps.Length];
                bool ok = true;
                for (int i = 0; i < ps.Length && ok; i++)
                {
                    args[i] = i < given ? ToType(lua, first + i, ps[i].ParameterType, out ok) : ps[i].DefaultValue;
                }
                if (!ok)
                {
                    continue;
                }
                object result = m.IsConstructor ? ((ConstructorInfo)m).Invoke(BindingFlags.DoNotWrapExceptions, null, args, null) : m.Invoke(self, BindingFlags.DoNotWrapExceptions, null, args, null);
                if (m is MethodInfo && ((MethodInfo)m).ReturnType == typeof(void))
                {
                    return 0;
                }
                PushVar(lua, result);
                return 1;
            }
            throw new LuaException(string.Format("no overload of {0}.{1} takes these arguments", overloads[0].DeclaringType.Name, overloads[0].Name));
        }

        /// <summary>
        /// The Lua value at index as the type: numbers to any number type (truncated to whole
        /// numbers) or enum, strings (a type's name for System.Type), booleans, functions to
        /// LuaFunction or a delegate, tables to LuaTable or an array, C# objects of the type, nil to null.
        /// </summary>
        internal object ToType(Lua lua, int index, Type type, out bool ok)
        {
            ok = true;
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            LuaType lt = lua.Type(index);
            if (t == typeof(object) && lt != LuaType.Nil)
            {
                return ToVar(lua, index);
            }
            switch (lt)
            {
                case LuaType.Nil:
                    ok = !type.IsValueType || t != type;
                    return null;
                case LuaType.Number:
                    double d = lua.ToNumber(index);
                    if (t.IsEnum) return Enum.ToObject(t, (long)d);
                    if (t == typeof(float) || t == typeof(double) || t == typeof(decimal)) return Convert.ChangeType(d, t);
                    if (t.IsPrimitive && t != typeof(bool) && t != typeof(char) && t != typeof(IntPtr)) return Convert.ChangeType(Math.Truncate(d), t);
                    break;
                case LuaType.String:
                    if (t == typeof(string)) return lua.ToString(index, false);
                    Type named = t == typeof(Type) ? UnityEngine.Views.FindType(lua.ToString(index, false)) : null;
                    if (named != null) return named;
                    break;
                case LuaType.Boolean:
                    if (t == typeof(bool)) return lua.ToBoolean(index);
                    break;
                case LuaType.Function:
                    if (t == typeof(LuaFunction)) return ToVar(lua, index);
                    // Any delegate type is built here straight from the Lua function. ToLua builds
                    // only the types registered in its DelegateFactory.
                    if (typeof(Delegate).IsAssignableFrom(t) && t != typeof(Delegate) && t != typeof(MulticastDelegate)) return ToDelegate(t, (LuaFunction)ToVar(lua, index));
                    break;
                case LuaType.Table:
                    if (t == typeof(LuaTable)) return ToVar(lua, index);
                    if (!t.IsArray || t.GetArrayRank() != 1) break;
                    Array a = Array.CreateInstance(t.GetElementType(), (int)lua.RawLen(index));
                    for (int i = 0; i < a.Length && ok; i++)
                    {
                        lua.RawGetInteger(index, i + 1);
                        a.SetValue(ToType(lua, lua.GetTop(), t.GetElementType(), out ok), i);
                        lua.Pop(1);
                    }
                    if (ok) return a;
                    break;
                case LuaType.UserData:
                    object o = ToObject(lua, index);
                    if (t.IsInstanceOfType(o)) return o;
                    break;
            }
            ok = false;
            return null;
        }

        // A delegate of the type that calls the Lua function with its arguments and returns its
        // first result.
        static Delegate ToDelegate(Type type, LuaFunction func)
        {
            MethodInfo invoke = type.GetMethod("Invoke");
            ParameterExpression[] ps = Array.ConvertAll(invoke.GetParameters(), p => Expression.Parameter(p.ParameterType, p.Name));
            Expression call = Expression.Call(Expression.Constant(func), typeof(LuaFunction).GetMethod("Call"),
                Expression.NewArrayInit(typeof(object), Array.ConvertAll(ps, p => (Expression)Expression.Convert(p, typeof(object)))));
            if (invoke.ReturnType != typeof(void))
            {
                call = Expression.Call(typeof(LuaState).GetMethod("FirstResult", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(invoke.ReturnType), call);
            }
            return Expression.Lambda(type, call, ps).Compile();
        }

        static T FirstResult<T>(object[] results)
        {
            object r = results != null ? results[0] : null;
            return r == null ? default(T) : r is T ? (T)r : (T)Convert.ChangeType(r, typeof(T));
        }
    }
}
