/*
 * Base for scenario data components, providing the ready flag polled by the scenario info and a
 * generic CSV loader. CreateEntriesFromCSV builds one T per row dictionary and appends it to the
 * list. It matches each column header to a public field of that name by reflection and parses int,
 * float, bool and string values. Unknown headers and fields of other types are passed to the
 * optional custom setter.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System;

namespace Headliner
{
	public class CMScenarioDataBase : MonoBehaviour
	{
		// Members --------------------------------------------------------
		protected bool _IsReady = false;


		// Accessors  ------------------------------------------------------
		public bool IsReady													{ get { return _IsReady; }}


		// Methods --------------------------------------------------------
		public delegate bool LoadEntriesFromCSV_CustomDelegate<T>(T inEntry, string inKey, string inValue);
		protected void CreateEntriesFromCSV<T>(Dictionary<string, string>[] inData, List<T> ioEntries, LoadEntriesFromCSV_CustomDelegate<T> inCustomSetter = null, string inAutoIDPrefix = null) where T : new()
		{
			// Iterate rows of CSV
			int row = 0;
			foreach (Dictionary<string, string> rowValues in inData)
			{
				T entry = new T();
				// The entry is added before its fields are set, so a row whose values all fail
				// still yields an entry with default values.
				ioEntries.Add(entry);

				foreach (string key in rowValues.Keys)
				{
					FieldInfo field = entry.GetType().GetField(key);
					if (field == null)
					{
						// An unknown column goes to the custom setter first; it is logged once
						// only if there is no setter or the setter returns false.
						if (inCustomSetter == null || !inCustomSetter(entry, key, rowValues[key]))
							K.Log.ErrorOnce("" + entry.GetType().Name + " does not have a field defined in CSV: " + key);
						continue;
					}

					if (field.FieldType == typeof(int))
					{
						int ival = 0;
						// A failed parse leaves the field at its default; unlike the float branch,
						// this parse uses the current culture.
						if ( int.TryParse(rowValues[key], out ival))
						{
							field.SetValue(entry, ival);
						}
					}
					
					// Float
					else if (field.FieldType == typeof(float))
					{
						float fval = 0;
						// Invariant culture makes "1.5" parse the same whatever the machine
						// locale.
						if (float.TryParse(rowValues[key], NumberStyles.Float, CultureInfo.InvariantCulture, out fval))
						{
							field.SetValue(entry, fval);
						}
					}
					
					// Bool
					else if (field.FieldType == typeof(bool))
					{
						// Error if empty
						if (string.IsNullOrEmpty(rowValues[key]) || string.IsNullOrEmpty(rowValues[key].Trim()))
						{
							// The ID in the error prefers an "_ID" column, then "ID", else
							// "NO_ID".
							string entry_id = (rowValues.ContainsKey("_ID")? rowValues["_ID"] : (rowValues.ContainsKey("ID")? rowValues["ID"] : "NO_ID"));
							K.Log.Error("CMScenarioData: " + typeof(T).ToString() + " Entry [" + entry_id + "] at row [" + row + "] has empty BOOL field " + key);
							continue;
						}
						else
						{
							bool bval = false;
							string valCheck = rowValues[key].Trim().ToLower();
							// Case-insensitive: "0" and "false" give false, and any other text
							// such as "yes" or "2" gives true.
							if (string.IsNullOrEmpty(valCheck) || valCheck == "0" || valCheck == "false")
								bval = false;
							else
								bval = true;

							field.SetValue(entry, bval);
						}
					}

					// String
					else if (field.FieldType == typeof(string))
					{
						field.SetValue(entry, rowValues[key]);
					}

					else if (inCustomSetter != null)
					{
						// The setter's return value is ignored here, so a field of an unhandled
						// type that the setter rejects stays at its default without a log.
						inCustomSetter(entry, key, rowValues[key]);
					}
				}

				// Next Row!
				row++;
			}
		}
	}
}
