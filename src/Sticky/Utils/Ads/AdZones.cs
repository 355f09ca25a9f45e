/*
 * Defines five public string constants used as ad zone names; the class holds no state or methods.
 */
using UnityEngine;

namespace Sticky.Utils.Ads
{
	public class AdZones
	{
		/// <summary>
		/// The value here is MAIN_MENU, shorter than the constant's own name.
		/// </summary>
		public const string MAIN_MENU_BANNER = "MAIN_MENU";
		public const string COIN_DOUBLER = "COIN_DOUBLER";
		public const string GACHAPON = "GACHAPON";
		public const string POST_RESULT_SCREEN = "POST_RESULT_SCREEN";
		public const string NONE="NONE";
	}

}
