/*
 * Serializable language name and alias pair, plus an empty marker property attribute.
 */
using UnityEngine;
using System;

namespace Lean.Localization
{
	[Serializable]
	public class LeanCulture
	{
		public string Language;
		public string Alias;
	}

	public class LeanLanguageNameAttribute : PropertyAttribute
	{
	}
}
