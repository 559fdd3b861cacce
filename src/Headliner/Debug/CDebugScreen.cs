/*
 * Builds a debug screen listing every public field of the scenario vars as an editable control,
 * and writes edits back on close or scene jump. Start clones a checkbox template for bool fields,
 * a dropdown of names for enums, and a text input for everything else. Each clone goes under the
 * content container and is recorded with its field in _ScenarioVarUIFields. SaveScenarioVars walks
 * that list and converts each control back to the field's type; types it has no case for are shown
 * but never written. Each frame also refreshes a text dump of the persistent data.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Headliner.Debug
{
	public class CDebugScreen : MonoBehaviour {

		public Dropdown			_SceneSelector;

		[Header("Scenario Vars")]
		
		protected CMScenarioVars _ScenarioVars;
		
		public GameObject _ContentContainer;
		public Text _txtPersistentData;
	
		[Header("Templates")]
		public Text _tplControlCaption;
		public Graphic _tplTextArea;
		public Graphic _tplCheckbox;
		public Graphic _tplDropdown;
	
		/// <summary>
		/// Pairs a reflected field with the control created for it, so saving knows which control
		/// to read back.
		/// </summary>
		protected class CScenarioVarField
		{
			public FieldInfo	_FieldInfo;
			public Selectable	_UIElement;

			public CScenarioVarField(FieldInfo inField, Selectable inUI)
			{
				_FieldInfo = inField;
				_UIElement = inUI;
			}
		}
		protected List<CScenarioVarField> _ScenarioVarUIFields = new List<CScenarioVarField> ();
		
		// Use this for initialization
		public void Start () {
			_ScenarioVars = CMScenarioProgress.Get().Vars;
		
			// Without scenario vars, no controls are created and the list stays empty, so saving
			// does nothing.
			if(_ScenarioVars == null)
			{
			   return;
			}
		
			_ScenarioVarUIFields = new List<CScenarioVarField>();
			Type varsType = _ScenarioVars.GetType();                

			// GetFields with no flags returns only public fields, instance and static.
			FieldInfo[] vars = varsType.GetFields();
		
			foreach(var field in vars)
			{
				if(field.FieldType == typeof(bool))
				{
					AddCheckbox(field);
				}
				else if(field.FieldType.IsEnum)
				{
					AddDropdown(field);
				}
				else // fallback to standard string display
				{
					AddTextArea(field);
				}
			}
		}
		
		// Update is called once per frame
		void Update () {
			if(_txtPersistentData)
			{
				_txtPersistentData.text = "<b>PersistentData:</b>\n"
				+ CPersistentData.Get().GetLogString("> ");
			}
		}
		
		public void CloseScreen()
		{
			// Edits are read back before the screen and its controls are destroyed.
			SaveScenarioVars();
			Destroy(gameObject);
		}

		public void JumpToScene()
		{
			if(_SceneSelector)
			{
				SaveScenarioVars();

				// The scene name is the selected option's display text, so the options must be
				// loadable scene names.
				string sceneName = _SceneSelector.options[_SceneSelector.value].text;

				K.Log.Msg("Jumping to "+sceneName);
				SceneManager.LoadScene(sceneName);
				Destroy(gameObject);
			}
		}

		public void SaveScenarioVars()
		{
			foreach(var uiField in _ScenarioVarUIFields)
			{
				FieldInfo field = uiField._FieldInfo;
				Selectable ui = uiField._UIElement;
			
				if(field.FieldType == typeof(bool))
				{
					// The casts match the controls Start created per type: a Toggle for bool, a
					// Dropdown for enums, and an InputField otherwise.
					field.SetValue(_ScenarioVars, ((Toggle)ui).isOn);
				}
				else if(field.FieldType == typeof(string))
				{
					field.SetValue(_ScenarioVars, ((InputField)ui).text);
				}
				else if(field.FieldType == typeof(int))
				{
					// Empty or non-numeric text keeps the var's current value.
					int ival;
					if(int.TryParse(((InputField)ui).text, out ival))
						field.SetValue(_ScenarioVars, ival);
				}
				else if(field.FieldType == typeof(float))
				{
					float fval;
					if(float.TryParse(((InputField)ui).text, out fval))
						field.SetValue(_ScenarioVars, fval);
				}
				else if(field.FieldType.IsEnum)
				{
					Dropdown dropdown = (Dropdown)ui;
					// The option texts are the enum names written by AddDropdown, so Enum.Parse
					// maps the selection back to a value.
					field.SetValue(_ScenarioVars, Enum.Parse(field.FieldType, dropdown.options[dropdown.value].text));
				}
			}
		}
		
		public void ResetPersistentData()
		{
			CPersistentData.Get().ResetData(true);
		}
		
		public void ClearAchievements()
		{
			CAchievements.ClearAllAchievements ();
		}
		
		/////////////////////////////////////
		// UI Elements
		/////////////////////////////////////
		
		
		protected void AddTextArea(FieldInfo inField)
		{
			GameObject frameGO = 
				GameObject.Instantiate(_tplTextArea.gameObject);
			// Each clone is activated explicitly, so the template itself can stay hidden.
			frameGO.SetActive(true);
			frameGO.transform.SetParent(_ContentContainer.transform);
			
			Text label = K.Unity.GetChildComponentRecursive<Text>(frameGO, "Label");
			InputField input = K.Unity.GetChildComponentRecursive<InputField>(frameGO, "Value");
			
			label.text = inField.Name;
			// Numbers are shown with ToString in the current culture and read back in
			// SaveScenarioVars with TryParse.
			input.text = inField.GetValue(_ScenarioVars).ToString();
			
			_ScenarioVarUIFields.Add( new CScenarioVarField(inField, input) );
		}
		
		
		protected void AddCheckbox(FieldInfo inField)
		{
			GameObject frameGO = 
				GameObject.Instantiate(_tplCheckbox.gameObject);
			frameGO.SetActive(true);
			frameGO.transform.SetParent(_ContentContainer.transform);
			
			Text label = K.Unity.GetChildComponentRecursive<Text>(frameGO, "Label");
			Toggle toggle = K.Unity.GetChildComponentRecursive<Toggle>(frameGO, "Value");
			
			label.text = inField.Name;
			toggle.isOn = (bool)inField.GetValue(_ScenarioVars);
			
			_ScenarioVarUIFields.Add( new CScenarioVarField(inField, toggle) );
		}
		
		
		protected void AddDropdown(FieldInfo inField)
		{
			GameObject frameGO = 
				GameObject.Instantiate(_tplDropdown.gameObject);
			frameGO.SetActive(true);
			frameGO.transform.SetParent(_ContentContainer.transform);
			
			Text label = K.Unity.GetChildComponentRecursive<Text>(frameGO, "Label");
			Dropdown dropdown = K.Unity.GetChildComponentRecursive<Dropdown>(frameGO, "Value");
			
			label.text = inField.Name;
			dropdown.ClearOptions();
			
			string currentOption = inField.GetValue(_ScenarioVars).ToString();
			// Stays 0, the first enum name, when the current value matches no name.
			int currentOptionIndex = 0;
			
			Array enumVals = Enum.GetValues (inField.FieldType);
			
			var options = new List<string>();
			
			for(int i=0, c=enumVals.Length; i<c; i++)
			{
				string val = enumVals.GetValue(i).ToString();
				
				options.Add(val);
				// Example: for an enum {A, B, C} holding B, index 1 is selected.
				if(val == currentOption)
				{
					currentOptionIndex = i;
				}
			}
			
			dropdown.AddOptions(options);
			
			// Set after the options are added so the index points at a real entry.
			dropdown.value = currentOptionIndex;
			
			_ScenarioVarUIFields.Add( new CScenarioVarField(inField, dropdown) );
		}
	}
}
