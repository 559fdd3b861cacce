using Sirenix.OdinInspector;
using Sirenix.Serialization;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Headliner {

/// <summary>
/// Save slots are stored as files named slot_&lt;id&gt;.sav under persistentDataPath/saves. Each
/// file has "Name: value" header lines, then a line "DATA_START", then the serialized sections.
/// </summary>
public class CSaveGameMan : MonoBehaviour {
	// Controls Saving Serialization Format
	public DataFormat _SerializationFormat;

	/// <summary>
	/// Field names are written to and matched from the file header by reflection. Renaming a field
	/// breaks reading of existing saves.
	/// </summary>
	[Serializable]
	public class CSlotInfo {
		public string _SlotID;
		public string _Caption;
		public string _FileName;
		public string _PlayerFirstName;
		public string _PlayerLastName;
		public int _InGameDay;
		public bool _IsPlaythruCompleted;
		public string _ScenarioVersion;
		public string _EngineVersion;
		public string _Timestamp;
		/// <summary>
		/// Seconds since 1970 in UTC. It is used for sorting slots by date and picking the newest
		/// slot.
		/// </summary>
		public int _TimestampUT;
		public string _SerializedData;
	}

	// runtime loaded saveslot headers
	[ShowInInspector]
	public Dictionary<string, CSlotInfo> _SlotList = new Dictionary<string, CSlotInfo>();

	public string SaveFileContainerPath {
		get {
			return Application.persistentDataPath;
		}
	}

	public string SaveFileFolderName {
		get {
			return "saves";
		}
	}

	public string SaveFilePath {
		get {
			return System.IO.Path.Combine(this.SaveFileContainerPath, this.SaveFileFolderName);
		}
	}

	public bool HasAnySlots() {
		return _SlotList != null && _SlotList.Count > 0;
	}

	public List<CSlotInfo> GetSlotsSortedByDate() {
		List<CSlotInfo> tRet = new List<CSlotInfo>();
		foreach (string tSID in _SlotList.Keys) {
			tRet.Add(_SlotList[tSID]);
		}

		tRet.Sort(delegate (CSlotInfo c1, CSlotInfo c2) {
			// sort by newest first...
			return c2._TimestampUT.CompareTo(c1._TimestampUT);
		});

		return tRet;
	}

	/// <summary>
	/// On ties the first slot enumerated wins. Returns null when there are no slots.
	/// </summary>
	public CSlotInfo GetNewestSlot() {
		// Brute Force max manual method
		CSlotInfo tRet = null;
		foreach (string tSlotId in _SlotList.Keys) {
			CSlotInfo tSI = _SlotList[tSlotId];
			if (tRet == null || tSI._TimestampUT > tRet._TimestampUT) {
				tRet = tSI;
			}
		}
		return tRet;
	}

	public virtual void Awake() {
	}

	/// <summary>
	/// An empty list is treated as not loaded, so with no save files the folder is rescanned on
	/// every call.
	/// </summary>
	public void LoadSlotInfo(bool inForceRefresh = false) {
		if (!inForceRefresh) {
			if (_SlotList != null && _SlotList.Count > 0) {
				// reuse current info - force refresh to read again
				Log("Skipping Loading Slot Info - already loaded.");
				return;
			}
		}
		// clear current
		_SlotList = new Dictionary<string, CSlotInfo>();

		// enumerate our save file container folder
		EnsureSaveFilePathExists();

		Log("Loading Slot Info From Path: " + this.SaveFilePath);
		System.IO.DirectoryInfo tDirInfo = new System.IO.DirectoryInfo(this.SaveFilePath);
		// Enumerate Directory Content
		foreach (System.IO.FileInfo tFileInfo in tDirInfo.GetFiles()) {
			if( string.IsNullOrEmpty(tFileInfo.Name) || tFileInfo.Name == "." || tFileInfo.Name == ".." ) {
				// safety
				continue;
			}
			if( !tFileInfo.Name.EndsWith(".sav") ) {
				// not our file!
				continue;
			}

			// read it!
			string tDataContent = K.IO.ReadFromFile(tFileInfo.FullName);

			// add new save slot info from data string
			AddSlotInfoFromString(tDataContent, tFileInfo.Name);
		} // end foreach files
	}

	protected void AddSlotInfoFromString(string inString, string inFileName) {
		// decide slot header, then data content
		CSlotInfo tLoadedSlot = new CSlotInfo();
		// The marker must come after at least one header line. A file that starts with the marker,
		// or has no marker, is rejected.
		int tDataStart = inString.IndexOf("DATA_START\n");
		if (tDataStart <= 0) {
			LogError("SaveGame: Reading Save [" + inFileName + "] does not have DATA_START indicator!");
			return;
		}

		// set data string and copy loaded data
		tLoadedSlot._SerializedData = inString.Substring(tDataStart + "DATA_START\n".Length);

		// Header contains all the flat save slot data
		string[] tHeaderLines = inString.Split('\n');
		// This splits the whole file, but the loop stops at the marker line. Field values must not
		// contain a newline.
		foreach (string tLine in tHeaderLines) {
			// reached the data start?
			if (tLine.ToLower().StartsWith("data_start")) {
				// end of headers
				break;
			}

			// isn't a data start, check for another valid header line
			if (!tLine.Contains(":")) {
				LogError("SaveGame: Reading Save [" + inFileName + "] but it's header contains a line without the : delimiter: " + tLine);
			} else {
				// find first occurance of the : delimiter to split
				int tFirstColon = tLine.IndexOf(':');
				string tFieldName = tLine.Substring(0, tFirstColon).Trim();
				string tFieldValue = tLine.Substring(tFirstColon + 1).Trim();
				// try and load it into the current tLoadedSlot generic
				try {
					// see if a member variable of the called name exists, if not, skip
					FieldInfo tField = tLoadedSlot.GetType().GetField(tFieldName);
					if (tField != null) {
						// try and assign data based on the field type

						// 1. check basic types
						if (tField.FieldType == typeof(int)) {
							// Parsing uses the current culture, which is the same culture that
							// ToString used when saving.
							tField.SetValue(tLoadedSlot, int.Parse(tFieldValue));
						} else if (tField.FieldType == typeof(float)) {
							tField.SetValue(tLoadedSlot, float.Parse(tFieldValue));
						} else if (tField.FieldType == typeof(string)) {
							tField.SetValue(tLoadedSlot, tFieldValue);
						} else if (tField.FieldType == typeof(bool)) {
							tField.SetValue(tLoadedSlot, bool.Parse(tFieldValue));
						} else {
							// 2. Attempt to set the value regardless - we may get some info back
							tField.SetValue(tLoadedSlot, tFieldValue);
						}
					}
				} catch (Exception tEx) {
					// A bad line only loses that one field. Parsing continues with the next line.
					LogError("Unhandled Exception parsing header line " + tFieldName + ": " + tFieldValue + "\n" + tEx.ToString());
				}
			}
		}

		// finally, record the filename in the slot info
		tLoadedSlot._FileName = inFileName;

		// check for null slot id's - this is bad...
		if (string.IsNullOrEmpty(tLoadedSlot._SlotID)) {
			LogError("Trying load slot with NULL slot ID, skippping. Caption: " + tLoadedSlot._Caption);
		} else {
			// check for duplicates
			if (!this._SlotList.ContainsKey(tLoadedSlot._SlotID)) {
				LogExtra("> Loaded Slot: " + tLoadedSlot._SlotID + " with caption " + tLoadedSlot._Caption + ", day " + tLoadedSlot._InGameDay
					+ ", Timestamp " + tLoadedSlot._Timestamp);

				// put it into our lookup
				this._SlotList.Add(tLoadedSlot._SlotID, tLoadedSlot);
			} else {
				// duplicate!?
				LogError("Trying to load a duplicate save file for " + tLoadedSlot._SlotID + ", skipping!");
			}
		}
	}

	public void SaveGame() {
		// pull in scenario overview from scenario info
		if ((CMScenarioInfo.sInstance == null) || (CMScenarioProgress.sInstance == null)) {
			LogError("Trying to save game BUT no scenario info or progress present. Skipping.");
			return;
		}
		K.Log.Msg("Saving Game...");

		// get the instances so we don't constantly do lookups
		CMScenarioInfo tSI = CMScenarioInfo.Get();
		CMScenarioProgress tSP = CMScenarioProgress.Get();
		CMScenarioVars tSV = tSP.Vars;

		// create the new save slot record
		CSlotInfo tNewSlot = new CSlotInfo();

		// set save slot id from playthru id - always leave it in lowercase
		tNewSlot._SlotID = tSV._PlaythruID.ToLower();

		// add or update the slot's serialized data
		if (_SlotList.ContainsKey(tNewSlot._SlotID)) {
			// update the slot info with the new data
			_SlotList[tNewSlot._SlotID] = tNewSlot;
		} else {
			// add the save slot info
			_SlotList.Add(tNewSlot._SlotID, tNewSlot);
		}

		// version info
		tNewSlot._EngineVersion = CGameBuildInfo.Get().EngineVersion;
		tNewSlot._ScenarioVersion = tSI._ScenarioVersion;

		// Caption, As Set in the Scenario Data, incl. replacements
		tNewSlot._Caption = tSV.GetSaveSlotCaption();

		// player names for default naming of the new playthru
		tNewSlot._PlayerFirstName = tSV.GetSaveSlotPlayerFirstName();
		tNewSlot._PlayerLastName = tSV.GetSaveSlotPlayerLastName();

		// day, timestamps
		tNewSlot._InGameDay = tSV._CurrentDay;
		tNewSlot._IsPlaythruCompleted = tSV._IsPlaythruCompleted;
		tNewSlot._Timestamp = DateTime.Now.ToString();
		// The int cast limits this timestamp to dates before 2038.
		tNewSlot._TimestampUT = (int)(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1))).TotalSeconds;

		// Clear String content
		tNewSlot._SerializedData = string.Empty;

		// serialize scenario progress
		{
			// for all ScenarioDataState classes attached to the scenario progress scene object...
			CMScenarioDataStateBase[] tScenarioStates = tSP.GetComponents<CMScenarioDataStateBase>();
			// Each state's data is wrapped in its own start and end markers. Loading finds the
			// sections by these markers, not by order.
			foreach (CMScenarioDataStateBase tScenarioState in tScenarioStates) {
				// serialization
				string tData = string.Empty;
				SerializeScenarioData(tScenarioState, out tData);

				// append preceeding ScenarioDataState name, overall string is complete serialized data
				tNewSlot._SerializedData += tScenarioState.GetSerializedSectionName_Start() + tData + tScenarioState.GetSerializedSectionName_End();
			}

			// store the save slot...!
			SaveSlotToFile(tNewSlot);
		}
	}

	/// <summary>
	/// The slot ID goes into the filename unchanged.
	/// </summary>
	protected void SaveSlotToFile(CSlotInfo inSlotInfo) {
		// prepare the target filename for save (slot id can mostly not have illegal chars)
		inSlotInfo._FileName = "slot_" + inSlotInfo._SlotID + ".sav";

		Log("Saving to file: " + inSlotInfo._FileName);
		try {
			// generate save file data content - heading, with name: value pairs, then have data at end
			string tSaveString = string.Empty;

			// Store header fields
			foreach (FieldInfo tField in inSlotInfo.GetType().GetFields()) {
				// skip the actual serialized data
				if (tField.Name == "_SerializedData") {
					continue;
				}

				// Generate "FieldName: FieldValue\n" text
				tSaveString += tField.Name + ": " + tField.GetValue(inSlotInfo).ToString() + "\n";
			}

			// note end of header
			tSaveString += "DATA_START\n";

			// append serialized data
			tSaveString += inSlotInfo._SerializedData;

			string tFullSavePath = System.IO.Path.Combine(this.SaveFilePath, inSlotInfo._FileName);
			Log("Saving game [" + inSlotInfo._Caption + "] at slot[" + inSlotInfo._SlotID + "] to: " + tFullSavePath);
			K.IO.SaveToFile(tFullSavePath, tSaveString);
			Log("> Done!");
		} catch (Exception tEx) {
			LogError("> Unhandled Exception: " + tEx.ToString());
		}
	}

	public void LoadGameFromAnySlot() {
		// load slot headers if required
		LoadSlotInfo();

		if ((_SlotList == null) || (_SlotList.Count == 0)) {
			LogError("Trying to load SaveGame from any slot but it doesn't exist. ABORT.");
			return;
		}

		// grab a random save slot and go load that game
		foreach (string tSlotId in _SlotList.Keys) {
			LoadGameFromSlot(_SlotList[tSlotId]);
			break;
		}
	}


	public void LoadGameFromSlot(string inID) {
		// load slot headers if required
		LoadSlotInfo();

		if ((_SlotList == null) || (_SlotList.Count == 0) || !_SlotList.ContainsKey(inID)) {
			LogError("Trying to load SaveGame from ID " + inID + " but it doesn't exist. ABORT.");
			return;
		}

		CSlotInfo tSlotData = _SlotList[inID];
		LoadGameFromSlot(tSlotData);
	}

	public void LoadGameFromSlot(CSlotInfo inSlotInfo) {
		// bail if game data does not exist
		if (inSlotInfo == null) {
			LogError("Trying to load game from NULL slot.");
			return;
		}

		// pull in scenario overview from scenario info
		if ((CMScenarioInfo.sInstance == null) || (CMScenarioProgress.sInstance == null)) {
			LogError("Trying to load game BUT no scenario info or progress present. Ack!");
			return;
		}


		try {
			// get the instances so we don't constantly do lookups
			CMScenarioInfo tSI = CMScenarioInfo.Get();
			CMScenarioProgress tSP = CMScenarioProgress.Get();
			CMScenarioVars tSV = tSP.Vars;

			// output in-log some info
			Log("Loading Game [" + inSlotInfo._SlotID + "] [" + inSlotInfo._Caption + "] Day " + inSlotInfo._InGameDay + ", Timestamp: " + inSlotInfo._Timestamp);

			// Version Test
			if (inSlotInfo._EngineVersion != CGameBuildInfo.Get().EngineVersion) {
				LogWarn("> Different Engine Version " + inSlotInfo._EngineVersion + " vs. our " + CGameBuildInfo.Get());
			}
			if (inSlotInfo._ScenarioVersion != tSI._ScenarioVersion) {
				LogWarn("> Different Scenario Version " + inSlotInfo._ScenarioVersion + " vs. our " + tSI._ScenarioVersion);
			}

			// Pull in Serialize Scenario Progress state
			string tSPSerializedData = inSlotInfo._SerializedData;
			LogExtra("Serialized Data is: \n" + tSPSerializedData);

			// for all ScenarioDataState classes attached to the scenario progress scene object...
			CMScenarioDataStateBase[] tScenarioStates = tSP.GetComponents<CMScenarioDataStateBase>();
			foreach (CMScenarioDataStateBase tScenarioState in tScenarioStates) {			
				LogExtra("> Checking ScenarioDataState: " + tScenarioState.GetType().Name);

				string tSectionName = tScenarioState.GetSerializedSectionName();

				// available in the serialized data?
				int tSectionStart = tSPSerializedData.IndexOf(tScenarioState.GetSerializedSectionName_Start());
				int tSectionEnd = tSPSerializedData.IndexOf(tScenarioState.GetSerializedSectionName_End());
				if (tSectionStart == -1 || tSectionEnd == -1) {
					LogError("> Save Section for " + tSectionName + " not found! Skipping...");
					continue;
				}
				tSectionStart += tScenarioState.GetSerializedSectionName_Start().Length;
				// The first occurrence of each marker is used. Section data must not contain its
				// own end marker.
				string tSectionSerData = tSPSerializedData.Substring(tSectionStart, tSectionEnd - tSectionStart);
				DeserializeScenarioData(tScenarioState, tSectionSerData);
			}
		} catch (Exception tEx) {
			// something bad happened
			LogError("Exception thrown: " + tEx.ToString());
		}
	}

	protected void SerializeScenarioData(CMScenarioDataStateBase inObj, out string oData) {
		// will return empty string if it doesn't work
		oData = string.Empty;

		// grep the UOB's out
		List<UnityEngine.Object> tUObjects = new List<UnityEngine.Object>();
		string tData = string.Empty;		// initial data alloc

		// Use OdinSerializer Jam just to see if it saves UnityObj refs or not.
		UnitySerializationUtility.SerializeUnityObject(inObj, ref tData, ref tUObjects, GetSerializationFormat());
		oData = tData;

		LogExtra(">>> Serialized " + inObj.GetType().Name + " with " + tUObjects.Count + " UOBs, data:\n" + tData);
	}

	protected void DeserializeScenarioData(CMScenarioDataStateBase inObj, string inData) {
		LogExtra(">>> Deserializing " + inObj.GetType().Name + " from data:\n" + inData);

		// grep the UOB's out
		List<UnityEngine.Object> tUObjects = new List<UnityEngine.Object>();

		// Use OdinSerializer Jam just to see if it saves UnityObj refs or not.
		UnitySerializationUtility.DeserializeUnityObject(inObj, ref inData, ref tUObjects, GetSerializationFormat());
		LogExtra(">>> UOBs: " + tUObjects.Count);
	}

	protected DataFormat GetSerializationFormat() {
		return _SerializationFormat;
	}

	/// <summary>
	/// The in-memory entry is removed even when the file deletion fails.
	/// </summary>
	public void DeleteSlot(string inSlotID) {
		// bail if we don't have it as slot element
		if (!_SlotList.ContainsKey(inSlotID)) {
			LogError("Trying to delete slot that doesn't exist: " + inSlotID);
			return;
		}
		Log("Deleting Save Slot: " + inSlotID);

		// Get the delete target
		CSlotInfo tDelSlot = _SlotList[inSlotID];
		string tDelTarget = System.IO.Path.Combine(this.SaveFilePath, tDelSlot._FileName);

		Log("> Deleting file: " + tDelTarget);

		try {
			// delete the save file
			K.IO.DeleteFile(tDelTarget);
		} catch (Exception tEx) {
			LogError("> Unhandled exception: " + tEx.ToString());
		}

		// remove the data from the header
		_SlotList.Remove(inSlotID);
	}

	protected void EnsureSaveFilePathExists() {
		// Make sure folder exists
		if (!System.IO.Directory.Exists(this.SaveFilePath)) {
			// create
			K.Log.Msg("SaveGameMan: Creating Save Directory...");
			System.IO.Directory.CreateDirectory(this.SaveFilePath);
		}
	}

	#region Logging
	protected void Log(string inText) {
		K.Log.Msg("SaveGameMan: " + inText);
	}
	protected void LogError(string inText) {
		K.Log.Error("SaveGameMan: " + inText);
	}
	protected void LogWarn(string inText) {
		K.Log.Warn("SaveGameMan: " + inText);
	}
	protected void LogExtra(string inText) {
		// Serialized data can be large, so it is logged only when the config flag is enabled.
		if (Globals.sCfg.GetBool("SAVEGAME.LogExtraInfo", false)) {
			K.Log.Msg("SaveGameMan: " + inText);
		}
	}
	#endregion Logging
}

}
