// Stand-in for the UnityScript runtime (UnityScript.Lang): the dynamic Array and the UnityBuiltins parse functions.
using System;
using System.Collections.Generic;
using System.Globalization;
using Boo.Lang.Runtime;

namespace UnityScript.Lang
{
	/// <summary>UnityScript's growable untyped array.</summary>
	public class Array
	{
		readonly List<object> items = new List<object>();

		/// <summary>Appends value; returns the new length.</summary>
		public int Push(object value)
		{
			items.Add(value);
			return items.Count;
		}

		public void Add(object value) { items.Add(value); }

		/// <summary>A new typed array of the elements, each converted to elementType.</summary>
		public System.Array ToBuiltin(Type elementType)
		{
			System.Array result = System.Array.CreateInstance(elementType, items.Count);
			for (int i = 0; i < items.Count; i++) result.SetValue(RuntimeServices.Coerce(items[i], elementType), i);
			return result;
		}
	}

	public static class UnityBuiltins
	{
		/// <summary>The number in the text, read with the invariant culture (throws on text that is not a number).</summary>
		public static float parseFloat(string value)
		{
			return float.Parse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
		}
	}
}
