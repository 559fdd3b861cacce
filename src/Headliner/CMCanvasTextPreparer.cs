/*
 * Localizes and prepares every Text and TextMeshProUGUI under this object, once, on the first
 * frame where the text table and the localizer are both ready. Text starting with "##" is looked
 * up as a UI_ key, and other text is looked up whole as a key. The result goes through
 * CTextPreparer with the custom name or the GameObject name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using K;
using TMPro;
using Headliner.UI;

namespace Headliner
{
	public class CMCanvasTextPreparer : MonoBehaviour
	{
		protected bool _HasPrepared = false;

		public string _CustomObjectName;
		private void Update()
		{
			if (_HasPrepared == true || CTextTable.IsReady() == false || HeadlinerEp2.CLocalizer.IsReady() == false) return;
			// Set before the work starts so the pass runs only once.
			_HasPrepared = true;

			// Get Text Components
			List<Text> textComps = Unity.GetChildComponentRecursiveAll<Text>(gameObject);
			Text textBase = GetComponent<Text>();
			// The object's own Text component is added to those found on its children.
			if(textBase) textComps.Add(textBase);
            string objName = !string.IsNullOrEmpty(_CustomObjectName) ? _CustomObjectName : gameObject.name;
            foreach(Text comp in textComps)
            {
                if(comp.text.StartsWith("##"))
                {
                    // Example: "##PLAY\r" becomes the key "UI_PLAY", since carriage returns are
                    // removed before the lookup.
                    comp.text = CTextTable.Get("UI_" + comp.text.Substring(2).Replace("\r", String.Empty));
                }
                else
                {
                    // Any other text is used as the key itself, through the GetNoError lookup.
                    comp.text = CTextTable.GetNoError(comp.text.Replace("\r", String.Empty));
                }                
                comp.text = CTextPreparer.Get().Prepare(comp.text, objName);
            }

			// Get TMPro components
			{
				List<TextMeshProUGUI> textCompsTMP = Unity.GetChildComponentRecursiveAll<TextMeshProUGUI>(gameObject);
				foreach(TextMeshProUGUI comp in textCompsTMP)
				{
					if (comp.text.StartsWith("##"))
					{
						comp.text = CTextTable.Get("UI_" + comp.text.Substring(2).Replace("\r", String.Empty));
					}
					else
					{
						comp.text = CTextTable.GetNoError(comp.text.Replace("\r", String.Empty));
					}
					comp.text = CTextPreparer.Get().Prepare(comp.text, objName);
				}
			}

		}
	}
}
