/*
 * Singleton hook for preparing display text. The base Prepare overloads return the text unchanged
 * for subclasses to override, while ReplaceStrings applies a serialized key-to-value replacement
 * table.
 */
using UnityEngine;
using System;
using Sirenix.OdinInspector;
using System.Collections.Generic;

namespace Headliner {

    //--------------------------
    public class CTextPreparer : SerializedMonoBehaviour
    {
        public static CTextPreparer sInstance;

        public bool _DontDestroyOnLoad = true;

        [HeaderAttribute("General Settings")]
        public Dictionary<string, string> _ReplaceStrings = new Dictionary<string, string>();

        public static CTextPreparer Get() {
            return sInstance;
        }

        virtual public void Awake() {
            if ( sInstance != null )
            {
                DestroyImmediate( gameObject );
                return;
            }

            sInstance = this;
            if( _DontDestroyOnLoad ) {
                DontDestroyOnLoad( gameObject );
            }
        }

        /// <summary>
        /// Replacements run in the dictionary's key enumeration order, each on the result of the
        /// one before. A replacement value that contains another key may therefore be replaced
        /// again.
        /// </summary>
        public void ReplaceStrings(ref string ioStr) {
            foreach (string key in _ReplaceStrings.Keys) {
                ioStr = ioStr.Replace(key, _ReplaceStrings[key]);
            }
        }
        
        virtual public void OnDestroy() {
            if ( sInstance == this )
                sInstance = null;
        }
        virtual public string Prepare(string inText) {
            UnityEngine.Debug.LogWarning("Deprecated TextPreparer call without ObjectName, localization might fail. Text: " + inText);
            // Forwards with a null object name, so a subclass override of the two-argument
            // overload receives null from this path.
            return Prepare(inText, null);
        }
        virtual public string Prepare(string inText, string inObjectName) {
            return inText;
        }
        virtual public string PrepareNoLocalize(string inText) {
            return inText;
        }
        
        /// <summary>
        /// Rewrites the array in place and returns the same array, not a copy.
        /// </summary>
        public string[] Prepare(string[] inText, string inObjectName) {
            for (int i = 0; i < inText.Length; i++) {
                inText[i] = Prepare(inText[i], inObjectName);
            }
            return inText;
        }

        protected string Capitalize(string inStr, bool inUppercase) {
            if (string.IsNullOrEmpty(inStr))
                return string.Empty;

            // Changes only the first character: "hello" with true gives "Hello", and null or empty
            // input gives an empty string.
            return (inUppercase) ? char.ToUpper(inStr[0]) + inStr.Substring(1) : char.ToLower(inStr[0]) + inStr.Substring(1);
        }
    }
}
