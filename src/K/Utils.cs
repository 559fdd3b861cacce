using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace K
{
	//! Small general helpers: random picks, array printing, reflection and renderer tweaks.
	public static class Utils
	{
		/// <summary>
		/// Random element, or default when the array is null or empty.
		/// </summary>
		public static T ArrayRandomElement<T>(this T[] inArray)
		{
			if (inArray == null || inArray.Length == 0)
			{
				return default(T);
			}
			return inArray[UnityEngine.Random.Range(0, inArray.Length)];
		}

		public static T ArrayRandomElement<T>(this List<T> inList)
		{
			if (inList == null || inList.Count == 0)
			{
				return default(T);
			}
			return inList[UnityEngine.Random.Range(0, inList.Count)];
		}

		/// <summary>
		/// Elements joined with inSeparator; a null array gives an empty string.
		/// </summary>
		public static string ArrayToStr<T>(this T[] inArray, string inSeparator = ", ")
		{
			if (inArray == null)
			{
				return string.Empty;
			}
			return string.Join(inSeparator, inArray);
		}

		public static bool ArrayContains<T>(this T[] inArray, T inValue)
		{
			return inArray != null && System.Array.IndexOf(inArray, inValue) >= 0;
		}

		/// <summary>
		/// Parses inValue as the enum type of inField and stores it on inObject; an unknown name
		/// is logged and leaves the field unchanged.
		/// </summary>
		public static void SetEnumFromString<T>(T inObject, FieldInfo inField, string inValue, bool inIgnoreCase) where T : class
		{
			if (inObject == null || inField == null || !inField.FieldType.IsEnum)
			{
				Log.Error("Utils.SetEnumFromString: needs an object and an enum field (" + (inField != null ? inField.Name : "null") + ")");
				return;
			}

			object _Value;
			try
			{
				_Value = Enum.Parse(inField.FieldType, (inValue ?? string.Empty).Trim(), inIgnoreCase);
			}
			catch (ArgumentException)
			{
				Log.Error("Utils.SetEnumFromString: [" + inValue + "] is not a value of " + inField.FieldType.Name + " for field " + inField.Name);
				return;
			}
			inField.SetValue(inObject, _Value);
		}

		public static void SetSpriteRendererAlpha(SpriteRenderer inRenderer, float inAlpha)
		{
			if (inRenderer == null)
			{
				return;
			}
			Color _Color = inRenderer.color;
			_Color.a = inAlpha;
			inRenderer.color = _Color;
		}
	}
}
