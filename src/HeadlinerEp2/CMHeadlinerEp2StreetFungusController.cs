/*
 * Mirrors the episode-two scenario vars into a Fungus flowchart and back again. On Start, after
 * the base controller has started, each public string, int, float or bool field of the vars object
 * is written to a flowchart variable of the same name. An existing variable is updated, and a
 * missing one is added as a new variable component. When the flowchart finishes, each flowchart
 * variable is written back into the field named by its key before the base finish handling runs.
 * Both directions run only while _SyncFungusVars is set, and they depend on field names and
 * variable keys matching exactly.
 */
using System;
using System.Reflection;

using UnityEngine;
using Fungus;

using Headliner;

namespace HeadlinerEp2
{
	public class CMHeadlinerEp2StreetFungusController : CMFungusFlowchartController
	{
		public bool _SyncFungusVars;

		public override void Start()
		{
			base.Start();

			CMHeadlinerEp2ScenarioVars vars = CMHeadlinerEp2ScenarioProgress.Get().Vars;

			/// Sync scenario vars to fungus vars
			if(_SyncFungusVars)
			{
				// GetFields with no flags returns public fields only; fields of any other type are
				// warned about once and left out of the flowchart.
				FieldInfo[] fields = typeof(CMHeadlinerEp2ScenarioVars).GetFields();
				foreach(FieldInfo field in fields)
				{
					if(field.FieldType == typeof(string))
						AddFungusVarStr(field.Name, (string)field.GetValue(vars));
					else if(field.FieldType == typeof(int))
						AddFungusVarInt(field.Name, (int)field.GetValue(vars));
					else if(field.FieldType == typeof(float))
						AddFungusVarFloat(field.Name, (float)field.GetValue(vars));
					else if(field.FieldType == typeof(bool))
						AddFungusVarBool(field.Name, (bool)field.GetValue(vars));
					else {
						K.Log.WarnOnce("Fungus Skipping adding ScenarioVar " + field.Name + " of type " + field.FieldType);
					}
				}
			}
		}

		public override void Update()
		{
			base.Update();
		}

		public override void OnFungusFinished()
		{
			/// Read all the vars that are written in Fungus and sync it back
			if(_SyncFungusVars) {
				CMHeadlinerEp2ScenarioVars vars = CMHeadlinerEp2ScenarioProgress.Get().Vars;
				Type progressType = typeof(CMHeadlinerEp2ScenarioVars);

				foreach(Variable fgVar in _myFlowchart.Variables)
				{
					FieldInfo progField = progressType.GetField(fgVar.Key);
					// Flowchart variables without a matching field are logged and skipped; no
					// field is created for them.
					if(progressType.GetField(fgVar.Key) == null) {
						LogError("Fungus has var that isn't a Progress Var: " + fgVar.Key);
						continue;
					}

					// A value whose type doesn't fit the field makes SetValue throw; the catch
					// logs it and carries on with the next variable.
					try {
						if(fgVar is StringVariable)
							progField.SetValue(vars, ((StringVariable)fgVar).Value);
						else if(fgVar is IntegerVariable)
							progField.SetValue(vars, ((IntegerVariable)fgVar).Value);
						else if(fgVar is FloatVariable)
							progField.SetValue(vars, ((FloatVariable)fgVar).Value);
						else if(fgVar is BooleanVariable)
							progField.SetValue(vars, ((BooleanVariable)fgVar).Value);
						else
							LogError("Fungus has var of unknown type: " + fgVar.Key);
					}
					catch(Exception e) {
						LogError("Fungus Var " + fgVar.Key + " exception when syncing to Scenario var: " + e.ToString());
					}
				}

			}

			base.OnFungusFinished();
		}

		protected void AddFungusVarStr(string inKey, string inVal)
		{
			if(_myFlowchart.HasVariable(inKey)) {
				_myFlowchart.SetStringVariable(inKey, inVal);
				return;
			}
			
			// The new variable is a component on the flowchart's object. It must also join
			// Variables, which is the list OnFungusFinished iterates.
			StringVariable newVar = _myFlowchart.gameObject.AddComponent<StringVariable>();
			newVar.Value = inVal;
			newVar.Key = inKey;
			_myFlowchart.Variables.Add(newVar);
		}

		protected void AddFungusVarInt(string inKey, int inVal)
		{
			if(_myFlowchart.HasVariable(inKey)) {
				_myFlowchart.SetIntegerVariable(inKey, inVal);
				return;
			}
			
			IntegerVariable newVar = _myFlowchart.gameObject.AddComponent<IntegerVariable>();
			newVar.Value = inVal;
			newVar.Key = inKey;
			_myFlowchart.Variables.Add(newVar);
		}

		protected void AddFungusVarFloat(string inKey, float inVal)
		{
			if(_myFlowchart.HasVariable(inKey)) {
				_myFlowchart.SetFloatVariable(inKey, inVal);
				return;
			}
			
			FloatVariable newVar = _myFlowchart.gameObject.AddComponent<FloatVariable>();
			newVar.Value = inVal;
			newVar.Key = inKey;
			_myFlowchart.Variables.Add(newVar);
		}

		protected void AddFungusVarBool(string inKey, bool inVal)
		{
			if(_myFlowchart.HasVariable(inKey)) {
				_myFlowchart.SetBooleanVariable(inKey, inVal);
				return;
			}
			
			BooleanVariable newVar = _myFlowchart.gameObject.AddComponent<BooleanVariable>();
			newVar.Value = inVal;
			newVar.Key = inKey;
			_myFlowchart.Variables.Add(newVar);
		}
	}
}
