using System;
using Sticky.Utils.NodeCore;
using UnityEngine;

namespace Sticky.Utils.Flow
{
	/// <summary>
	/// The flow layer that shows the popups of these identifiers in one theme.
	/// </summary>
	[Serializable]
	public class PopupConfiguration : IPopupConfiguration
	{
		[SerializeField]
		private string[] identifiers;
		[SerializeField]
		private string themeID;
		[SerializeField]
		private StateMachineData flowLayer;

		public string[] Identifiers { get { return identifiers; } }

		public string ThemeID { get { return themeID; } }

		public StateMachineData FlowLayer { get { return flowLayer; } }
	}
}
