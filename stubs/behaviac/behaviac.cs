// Stand-in for behaviac (behaviour trees): Agent runs a tree file from Workspace.FilePath, calling the agent's methods by name.
//
// Tree file: <Workspace.FilePath>/<tree name>.xml (a relative FilePath is taken from the project
// folder, the one that holds Assets), e.g.
//   <behavior name="EnemyNewBT" agenttype="EnemyAgent">
//     <Selector> ... </Selector>
//   </behavior>
// Nodes:
//   <Action method="Name" args="1.5,true"/>  calls the agent's method Name with the literal args
//                                           (comma separated). A bool result gives success or
//                                           failure, a status enum gives the status its name ends
//                                           with (SUCCESS, FAILURE, RUNNING), void gives success.
//   <Condition method="Name"/>              the same as Action (for methods that only test).
//   <Sequence>   runs its children in order until one fails; success when all succeed.
//   <Selector>   runs its children in order until one succeeds; failure when all fail.
//                Both resume a running child on the next tick instead of starting over.
//   <Parallel>   ticks every child on every tick (a finished child starts again): failure as soon
//                as one fails (the others are reset), success when all succeed, else running.
//   <Not>        one child; success and failure swapped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using UnityEngine;

namespace behaviac
{
	[AttributeUsage(AttributeTargets.All)]
	public class TypeMetaInfoAttribute : Attribute
	{
	}

	public class BehaviorTask
	{
	}

	public interface IProperty
	{
	}

	public interface IInstantiatedVariable
	{
	}

	public static class Debug
	{
		public static void LogWarning(object message)
		{
			UnityEngine.Debug.LogWarning(message);
		}
	}

	public class Workspace
	{
		public enum EFileFormat
		{
			EFF_xml
		}

		static Workspace instance;

		public static Workspace Instance
		{
			get
			{
				if (instance == null)
					instance = new Workspace();
				return instance;
			}
		}

		/// <summary>Folder of the tree files.</summary>
		public string FilePath { get; set; }

		public EFileFormat FileFormat { get; set; }

		public bool IsExecAgents { get; set; }

		/// <summary>
		/// Serves the behaviac designer's debugger connection; there is none here.
		/// </summary>
		public void DebugUpdate()
		{
		}

		internal string TreeFile(string treeName)
		{
			string dir = FilePath ?? "";
			if (!Path.IsPathRooted(dir))
				dir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Application.dataPath)), dir);
			return Path.Combine(dir, treeName + ".xml");
		}
	}

	public class Agent : MonoBehaviour
	{
		readonly Dictionary<string, BtNode> trees = new Dictionary<string, BtNode>();
		BtNode current;
		static Type statusType;

		/// <summary>
		/// Reads the tree file and binds its methods to this agent; false (with an error logged) when
		/// the file is missing or names a method the agent lacks.
		/// </summary>
		public bool btload(string relativePath)
		{
			if (trees.ContainsKey(relativePath))
				return true;
			string file = Workspace.Instance.TreeFile(relativePath);
			if (!File.Exists(file))
			{
				UnityEngine.Debug.LogError("behaviac: no tree file " + file);
				return false;
			}
			try
			{
				XElement root = XDocument.Load(file).Root;
				IEnumerator<XElement> first = root.Elements().GetEnumerator();
				if (!first.MoveNext())
					throw new InvalidDataException("the tree has no node");
				trees[relativePath] = BtNode.Build(first.Current, this);
				return true;
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError("behaviac: cannot load " + file + ": " + e.Message);
				return false;
			}
		}

		public void btsetcurrent(string relativePath)
		{
			BtNode tree;
			if (trees.TryGetValue(relativePath, out tree))
			{
				current = tree;
				current.Reset();
			}
			else
			{
				UnityEngine.Debug.LogError("behaviac: tree not loaded: " + relativePath);
			}
		}

		/// <summary>
		/// Ticks the current tree once; gives the game's behaviac.EBTStatus value (BT_INVALID when no
		/// tree is set).
		/// </summary>
		public dynamic btexec()
		{
			string name = "BT_INVALID";
			if (current != null)
			{
				switch (current.Tick())
				{
					case BtStatus.Success: name = "BT_SUCCESS"; break;
					case BtStatus.Failure: name = "BT_FAILURE"; break;
					default: name = "BT_RUNNING"; break;
				}
			}
			if (statusType == null)
			{
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					statusType = assembly.GetType("behaviac.EBTStatus");
					if (statusType != null)
						break;
				}
			}
			return Enum.Parse(statusType, name);
		}
	}

	enum BtStatus
	{
		Success,
		Failure,
		Running
	}

	abstract class BtNode
	{
		protected readonly List<BtNode> children = new List<BtNode>();

		public abstract BtStatus Tick();

		public virtual void Reset()
		{
			foreach (BtNode child in children)
				child.Reset();
		}

		public static BtNode Build(XElement e, Agent agent)
		{
			BtNode node;
			switch (e.Name.LocalName)
			{
				case "Sequence": node = new BtComposite(BtStatus.Success); break;
				case "Selector": node = new BtComposite(BtStatus.Failure); break;
				case "Parallel": node = new BtParallel(); break;
				case "Not": node = new BtNot(); break;
				case "Action":
				case "Condition": return new BtCall(e, agent);
				default: throw new InvalidDataException("unknown node " + e.Name.LocalName);
			}
			foreach (XElement child in e.Elements())
				node.children.Add(Build(child, agent));
			if (node.children.Count == 0 || (node is BtNot && node.children.Count != 1))
				throw new InvalidDataException(e.Name.LocalName + " has a wrong number of children");
			return node;
		}
	}

	/// <summary>
	/// Sequence (goes on while children give success) or Selector (goes on while they give failure).
	/// </summary>
	class BtComposite : BtNode
	{
		readonly BtStatus goOn;
		int index;

		public BtComposite(BtStatus goOn)
		{
			this.goOn = goOn;
		}

		public override BtStatus Tick()
		{
			for (; index < children.Count; index++)
			{
				BtStatus status = children[index].Tick();
				if (status == BtStatus.Running)
					return status;
				if (status != goOn)
				{
					Reset();
					return status;
				}
			}
			Reset();
			return goOn;
		}

		public override void Reset()
		{
			index = 0;
			base.Reset();
		}
	}

	class BtParallel : BtNode
	{
		public override BtStatus Tick()
		{
			bool allDone = true;
			foreach (BtNode child in children)
			{
				BtStatus status = child.Tick();
				if (status == BtStatus.Failure)
				{
					Reset();
					return status;
				}
				if (status == BtStatus.Running)
					allDone = false;
			}
			if (allDone)
				Reset();
			return allDone ? BtStatus.Success : BtStatus.Running;
		}
	}

	class BtNot : BtNode
	{
		public override BtStatus Tick()
		{
			BtStatus status = children[0].Tick();
			if (status == BtStatus.Success)
				return BtStatus.Failure;
			if (status == BtStatus.Failure)
				return BtStatus.Success;
			return status;
		}
	}

	class BtCall : BtNode
	{
		readonly Agent agent;
		readonly MethodInfo method;
		readonly object[] args;

		public BtCall(XElement e, Agent agent)
		{
			this.agent = agent;
			string name = (string)e.Attribute("method");
			string argText = (string)e.Attribute("args");
			string[] texts = string.IsNullOrEmpty(argText) ? new string[0] : argText.Split(',');
			foreach (MethodInfo m in agent.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (m.Name == name && m.GetParameters().Length == texts.Length)
				{
					method = m;
					break;
				}
			}
			if (method == null)
				throw new MissingMethodException(agent.GetType().Name, name);
			ParameterInfo[] parameters = method.GetParameters();
			args = new object[texts.Length];
			for (int i = 0; i < texts.Length; i++)
				args[i] = Convert.ChangeType(texts[i].Trim(), parameters[i].ParameterType, CultureInfo.InvariantCulture);
		}

		public override BtStatus Tick()
		{
			object result = method.Invoke(agent, BindingFlags.DoNotWrapExceptions, null, args, null);
			if (result == null)
				return BtStatus.Success;
			if (result is bool)
				return (bool)result ? BtStatus.Success : BtStatus.Failure;
			string text = result.ToString();
			if (text.EndsWith("RUNNING", StringComparison.OrdinalIgnoreCase))
				return BtStatus.Running;
			if (text.EndsWith("SUCCESS", StringComparison.OrdinalIgnoreCase))
				return BtStatus.Success;
			return BtStatus.Failure;
		}
	}
}
