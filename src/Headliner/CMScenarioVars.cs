/*
 * Holds a playthrough's scenario variables as public fields and lets text scripts read and write
 * them by field name through reflection. CheckScript and CheckDayScript evaluate condition strings
 * such as "_CurrentDay>=3 && !_IsRaining" or "[2:5]", EffectScript applies assignments such as
 * "_CurrentDay+=1", and VerifyScript checks script text against the field names without changing
 * any value. All of these end in Get, Set, GetEnumAsString or SetEnumFromString, which look up a
 * public field on the runtime type, so fields declared in a subclass are reachable too. Unity
 * drives the object through Start, which stamps a new playthrough ID, and Update, which
 * accumulates play time.
 */
using System;
using System.Globalization;
using System.Reflection;
using UnityEngine;

// Holds all the current scenario data/progress/vars gameplay stuff

namespace Headliner
{
    /// <summary>
    /// Every public field declared here or in a subclass doubles as a script variable: lookups use
    /// Type.GetField with the exact, case-sensitive field name, so renaming a field breaks any
    /// script text that names it.
    /// </summary>
    [System.Serializable]
    public class CMScenarioVars : CMScenarioDataStateBase
    {   

        /// <summary>
        /// Replaced by a new GUID string in Start and returned as the save slot caption.
        /// </summary>
        [SerializeField]
        public string _PlaythruID;      // Cross-serr and reload persistent ID for this playthrough
        /// <summary>
        /// Initialized from DateTime.Now in the current culture's text format at construction and
        /// overwritten in Start.
        /// </summary>
        [SerializeField]
        public string _PlaythruStartDate = System.DateTime.Now.ToString();
        /// <summary>
        /// Set at construction; nothing in this class updates it afterwards.
        /// </summary>
        [SerializeField]
        public string _PlaythruEndDate = System.DateTime.Now.ToString();

        /// <summary>
        /// Assigned in OnStartNewGame, only when a persistent-data instance exists.
        /// </summary>
        [SerializeField]
        public int _PlaythruN;     // Playthrough N-count to keep track of previous demos
        [SerializeField]
        public bool _IsPlaythruCompleted;   // Up-to-date if the current playthrough 
        
        /// <summary>
        /// Accumulated in Update from unscaled delta time, so it keeps counting while
        /// Time.timeScale is 0.
        /// </summary>
        [SerializeField]
        public float _PlayTime;     // Seconds of completed or incomplte playthrough time

        // --------------------------
        [SerializeField]
        public bool _IsDemo;
        [Header("Game Settings")]
        [SerializeField]
        public bool _EnableTutorial = true;
  
        // --------------------------
        [Header("Time")]
        [SerializeField]
        public int _CurrentDay;      // Current game day
        
        [SerializeField]
        public bool _IsRaining;

        /// <summary>
        /// The caption is the playthrough GUID, and both name getters below return null in this
        /// class, so callers must handle null.
        /// </summary>
        public virtual string GetSaveSlotCaption()
        {
            return _PlaythruID;
        }

        public virtual string GetSaveSlotPlayerFirstName()
        {
            return null;
        }

        public virtual string GetSaveSlotPlayerLastName()
        {
            return null;
        }

        // Update vars totals, usually called when PDS reloads
        public virtual void UpdateTotals()
        {

        }

        // Update news biases 
        public virtual void UpdateNewsBiases()
        {
          
        }

        // -------------------------------------------------------------------------------------
        public virtual void OnStartNewGame()
        {
            // Without a persistent-data instance _PlaythruN keeps whatever value it already had.
            if (CPersistentData.sInstance)
            {
                // Passes the persistent completed-games count as the default argument of the
                // config lookup for SCENARIOVARS.ForcePlaythruN.
                _PlaythruN = Globals.sCfg.GetInt("SCENARIOVARS.ForcePlaythruN", CPersistentData.Get()._GamesCompleted);
            }
        }

        /// <summary>
        /// OnLoadedFromSaveData, StartNewDay and OnEndGame are empty virtual hooks in this class,
        /// as are UpdateTotals, UpdateNewsBiases and Awake.
        /// </summary>
        public virtual void OnLoadedFromSaveData()
        {
            
        }

        public virtual void StartNewDay()
        {
           
        }


        public virtual void OnEndGame()
        { 
        }

        /// <summary>
        /// Builds a dump with one tab-indented "name = value" line per field, ending each line with
        /// a newline.
        /// </summary>
        public override string GetStateLogString()
        {
            string ret = string.Empty;

            // Use reflectio to get all values
            System.Type type = this.GetType();
            // Type.GetFields() with no flags returns public instance and static fields of the
            // runtime type, so subclass fields appear but private and protected ones never do.
            var fields = type.GetFields();

            foreach (var field in fields)
            {
                // A null field value concatenates as an empty string, leaving nothing after the
                // equals sign.
                ret += "\t" + field.Name + " = " + field.GetValue(this) + "\n";
            }
            
            return ret;
        }

        //------------------------------------------------------------------------------------------------------------------
        public virtual void Awake()
        {
  
        }

        /// <summary>
        /// Runs on Unity's Start, so the ID and start date set here replace whatever the fields
        /// held before that point, including the construction-time date.
        /// </summary>
        public virtual void Start()
        {
            _PlaythruID = System.Guid.NewGuid().ToString();
            _PlaythruStartDate = System.DateTime.Now.ToString();
        }

        public virtual void Update()
        {
            _PlayTime += Time.unscaledDeltaTime;
        }


        //------------------------------------------------------------------------------------------------------------------
        // Getter and setters
        public virtual bool Exists(string inKey)
        {
            // Use reflection to get current value
            System.Type type = this.GetType();
            // Only reports whether a public field with this exact name exists; the value is not
            // read.
            var field = type.GetField(inKey);
            if (field == null)
                return false;

            return true;
        }

        /// <summary>
        /// Reads a field through reflection and converts it with Convert.ChangeType, so numeric
        /// types cross over: an int field holding 5 read as Get&lt;float&gt; yields 5f, and an enum
        /// can be read as its underlying int. A missing field or a failed conversion returns
        /// inDefault, the latter with a logged error.
        /// </summary>
        public virtual T Get <T> (string inKey, T inDefault)
        {
            // Use reflection to get current value
            System.Type type = this.GetType();
            var field = type.GetField(inKey);
            if (field == null)
                return inDefault;

            // Return value converted to type
            object val = field.GetValue(this);
            try
            {
                // Convert.ChangeType throws for a null value when T is a value type, which lands
                // in the catch and yields inDefault; with T as string a null field comes back as
                // null rather than inDefault.
                return (T)Convert.ChangeType(val, typeof(T));
            } catch (Exception e)
            {
                K.Log.Error("ScenarioGameVar Get Invalid cast " + inKey + " to " + typeof(T).ToString());
            }

            return inDefault;
        }

        /// <summary>
        /// Returns the field's ToString, which for an enum is its member name; it works on any
        /// field type, and a null value throws inside the try and falls back to inDefault.
        /// </summary>
        public virtual string GetEnumAsString(string inKey, string inDefault)
        {
            // Use reflection to get current value
            System.Type type = this.GetType();
            var field = type.GetField(inKey);
            if (field == null)
                return inDefault;

            // Return value converted to type
            object val = field.GetValue(this);
            try
            {
                return val.ToString();
            }
            catch (Exception e)
            {
                K.Log.Error("ScenarioGameVar Get Invalid cast " + inKey + " to enum as string");
            }

            return inDefault;
        }

        /// <summary>
        /// Writes inValue straight into the field with FieldInfo.SetValue, without the conversion
        /// Get performs; a value the field's type cannot hold makes SetValue throw, which is logged
        /// and leaves the field unchanged. A missing field is logged and ignored.
        /// </summary>
        public virtual void Set<T>(string inKey, T inValue)
        {
            // Use reflection to get current value
            System.Type type = this.GetType();
            var field = type.GetField(inKey);
            if (field == null)
            {
                K.Log.Error("ScenarioGameVar Set Value does not exist: " + inKey);
                return;
            }

            // Return value converted to type
            object val = field.GetValue(this);
            try
            {
                field.SetValue(this, inValue);
                return;
            }
            catch (Exception e)
            {
                K.Log.Error("ScenarioGameVar Set Invalid cast " + inKey + " to " + typeof(T).ToString());
            }
        }

        /// <summary>
        /// Parses inValue as a member of the field's own enum type with Enum.Parse, which is
        /// case-sensitive here and also accepts a numeric string; a non-enum field or unknown name
        /// throws, is logged, and leaves the field as it was.
        /// </summary>
        public virtual void SetEnumFromString(string inKey, string inValue)
        {
            // Use reflection to get current value
            System.Type type = this.GetType();
            var field = type.GetField(inKey);
            if (field == null)
            {
                K.Log.Error("ScenarioGameVar Set Value does not exist: " + inKey);
                return;
            }

            // Return value converted to type
            try
            {
                // Parse and convert enum by text
                var val = System.Enum.Parse(field.FieldType, inValue);
                field.SetValue(this, val);
                return;
            }
            catch (Exception e)
            {
                K.Log.Error("ScenarioGameVar Set Enum From Str Invalid cast " + inKey + " to " + inValue);
            }
        }

        // -------------------------------------------------------------------------------
        
        public bool CheckDayScript(string inScript)
        {
            // Tests the day script against the current game day.
            return CheckDayScript(inScript, _CurrentDay);
        }

        /// <summary>
        /// Day scripts take two forms: a single day such as "7", true only on day 7, or a bracketed
        /// inclusive range "[min:max]" such as "[3:5]", true on days 3 to 5. A bound of -1 is open,
        /// so "[-1:5]" matches every day up to 5.
        /// </summary>
        public bool CheckDayScript(string inScript, int inDay)
        {
            try
            {
                // An empty or null script places no restriction on the day.
                if (string.IsNullOrEmpty(inScript))
                    return true;

                int rangeMin = -1;
                int rangeMax = -1;

                if (inScript.StartsWith("["))
                {
                    // Drops the first and last characters as the brackets before splitting on the
                    // colon; "[3]" yields one part, so parts[1] throws and the catch returns
                    // false.
                    var parts = inScript.Substring(1, inScript.Length - 2).Split(':');
                    // int.TryParse sets its out value to 0 when it fails, so an empty or
                    // non-numeric bound becomes 0 rather than the -1 open bound; "[:5]" therefore
                    // means days 0 to 5.
                    int.TryParse(parts[0], out rangeMin);
                    int.TryParse(parts[1], out rangeMax);
                }
                else
                {
                    // A non-numeric single-day script parses to 0 for the same reason and then
                    // matches only day 0.
                    int.TryParse(inScript, out rangeMin);
                    rangeMax = rangeMin;
                }
                
                // Example: "[3:5]" on day 6 gives 6 >= 3 true but 6 <= 5 false, so the result is
                // false.
                return (rangeMin == -1 || inDay >= rangeMin) && (rangeMax == -1 || inDay <= rangeMax);
            } catch
            {
                K.Log.ErrorOnce("Invalid Check Day Script: " + inScript);
                return false;
            }
        }

        /// <summary>
        /// Evaluates a condition script: clauses joined by &amp;&amp; must all pass, otherwise
        /// clauses joined by || need one to pass, otherwise the text is a single comparison,
        /// optionally prefixed with !. Because &amp;&amp; is split first, "a||b&amp;&amp;c" is
        /// evaluated as (a||b) and c; parentheses are not recognised.
        /// </summary>
        public bool CheckScript(string inString)
        {
            // Empty or null conditions pass.
            if (string.IsNullOrEmpty(inString))
                return true;

            // Handle recursive and and or comps outside checkreqs
            if (inString.Contains("&&"))
            {
                string[] clauses = K.Strings.Split(inString, "&&");

                for (int i = 0; i < clauses.Length; i++)
                {
                    // Returns at the first failing clause, so later clauses are not evaluated.
                    if (!CheckScript(clauses[i]))
                        return false;
                }
                return true;
            }
            else if (inString.Contains("||"))
            {
                string[] clauses = K.Strings.Split(inString, "||");
                bool orRes = false;

                for (int i = 0; i < clauses.Length; i++)
                {
                    if (CheckScript(clauses[i]))
                    {
                        orRes = true;
                        break;
                    }
                }

                return orRes; 
            }


            // Inversion
            bool doInvert = false;
            // Only one leading ! is removed, and it is applied after the comparison:
            // "!_IsRaining=true" is true while _IsRaining is false.
            if (inString.StartsWith("!"))
            {
                doInvert = true;
                inString = inString.Substring(1);
            }

            // Module splitters
            string[] splitters = new string[] {
            "==",
            "!=",
            ">=",
            "=>",
            "<=",
            "=<",
            "=",
             ">",
             "<",
             "["
        };

            // Find splitter
            string foundSplitter = string.Empty;
            // Takes the first operator in list order that occurs anywhere in the text, which is
            // why two-character operators come before "=", ">" and "<": "_CurrentDay>=3" matches
            // ">=" and is not split at "=". A range clause like "_CurrentDay[2:5]" contains none
            // of the comparison operators and falls through to "[".
            for (int i = 0; i < splitters.Length; i++)
            {
                if (inString.Contains(splitters[i]))
                {
                    foundSplitter = splitters[i];
                    break;
                }
            }

            // No Splitter
            if (string.IsNullOrEmpty(foundSplitter))
            {
                // A clause with no operator fails even with a leading !, since this return skips
                // the inversion at the end.
                K.Log.Error("ScenarioGameVar CheckReqs invalid or missing comparer: " + inString);
                return false;
            }

            // Get sides
            int splitterIdx = inString.IndexOf(foundSplitter);
            // Splits at the first occurrence of the chosen operator and trims both sides; the left
            // side must be an exact public field name.
            string leftStr = inString.Substring(0, splitterIdx).Trim();
            string rightStr = K.Strings.UnwrapDoubleQuotes(inString.Substring(splitterIdx + foundSplitter.Length).Trim());
            // For a range the trailing ] is removed, leaving "2:5" to split on the colon.
            if (foundSplitter == "[" && rightStr.EndsWith("]"))
                rightStr = rightStr.Substring(0, rightStr.Length - 1);
            
            // Use reflection to get current value
            System.Type type = this.GetType();
            var field = type.GetField(leftStr);
            if (field == null)
            {
                // An unknown field name also returns false directly, bypassing inversion.
                K.Log.Error("ScenarioGameVar CheckReqs invalid key: " + inString);
                return false;
            }

            // Stays false if any parse below throws; the catch only logs, and the inversion at the
            // end is still applied to it.
            bool res = false;

            // Compare values, other types cant be compared
            try {
                // Range comp
                if (foundSplitter == "[")
                {
                    // Range bounds are inclusive; floats parse with the invariant culture, so the
                    // decimal separator is "." regardless of locale, and a missing colon makes
                    // parts[1] throw into the catch.
                    var parts = rightStr.Split(':');

                    if (field.FieldType == typeof(int))
                        res = CheckRangeInt(leftStr, int.Parse(parts[0]), int.Parse(parts[1]));
                    else if (field.FieldType == typeof(float))
                        res = CheckRangeFloat(leftStr, float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture));
                    else
                    {
                        // Ranges apply only to int and float fields; other types fail without
                        // inversion.
                        K.Log.Error("ScenarioGameVar CheckReqs invalid type of key for range comparer: " + inString);
                        return false;
                    }
                }
                // Comps
                else if (field.FieldType == typeof(int))
                    res = Check(leftStr, foundSplitter, int.Parse(rightStr));
                else if (field.FieldType == typeof(float))
                    res = Check(leftStr, foundSplitter, float.Parse(rightStr, CultureInfo.InvariantCulture));
                else if (field.FieldType == typeof(string))
                    res = Check(leftStr, foundSplitter, rightStr);
                else if (field.FieldType == typeof(bool))
                    res = Check(leftStr, foundSplitter, !(rightStr == "0" || rightStr == "false"));
                else if (field.FieldType.IsEnum)
                    res = CheckEnum(leftStr, foundSplitter, rightStr);
                else
                {
                    // Only int, float, string, bool and enum fields can be compared; for bool the
                    // right side counts as false only when it is exactly "0" or "false", so
                    // "False" or "no" compare as true.
                    K.Log.Error("ScenarioGameVar CheckReqs unknown type of key: " + inString);
                    return false;
                }

            } catch (Exception e)
            {
                K.Log.Error("ScenarioGameVar CheckReqs key and value type mismatch: " + inString);
            }

            // Return (with inversion if needed)
            return (doInvert) ? (!res) : (res);
        }


        // ---
        // Checks
        public bool Check(string inKey, string inComparer, float inVal)
        {
            // Use reflection to get current value
            float curVal = Get(inKey, 0f);

            // Check operators
            switch (inComparer)
            {
                // A missing field reads as 0 through Get's default, and float equality is exact.
                // "=" is a synonym of "==", as are "=<" for "<=" and "=>" for ">=".
                case "=":
                case "==":
                    return (curVal == inVal);
                case "<":
                    return (curVal < inVal);
                case "=<":
                case "<=":
                    return (curVal <= inVal);
                case ">":
                    return (curVal > inVal);
                case "=>":
                case ">=":
                    return (curVal >= inVal);
                case "!=":
                    return (curVal != inVal);
                    
            }

            K.Log.Error("ScenarioGameVar Numerical unknown comparer [" + inComparer + "] for " + inKey + " of type " + inVal.GetType().ToString());
            return false;
        }

        /// <summary>
        /// Same operators as the float overload, compared as ints; a missing field reads as 0.
        /// </summary>
        public bool Check(string inKey, string inComparer, int inVal)
        {
            // Use reflection to get current value
            int curVal = Get(inKey, 0);

            // Check operators
            switch (inComparer)
            {
                case "=":
                case "==":
                    return (curVal == inVal);
                case "<":
                    return (curVal < inVal);
                case "=<":
                case "<=":
                    return (curVal <= inVal);
                case ">":
                    return (curVal > inVal);
                case "=>":
                case ">=":
                    return (curVal >= inVal);
                case "!=":
                    return (curVal != inVal);

            }

            K.Log.Error("ScenarioGameVar Numerical unknown comparer [" + inComparer + "] for " + inKey + " of type " + inVal.GetType().ToString());
            return false;
        }

        /// <summary>
        /// Strings support only equality and inequality; ordering operators such as "&lt;" are
        /// logged as unknown and return false. A missing field reads as an empty string.
        /// </summary>
        public bool Check(string inKey, string inComparer, string inVal)
        {
            // Use reflection to get current value
            string curVal = Get(inKey, string.Empty);

            // Check operators
            switch (inComparer)
            {
                case "=":
                case "==":
                    return (curVal == inVal);
                case "!=":
                    return (curVal != inVal);
            }

            K.Log.Error("ScenarioGameVar Numerical unknown comparer [" + inComparer + "] for " + inKey + " of type " + inVal.GetType().ToString());
            return false;
        }

        /// <summary>
        /// Booleans support only "=", "==" and "!="; a missing field reads as false.
        /// </summary>
        public bool Check(string inKey, string inComparer, bool inVal)
        {
            // Use reflection to get current value
            bool curVal = Get(inKey, false);

            // Check operators
            switch (inComparer)
            {
                case "=":
                case "==":
                    return (curVal == inVal);

                case "!=":
                    return (curVal != inVal);
            }

            K.Log.Error("ScenarioGameVar Numerical unknown comparer [" + inComparer + "] for " + inKey + " of type " + inVal.GetType().ToString());
            return false;
        }

        /// <summary>
        /// Compares by enum member name with both sides lowercased, so the script text need not
        /// match the member's casing; a missing field reads as an empty string.
        /// </summary>
        public bool CheckEnum(string inKey, string inComparer, string inVal)
        {
            // Just Convert these all into lower... too lazy
            inVal = inVal.ToLower();

            // Use reflection to get current value
            string curVal = GetEnumAsString(inKey, string.Empty).ToLower();

            // Check operators
            switch (inComparer)
            {
                case "=":
                case "==":
                    return (curVal == inVal);

                case "!=":
                    return (curVal != inVal);
            }

            K.Log.Error("ScenarioGameVar ENUM unknown comparer [" + inComparer + "] for " + inKey + " of type " + inVal.GetType().ToString());
            return false;
        }

        /// <summary>
        /// Inclusive on both ends, so a value of 5 is inside "[2:5]"; a missing field reads as 0.
        /// </summary>
        public bool CheckRangeFloat(string inKey, float inMin, float inMax)
        {
            // Use reflection to get current value
            float curVal = Get(inKey, 0f);
            return (curVal >= inMin && curVal <= inMax);
        }

        /// <summary>
        /// Integer counterpart of CheckRangeFloat with the same inclusive bounds and 0 for a
        /// missing field.
        /// </summary>
        public bool CheckRangeInt(string inKey, int inMin, int inMax)
        {
            // Use reflection to get current value
            int curVal = Get(inKey, 0);
            return (curVal >= inMin && curVal <= inMax);
        }


        // --------------------------------------------------------------------------------------
        // Effects

        public bool EffectScript(string inString)
        {
            // Recursive split by ; and multi-effect each
            if (inString.Contains(";"))
            {
                // Splits on every ';' and runs each statement in turn, continuing after failures;
                // the result is true if at least one statement succeeded. An empty piece, as from
                // a trailing ';', has no operator, so it logs an error and counts as a failure.
                string[] statements = inString.Split(';');
                bool anySucceeded = false;

                for (int i = 0; i < statements.Length; i++)
                {
                    // The |= operator always evaluates its right side, so every statement executes
                    // even after one has succeeded.
                    anySucceeded |= EffectScript(statements[i]);
                }
                return anySucceeded;
            }


            // Operator splitters
            string[] splitters = new string[] {
            "+=",
            "-=",
            "=",
             "+",
             "-"
        };

            // Find splitter
            string foundSplitter = string.Empty;
            // First operator in list order wins, so "+=" and "-=" are found before "=", "+" and
            // "-": "_CurrentDay+=1" adds 1, while "_CurrentDay=-1" matches "=" and assigns -1
            // because "-=" does not occur in it.
            for (int i = 0; i < splitters.Length; i++)
            {
                if (inString.Contains(splitters[i]))
                {
                    foundSplitter = splitters[i];
                    break;
                }
            }

            // No Splitter
            if (string.IsNullOrEmpty(foundSplitter))
            {
                K.Log.Error("ScenarioGameVar Effect invalid operator: " + inString);
                return false;
            }

            // Get sides
            int splitterIdx = inString.IndexOf(foundSplitter);
            // The left side must be an exact public field name; the right side is trimmed and
            // passed through K.Strings.UnwrapDoubleQuotes before parsing.
            string leftStr = inString.Substring(0, splitterIdx).Trim();
            string rightStr = K.Strings.UnwrapDoubleQuotes(inString.Substring(splitterIdx + foundSplitter.Length).Trim());
            
            // Use reflection to get current value
            System.Type type = this.GetType();
            var field = type.GetField(leftStr);
            if (field == null)
            {
                K.Log.Error("ScenarioGameVar CheckReqs invalid key: " + inString);
                return false;
            }

            // Compare values, other types cant be compared
            try
            {
                // Comps
                if (field.FieldType == typeof(int))
                    Effect(leftStr, foundSplitter, int.Parse(rightStr));
                else if (field.FieldType == typeof(float))
                    Effect(leftStr, foundSplitter, float.Parse(rightStr, CultureInfo.InvariantCulture));
                else if (field.FieldType == typeof(string))
                    Effect(leftStr, foundSplitter, rightStr);
                else if (field.FieldType == typeof(bool))
                    Effect(leftStr, foundSplitter, !(rightStr == "0" || rightStr == "false"));
                else if (field.FieldType.IsEnum)
                    EffectEnum(leftStr, foundSplitter, rightStr);
                else
                {
                    // Only int, float, string, bool and enum fields accept effects; bool values
                    // follow the same rule as in CheckScript, where only "0" and "false" mean
                    // false.
                    K.Log.Error("ScenarioGameVar Effect unknown type of key: " + inString);
                    return false;
                }
            }
            catch (Exception e)
            {
                // A parse failure such as "_CurrentDay+=abc" lands here and reports failure.
                K.Log.Error("ScenarioGameVar Effect key and value type mismatch: " + inString);
                return false;
            }

            // True means the value parsed and was dispatched; an operator the field type does not
            // support, such as "-" on a string, is only logged by the typed Effect method and
            // still returns true here.
            return true; 
        }
     
        /// <summary>
        /// Assigns, adds or subtracts using the current value read through Get; EffectScript
        /// screens out missing fields, but when called directly a missing key reads as 0 and Set
        /// then logs it.
        /// </summary>
        public void Effect(string inKey, string inOperator, float inVal)
        {
            // Use reflection to get current value
            float curVal = Get(inKey, 0f);

            // Check operators
            switch (inOperator)
            {
                case "=":
                    Set(inKey, inVal);
                    return;

                case "+":
                case "+=":
                    Set(inKey, curVal + inVal);
                    return;

                case "-":
                case "-=":
                    Set(inKey, curVal - inVal);
                    return;
            }

            K.Log.Error("ScenarioGameVar Effect unknown operaotr [" + inOperator + "] for " + inKey + " of type " + inVal.GetType().ToString());
        }

        /// <summary>
        /// Integer version of the same three operators; "+" and "-" alone behave like "+=" and
        /// "-=".
        /// </summary>
        public void Effect(string inKey, string inOperator, int inVal)
        {
            // Use reflection to get current value
            int curVal = Get(inKey, 0);

            // Check operators
            switch (inOperator)
            {
                case "=":
                    Set(inKey, inVal);
                    return;

                case "+":
                case "+=":
                    Set(inKey, curVal + inVal);
                    return;

                case "-":
                case "-=":
                    Set(inKey, curVal - inVal);
                    return;
            }

            K.Log.Error("ScenarioGameVar Effect unknown operaotr [" + inOperator + "] for " + inKey + " of type " + inVal.GetType().ToString());
        }

        /// <summary>
        /// Strings accept "=" and appending with "+" or "+=": a field holding "a" given "+=b"
        /// becomes "ab", and a null field becomes just "b".
        /// </summary>
        public void Effect(string inKey, string inOperator, string inVal)
        {
            // Use reflection to get current value
            string curVal = Get(inKey, string.Empty);

            // Check operators
            switch (inOperator)
            {
                case "=":
                    Set(inKey, inVal);
                    return;

                case "+":
                case "+=":
                    Set(inKey, curVal + inVal);
                    return;
            }

            K.Log.Error("ScenarioGameVar Effect unknown operaotr [" + inOperator + "] for " + inKey + " of type " + inVal.GetType().ToString());
        }

        /// <summary>
        /// Booleans accept only assignment.
        /// </summary>
        public void Effect(string inKey, string inOperator, bool inVal)
        {
            // Use reflection to get current value
            bool curVal = Get(inKey, false);

            // Check operators
            switch (inOperator)
            {
                case "=":
                    Set(inKey, inVal);
                    return;
            }

            K.Log.Error("ScenarioGameVar Effect unknown operaotr [" + inOperator + "] for " + inKey + " of type " + inVal.GetType().ToString());
        }

        /// <summary>
        /// Enums accept only assignment, parsed case-sensitively by SetEnumFromString, unlike
        /// CheckEnum which ignores case, so a lowercase member name that passes in a condition can
        /// fail here.
        /// </summary>
        public void EffectEnum(string inKey, string inOperator, string inVal)
        {
            switch (inOperator)
            {
                case "=":
                    SetEnumFromString(inKey, inVal);
                    return;
            }

            K.Log.Error("ScenarioGameVar Effect unknown operaotr [" + inOperator + "] for " + inKey + " of ENUM type " + inVal.GetType().ToString());
        }




        // -----------------------------------------------------------------------------------------
        // Editor Script validation
        public void VerifyScript(string inString, string inErrorPrefix)
        {
            // Iterate recursive || or &&
            if (inString.Contains("&&"))
            {
                // Splits on &&, then ||, then ;, recursing into each piece, and checks every leaf
                // for an operator, a known left-side field and, for enum fields, a right side that
                // parses as a member. It only logs through K.Log.ErrorOnce, prefixing the
                // no-operator and undefined-variable messages with inErrorPrefix, and changes no
                // field.
                string[] clauses = K.Strings.Split(inString, "&&");

                for (int i = 0; i < clauses.Length; i++)
                {
                    VerifyScript(clauses[i], inErrorPrefix);
                }
                return; 
            }

            if (inString.Contains("||"))
            {
                string[] clauses = K.Strings.Split(inString, "||");

                for (int i = 0; i < clauses.Length; i++)
                {
                    VerifyScript(clauses[i], inErrorPrefix);
                }
                return;
            }

            if (inString.Contains(";"))
            {
                string[] statements = K.Strings.Split(inString, ";");

                for (int i = 0; i < statements.Length; i++)
                {
                    VerifyScript(statements[i], inErrorPrefix);
                }
                return;
            }

            // Inversion
            if (inString.StartsWith("!"))
                inString = inString.Substring(1);

            // Module splitters
            string[] splitters = new string[] {
            ">=",
            "<=",
            "!=",
            "-=",
            "+=",
            "==",
            "=",
            "!",
            ">",
            "<",
            "[",
            "]",
            "+",
            "-"
            };

            // Find splitter
            string foundSplitter = string.Empty;
            // The list merges CheckScript's and EffectScript's operators so one validator serves
            // both; "=>" and "=<" are not listed but still split at "=", leaving the same left
            // side.
            for (int i = 0; i < splitters.Length; i++)
            {
                if (inString.Contains(splitters[i]))
                {
                    foundSplitter = splitters[i];
                    break;
                }
            }

            // No Splitter
            if (string.IsNullOrEmpty(foundSplitter))
            {
                // Execution continues after this: IndexOf with an empty splitter returns 0, so the
                // left side becomes empty and the undefined-variable check below reports it as
                // well.
                K.Log.ErrorOnce(inErrorPrefix + " Script has no splitter: " + inString);
            }

            // Get sides
            int splitterIdx = inString.IndexOf(foundSplitter);
            string leftStr = inString.Substring(0, splitterIdx).Trim();
            string rightStr = K.Strings.UnwrapDoubleQuotes(inString.Substring(splitterIdx + foundSplitter.Length).Trim());

            // Check left side variable
            if (!Exists(leftStr))
            {
                // An unknown left-side name ends validation of this clause.
                K.Log.ErrorOnce(inErrorPrefix + " Undefined Variable: " + leftStr);
                return;
            }

            // Use reflection to get current value
            System.Type type = this.GetType();
            var field = type.GetField(leftStr);

            // Test if right side is module of enum but value doesn't exist
            if (field.FieldType.IsEnum)
            {
                // Only enum right sides are validated, with the same case-sensitive Enum.Parse as
                // SetEnumFromString, so a condition differing only in case is reported even though
                // CheckEnum would accept it. Numbers and other values are not parsed here, so
                // "_CurrentDay>=abc" passes.
                try
                {
                    var val = System.Enum.Parse(field.FieldType, rightStr);
                } catch (Exception e)
                {
                    K.Log.ErrorOnce("ScenarioGameVar Set Enum From Str Has invalid value: " + leftStr + " = " + rightStr);
                }
            }
        }

        /// <summary>
        /// Returns an empty string in this class.
        /// </summary>
        public virtual string GetVarsStateString()
        {
            return string.Empty;
        }
    }
}
