/*
 * Declares the localization vocabulary: a generic read-only localized value, the supported
 * languages and the countries. Unknown comes first in both enums, so it is the zero default for
 * each.
 */
using System.Xml.Serialization;
using Sticky;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Sticky.GameLocalizer
{
	public interface LocalizedItem<T>{
		T Value{ get; }
	}

	/// <summary>
	/// Members take implicit values by position, so inserting one shifts the number of every member
	/// after it.
	/// </summary>
	public enum Language
	{
		Unknown,
		Chinese,
		Dutch,
		English,
		French,
		German,
		Portuguese,
		Russian,
		Spanish,
		Thai,
		Hungarian,
		Japanese,
		Greek,
		Finnish,
		Italian,
		Danish,
		Czech,
		Korean,
		Romanian,
		Norwegian,
		Swedish,
		Polish,
		Turkish,
		Galician,
		Base
	}

	public enum Country
	{
		Unknown,
		USA,
		HongKong,
		Belgium,
		Germany,
		Brazil,
		Russia,
		Spain,
		Thailand,
		Hungary,
		Japan,
		Netherlands,
		Greece,
		Finland,
		Italy,
		LatinAmerica,
		Denmark,
		CzechRepublic,
		Korea,
		Romania,
		Norway,
		Sweden,
		Poland,
		Turkey,
		Australia,
		Taiwan,
		Mexico,
		NewZealand,
		GreatBritain,
		France,
		Portugal,
		India,
		China,
		Colombia,
		Chile,
		Argentina
	}
}
