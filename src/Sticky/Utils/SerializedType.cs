using System;
using UnityEngine;

namespace Sticky.Utils
{
	/// <summary>
	/// A type chosen in the inspector, kept by its full name.
	/// </summary>
	[Serializable]
	public class SerializedType
	{
		[SerializeField] private string fullName;

		public string FullName
		{
			get { return fullName; }
		}

		public static implicit operator Type(SerializedType serializedType)
		{
			return Type.GetType(serializedType.fullName);
		}
	}
}
