/*
 * Binds a panel's serialized components and objects into its Lua table by name. It then copies the
 * message names listed in that table's messages array and calls InitMessage.
 */
using UnityEngine;
using LuaInterface;

namespace LuaFramework
{
    public class LuaPanel : LuaBehaviour
    {
        #region 初始化
		///<summary>
		///注册Lua接口
		///此方法已继承改写，传入参数为table
		///</summary>
        public void Initiate(LuaTable table)
        {
            this.table_ = table;

            // If both lists are null, an error is logged and the method returns before any
            // messages are read.
            if(compnts == null && objs == null)
			{
				Debug.LogError("此脚本似乎没有任何作用,请移除!" + this.gameObject);
                return;
			}
			else
			{
				foreach(var com in compnts)
				{
					if(com.key != string.Empty)
					{
						table_[com.key] = com.cpnt;
					}
					else
					{
						string key = com.cpnt.name;
						// Instantiated objects get a "(Clone)" suffix, so "Button(Clone)" is keyed
						// as "Button".
						if(key.IndexOf("(Clone)") > -1)
						{
							key = key.Replace("(Clone)",string.Empty);
						}
						table_[key] = com.cpnt;
					}
				}
				
				foreach(var obj in objs)
				{
					// An empty name falls back to the object's own name, and no clone suffix is
					// removed there.
					if(obj.name != string.Empty)
					{
						table_[obj.name] = obj.obj;
					}
					else
					{
						table_[obj.obj.name] = obj.obj;
					}
				}
			}

			// Lua arrays are 1-based. Each entry is added before InitMessage runs; a table with no
			// messages adds none.
			LuaTable messages = this.table_["messages"] as LuaTable;
			for(int i=1;messages != null && i<=messages.Length;i++)
			{  
				this.m_messageList.Add(messages[i].ToString());
				Debug.Log("add Message " + messages[i].ToString());
			}  
			InitMessage();
        #endregion
        }
	}
}
