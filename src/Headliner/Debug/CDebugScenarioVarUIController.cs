/*
 * Binds UI controls to one public field of the scenario vars, found by name through reflection.
 * Nothing happens until CMScenarioInfo exists and reports ready. Then the field is looked up once,
 * and a missing field logs an error and disables the component. Any Slider, InputField or Toggle
 * on the same object gets a listener that writes edits into the field. Each later frame pushes the
 * field's value back into those controls and refreshes the label.
 */
using UnityEngine;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Headliner.Debug
{
	public class CDebugScenarioVarUIController : MonoBehaviour
	{
		[Header("Scenario Var Info")]
		public string _ScenarioVarName;
		public string _PrettyLabel;
		public float _ValueMin;
		public float _ValueMax = 10;
		public bool _LabelShowValue = true;

		[Header("UI Stuff")]
		public Text _myLabel;	//optional label to dispaly var name and value
		protected InputField _myInput;
		protected Toggle _myToggle;
		protected Slider _mySlider;

		/// <summary>
		/// Set on the first ready frame before the lookup, so setup runs only once.
		/// </summary>
		protected bool _HasStarted = false;

		protected CMScenarioVars _Vars;
		protected FieldInfo _VarField;
		
		void Update ()
		{
			if(!_HasStarted)
			{
				if(CMScenarioInfo.Get () != null
				   && CMScenarioInfo.Get().IsReady)
				{
					_HasStarted = true;
					_Vars = CMScenarioProgress.Get ().Vars;
					_VarField = _Vars.GetType().GetField(_ScenarioVarName);
					
					if(_VarField == null)
					{
						K.Log.ErrorOnce("CDebugScenarioVarUIController "+name+" has invalid scenario var: "+_ScenarioVarName);
						enabled = false;
						return;
					}

					if(_myLabel == null)
					{
						_myLabel = K.Unity.GetChildComponentRecursive<Text>(gameObject, "ScenarioVarLabel");
					}
					
					_mySlider = GetComponent<Slider>();
					_myInput = GetComponent<InputField>();
					_myToggle = GetComponent<Toggle>();
					
					if(_mySlider)
					{
						StartSlider();
					}
					if(_myInput)
					{
						StartInput();
					}
					if(_myToggle)
					{
						StartToggle();
					}
				}
				
				// The setup frame returns here, so controls are first synced on the following
				// frame.
				return;
			}
			
			if(_mySlider)
			{
				UpdateSlider ();
			}
			if(_myInput)
			{
				UpdateInput ();
			}
			if(_myToggle)
			{
				UpdateToggle ();
			}
		}
		
		protected void SetLabel(string inValue = null)
		{
			if(_myLabel)
			{
				// Example: name Money, no pretty label, value 5 gives "Money: 5". With
				// _LabelShowValue off or no value, the label is just "Money".
				_myLabel.text = (string.IsNullOrEmpty(_PrettyLabel) ? _ScenarioVarName : _PrettyLabel)
					+ (!_LabelShowValue || string.IsNullOrEmpty(inValue) ? string.Empty : ": "+inValue);
			}
		}
		
		protected void StartSlider()
		{
			_mySlider.minValue = _ValueMin;
			_mySlider.maxValue = _ValueMax;
			
			_mySlider.onValueChanged.AddListener(delegate { OnChangeSlider(); });
			
			if(_VarField.FieldType == typeof(int))
			{
				_mySlider.wholeNumbers = true;
			}
			else if(_VarField.FieldType == typeof(float))
			{
				_mySlider.wholeNumbers = false;
			}
			else if(_VarField.FieldType == typeof(bool))
			{
				// A bool becomes a 0 to 1 whole-number slider, overriding the inspector range.
				_mySlider.wholeNumbers = true;
				_mySlider.minValue = 0;
				_mySlider.maxValue = 1;
			}
		}
		
		protected void UpdateSlider()
		{
			if(_VarField.FieldType == typeof(int))
			{
				_mySlider.value = (int)_VarField.GetValue(_Vars);
			}
			else if(_VarField.FieldType == typeof(float))
			{
				_mySlider.value = (float)_VarField.GetValue(_Vars);
			}
			else if(_VarField.FieldType == typeof(bool))
			{
				_mySlider.value = ((bool)_VarField.GetValue(_Vars) == false)
					? 	0 :  1;
			}
			
			// The label shows the field's own text, such as True for a bool, not the slider's 1.
			SetLabel(_VarField.GetValue(_Vars).ToString());
		}
		
		protected void OnChangeSlider()
		{
			if(_VarField.FieldType == typeof(int))
			{
				_VarField.SetValue(_Vars, (int)_mySlider.value);
			}
			else if(_VarField.FieldType == typeof(float))
			{
				_VarField.SetValue(_Vars, _mySlider.value);
			}
			else if(_VarField.FieldType == typeof(bool))
			{
				// Only exactly 1 counts as true; the whole-number bool slider set up in
				// StartSlider keeps the value at 0 or 1.
				_VarField.SetValue(_Vars, ((int)_mySlider.value == 1) ?
				                   true : false);
			}
		}
		
		protected void StartInput()
		{
			_myInput.onValueChanged.AddListener(delegate { OnChangeInput(); });
		}
		
		protected void UpdateInput()
		{
			// Only string fields are pushed into the input; other types keep whatever the user
			// typed, and an edit that reads as the var's number is written back.
			if(_VarField.FieldType == typeof(string))
			{
				_myInput.text = (string)_VarField.GetValue(_Vars);
			}
			
			// No value is passed, so the input's label shows only the name.
			SetLabel(null);
		}
		
		protected void OnChangeInput()
		{
			int ival;
			float fval;
			// Example: typing 12a into an int field writes nothing, while 12 writes 12. Field
			// types other than string, int and float are never written from the input.
			if(_VarField.FieldType == typeof(string))
				_VarField.SetValue(_Vars, _myInput.text);
			else if(_VarField.FieldType == typeof(int) && int.TryParse(_myInput.text, out ival))
				_VarField.SetValue(_Vars, ival);
			else if(_VarField.FieldType == typeof(float) && float.TryParse(_myInput.text, out fval))
				_VarField.SetValue(_Vars, fval);
		}
		
		
		protected void StartToggle()
		{
			_myToggle.onValueChanged.AddListener(delegate { OnChangeToggle(); });
		}
		
		protected void UpdateToggle()
		{
			if(_VarField.FieldType == typeof(bool))
			{
				_myToggle.isOn = (bool)_VarField.GetValue(_Vars);
			}
			
			// The label always shows the toggle state, even when the field is not a bool and the
			// toggle keeps the user's setting.
			SetLabel(_myToggle.isOn.ToString());
		}
		
		protected void OnChangeToggle()
		{
			if(_VarField.FieldType == typeof(bool))
			{
				_VarField.SetValue(_Vars, _myToggle.isOn);
			}
		}
	}
}
