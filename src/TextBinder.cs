/*
 * Replaces a UI Text's content at start with the string that a Lua module's GetLang returns for
 * textID. The manager and the module table are static, so once loaded they are shared by every
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;

using LuaInterface;
using LuaFramework;

public class TextBinder : MonoBehaviour
{
	public Text text;
	public string textID;
	static private LuaTable luaStringBinder = null;
	static private LuaManager luaManager = null;

	void Start()
	{
		if (luaManager == null) { luaManager = AppFacade.Instance.GetManager<LuaManager>("LuaManager"); }
		// If no manager is found, the Text is left unchanged.
		if (luaManager == null) { return; }

		if (luaStringBinder == null) 
		{	
			Debug.Log("luaStringBinder == null");
			object[] returnValue = luaManager.CallFunction("require", "util.LuaStringBinder");
			if (returnValue != null)
			{
				luaStringBinder = returnValue[0] as LuaTable;
			}
		}

		// Falls back to the Text on this object when none was assigned.
		ResetText();

		if (text != null && luaStringBinder != null)
		{
			LuaFunction func = luaStringBinder["GetLang"] as LuaFunction;
			if (func != null)
			{
				// The module table is passed as the first argument, as a Lua method call expects.
				object[] returnValue = func.Call(luaStringBinder, textID);
				if (returnValue != null && returnValue[0] != null)
				{
					text.text = returnValue[0] as string;
				}
			}
		}
	}

	public void ResetText()
	{
		if (text == null)
		{
			text = GetComponent<Text>();
		}
	}
}
