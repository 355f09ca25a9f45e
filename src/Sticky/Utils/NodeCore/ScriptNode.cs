using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sticky.Utils.NodeCore
{
	/// <summary>
	/// A rule or an action in a state machine's data: the full name of its class and the values of its serialized
	/// fields. Each Create makes a new object, so every layer that runs the data has its own.
	/// </summary>
	[Serializable]
	public class ScriptNode
	{
		public string type;
		public Dictionary<string, object> fields;

		public T Create<T>() where T : class
		{
			Type scriptType = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(type)).FirstOrDefault(t => t != null);
			if (scriptType == null)
			{
				throw new ArgumentException("No class named " + type);
			}
			T script = (T)Activator.CreateInstance(scriptType, true);
			if (fields != null)
			{
				JsonUtility.FromJsonOverwrite(JsonUtility.ToJson(fields), script);
			}
			return script;
		}
	}
}
