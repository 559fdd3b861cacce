using System;
using System.Collections.Generic;
using UnityEngine;

namespace K
{
	//! GameObject helpers: look-ups by name down the hierarchy, names and messages to every object.
	//  Each one can be called as K.Unity.X(go, ...) or as go.X(...).
	public static class Unity
	{
		/// <summary>
		/// The folder of the running executable, ending with a separator.
		/// </summary>
		public static string GetExecutablePath()
		{
			return AppContext.BaseDirectory;
		}

		/// <summary>
		/// First component T below inGO (not on it), depth first, inactive objects included; with a
		/// name, only on an object of that name.
		/// </summary>
		public static T GetChildComponentRecursive<T>(this GameObject inGO, string inName = null)
		{
			foreach (Transform child in inGO.transform)
			{
				T found = GetThisOrChildComponentRecursive<T>(child.gameObject, inName);
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}

		public static T GetThisOrChildComponentRecursive<T>(this GameObject inGO, string inName = null)
		{
			if (inName == null || inGO.name == inName)
			{
				T comp = inGO.GetComponent<T>();
				if (comp != null && !comp.Equals(null))
				{
					return comp;
				}
			}
			return GetChildComponentRecursive<T>(inGO, inName);
		}

		/// <summary>
		/// Every component T below inGO (not on it), depth first, inactive objects included.
		/// </summary>
		public static List<T> GetChildComponentRecursiveAll<T>(this GameObject inGO)
		{
			List<T> found = new List<T>();
			foreach (Transform child in inGO.transform)
			{
				found.AddRange(child.GetComponents<T>());
				found.AddRange(GetChildComponentRecursiveAll<T>(child.gameObject));
			}
			return found;
		}

		public static GameObject GetGameObjectChildRecursive(this GameObject inGO, string inName)
		{
			foreach (Transform child in inGO.transform)
			{
				if (child.name == inName)
				{
					return child.gameObject;
				}
				GameObject found = GetGameObjectChildRecursive(child.gameObject, inName);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// The names from the root down to inGO, split by '/'.
		/// </summary>
		public static string GetHierarchicalName(this GameObject inGO)
		{
			if (inGO == null)
			{
				return "null";
			}
			Transform parent = inGO.transform.parent;
			return (parent == null ? string.Empty : GetHierarchicalName(parent.gameObject) + "/") + inGO.name;
		}

		/// <summary>
		/// Whether the mouse points at a collider on inGO or below it, through the main camera.
		/// </summary>
		public static bool IsMouseOverGameObject(GameObject inGO)
		{
			if (inGO == null || Camera.main == null)
			{
				return false;
			}
			foreach (RaycastHit hit in Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition)))
			{
				if (hit.collider.transform.IsChildOf(inGO.transform))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Sends the message to every root object and all below it.
		/// </summary>
		public static void BroadcastAll<T>(string inMessage, T inParam, SendMessageOptions inOptions)
		{
			foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
			{
				if (go.transform.parent == null)
				{
					go.BroadcastMessage(inMessage, inParam, inOptions);
				}
			}
		}

		public static void BroadcastAll(string inMessage, SendMessageOptions inOptions)
		{
			BroadcastAll<object>(inMessage, null, inOptions);
		}
	}
}
