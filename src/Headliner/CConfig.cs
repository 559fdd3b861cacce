/*
 * Reads and writes a sectioned key/value text config into the inherited _Values store, with keys
 * in the form section.key. Construction sets the file name and calls Load. Load clears the store,
 * builds the path from the executable path and the name plus .cfg, and parses the file if it
 * exists. It then applies settings the config drives: the localizer language for the global
 * config, verbose logging and an optional dump. ParseTextData turns text into entries. Save and
 * WriteToTextData go the other way, splitting each key at its first period into an upper-cased
 * section header; Save writes to the same path and WriteToTextData returns a string.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace Headliner
{
    public class CConfig : K.CMultiVarContainer
    {
        /// <summary>
        /// Set by every Load, even when no file is found, so calling Save after construction
        /// creates the file at this path.
        /// </summary>
        protected string _FileName;
        protected string _FilePath;
        protected bool _WasLoadedFromResource;

        /// <summary>
        /// _FileName must be assigned before Load runs, because Load builds the path from it.
        /// </summary>
        public CConfig(string inFileName)
        {
            this._FileName = inFileName;
            this._LocalizationCategory = "configstrings";
            this.Load();
        }



        public override void LogAll()
        {
            string str = "Logging CFG file " + this._FileName + " with " + this._Values.Count + " entries...\n";
            str += this.GetVarListStr();
            K.Log.Msg(str);
        }


        public void Load()
        {
            this._Values.Clear();
            // Plain concatenation: the name settings gives the executable path followed directly
            // by settings.cfg, with no separator added here.
            this._FilePath = K.Unity.GetExecutablePath() + this._FileName + ".cfg";

            if (File.Exists(this._FilePath) == true)
            {
                K.Log.Msg("KConfig: Loading from physical file: " + this._FilePath);
                this.LoadFromFile(this._FilePath);
            }
            else
            {
                // A missing file leaves the store empty; this is logged as a message, not an
                // error.
                K.Log.Msg("KConfig: Not loaded since file not found: " + this._FilePath);
            }

            //Update Localizer
            // Only a reload of the global config does this: while Globals is still constructing it,
            // Globals.sCfg is null and the localizer reads the language itself on Awake.
            if (HeadlinerEp2.CLocalizer.sInstance && Globals.sCfg == this)
            {
                HeadlinerEp2.CLocalizer.sInstance.ChangeLanguage(Globals.sCfg.GetStr("GAME.Language", HeadlinerEp2.CLocalizer.sInstance.CurrentLanguage));
            }
            //Verbose Logging Check
            K.Log._EnableVerboseLogging = this.GetBool("ENGINE.EnableVerboseLogging", false);

            // This check and the verbose flag above are read after parsing, so both reflect the
            // file just loaded.
            if (this.GetBool("ENGINE.ShouldLogConfig", false) == true)
            {
                this.LogAll();
            }
        }

        /// <summary>
        /// ParseTextData catches its own exceptions and its result is not checked, so only open or
        /// read failures make this return false.
        /// </summary>
        public bool LoadFromFile(string inFilePath)
        {
            try
            {
                using (StreamReader theStream = new StreamReader(inFilePath))
                {
                    this.ParseTextData(theStream.ReadToEnd());
                }
            }
            catch (Exception theEx)
            {
                K.Log.Error("KConfig: Load Error(" + this._FileName + "): Unhandled Exception: " + theEx);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Loads a Unity Resources TextAsset by name and adds its entries to the current ones
        /// without clearing them; _FilePath is left unchanged.
        /// </summary>
        public bool LoadFromResource(string inFileName)
        {
            try
            {
                UnityEngine.TextAsset theTextFile = UnityEngine.Resources.Load(inFileName) as UnityEngine.TextAsset;
                if (theTextFile == null)
                {
                    K.Log.Error("KConfig: Load Error(" + this._FileName + "): failed to load resource!");
                    return false;
                }

                this.ParseTextData(theTextFile.text);
            }
            catch (Exception theEx)
            {
                K.Log.Error("KConfig: Load Error(" + this._FileName + "): Unhandled Exception: " + theEx);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Overwrites the file at _FilePath with the whole store. Returns true without writing when
        /// no path is set, and false after logging any I/O exception.
        /// </summary>
        public bool Save()
        {
            try
            {
                if (string.IsNullOrEmpty(this._FilePath) == false)
                {
                    K.Log.Msg("KConfig: Saving to " + this._FilePath);
                    using StreamWriter theStream = new StreamWriter(this._FilePath, false);


                    //1) List of sections with a list of key values
                    Dictionary< string, List<KeyValuePair<string, string>>  > sectionRowsDB = new Dictionary <string, List<KeyValuePair<string, string>>>();

                    foreach (K.CIStrStrKVP nextPair in this._Values.KeyValuePairs)
                    {
                        K.Log.Msg("checking [" + nextPair.Key + "] = " + nextPair.Value);

                        // Example: game.Language gives section GAME and key Language. A key with
                        // no period, or one that starts with a period, goes under UNNAMED
                        // unchanged.
                        int theFirstPeriodIndex = nextPair.Key.IndexOf(".");

                        //If There is no section name then throw an error and call it unnamed
                        string theSection = string.Empty;
                        string theKey = string.Empty;
                        if (theFirstPeriodIndex > 0)
                        {
                            theSection = nextPair.Key.Substring(0, theFirstPeriodIndex).ToUpper();
                            theKey = nextPair.Key.Substring(theFirstPeriodIndex + 1);
                        }
                        else
                        {
                            K.Log.Error("Config saving without section name for key: " + nextPair.Key);
                            theSection = "UNNAMED";
                            theKey = nextPair.Key;
                        }

                        //dic
                        if (sectionRowsDB.ContainsKey(theSection) == false)
                        {
                            // A section list is created the first time its name appears, so keys
                            // of one section are grouped together even if they were interleaved in
                            // the store.
                            sectionRowsDB.Add(theSection, new List<KeyValuePair<string, string>>());
                        }

                        sectionRowsDB[theSection].Add(new KeyValuePair<string, string>(theKey, nextPair.Value));

                    }//end foreach

                    //2) create text
                    foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> nextSection in sectionRowsDB)
                    {
                        theStream.WriteLine("[" + nextSection.Key + "]");
                        foreach (KeyValuePair<string, string> nextPair in nextSection.Value)
                        {
                            string theVaule = nextPair.Value;

                            // Values containing a space are passed to WrapDoubleQuotes. On reload,
                            // ParseTextData trims spaces and double quotes off both ends, so
                            // quotes at the ends do not become part of the value.
                            if( theVaule.Contains(" ") )
                            {
                                theVaule = K.Strings.WrapDoubleQuotes(theVaule);
                            }

                            theStream.WriteLine(nextPair.Key + " = " + theVaule);
                        }
                        // A blank line separates sections; ParseTextData skips empty lines.
                        theStream.WriteLine();
                    }

                    //3) done
                    theStream.Close();
                }
            }
            catch (Exception theEx)
            {
                K.Log.Error("KConfig: Save Error(" + this._FileName + "): Unhandled Exception: " + theEx);
                return false;
            }

            return true;
        }
            
        /// <summary>
        /// Adds entries without clearing the store. Each line is trimmed; blank lines and lines
        /// starting with # or // are skipped; a line starting with [ opens a section; any other
        /// line must hold key=value. Returns false on the first exception and keeps the entries
        /// added before it.
        /// </summary>
        public bool ParseTextData(string inData)
        {
            int theLineCount = 0;
            // Characters trimmed off both ends of keys and values, so a quoted value such as "a b"
            // is stored as a b.
            char[] theQuotes = { ' ', '"' };

            try
            {
                StringReader theStream = new StringReader(inData);

                string theCurrentSection = string.Empty;
                string nextLine;

                while ((nextLine = theStream.ReadLine()) != null)
                {
                    nextLine = nextLine.Trim();

                    if (string.IsNullOrEmpty(nextLine) || nextLine.StartsWith("#") || nextLine.StartsWith("//"))
                    {
                        continue;
                    }

                    if (nextLine.StartsWith("["))
                    { //new section
                        // Drops the first and last characters and lower-cases the rest, so [Game]
                        // gives game. A line of just [ makes Substring throw, which ends parsing
                        // through the catch.
                        theCurrentSection = nextLine.Substring(1, (nextLine.Length - 2)).ToLower();
                    }
                    else
                    {
                        //var
                        int theFormatSplitIndex = nextLine.IndexOf('=');

                        // An index of -1 means there is no =, and 0 means an empty key; both kinds
                        // of line are logged and skipped. Only the first = splits the line, so a
                        // value may contain more = signs.
                        if (theFormatSplitIndex < 1)
                        {
                            K.Log.Error("KConfig: Parsing Error: (" + this._FileName + ")[line " + theLineCount + "]: no = separator or key found");
                            continue;
                        }

                        // Example: Volume = 5 under [Audio] is stored as audio.Volume with the
                        // value 5. A line that comes before any header is stored under its bare
                        // key.
                        string theKey = (string.IsNullOrEmpty(theCurrentSection) ? string.Empty : theCurrentSection + ".") + nextLine.Substring(0, theFormatSplitIndex).Trim(theQuotes);
                        string theValue = nextLine.Substring(theFormatSplitIndex + 1).Trim(theQuotes);
                        this._Values.Add(theKey, theValue);
                    }

                    // Counts only the lines that are not skipped, so the number in the error
                    // messages is the count of headers and entries read so far, not the position
                    // in the file.
                    ++theLineCount;
                }///end while not null
            }
            catch (Exception theEx)
            {
                K.Log.Error("KConfig: Parsing Error(" + this._FileName + ")[line " + theLineCount + "]: Unhandled Exception: " + theEx);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Builds the same text as Save, but in memory and without the per-entry logging or the
        /// error for keys that lack a section.
        /// </summary>
        public string WriteToTextData()
        {
            StringBuilder theStr = new StringBuilder();

            //1) List of sections with a list of key values
            Dictionary< string, List<KeyValuePair<string, string>> > sectionRowsDB = new Dictionary<string, List<KeyValuePair<string, string>>>();

            foreach (K.CIStrStrKVP nextPair in this._Values.KeyValuePairs )
            {
                int theFirstPeriodIndex = nextPair.Key.IndexOf(".");

                // Same split rule as Save. The section is upper-cased here while ParseTextData
                // lower-cases it, so a reload gives the same section.key with the section in lower
                // case.
                string theSection = theFirstPeriodIndex > 0 ? nextPair.Key.Substring(0, theFirstPeriodIndex).ToUpper() : "UNNAMED";
                string theKey = theFirstPeriodIndex > 0 ? nextPair.Key.Substring(theFirstPeriodIndex + 1) : nextPair.Key;

                //dic
                if (sectionRowsDB.ContainsKey(theSection) == false)
                {
                    sectionRowsDB.Add(theSection, new List< KeyValuePair<string, string> >() );
                }

                sectionRowsDB[theSection].Add(new KeyValuePair<string, string>(theKey, nextPair.Value));
            }

            //2) create text
            foreach (KeyValuePair<string, List<KeyValuePair<string, string>>> nextSection in sectionRowsDB )
            {
                theStr.AppendLine("[" + nextSection.Key + "]");;
                foreach (KeyValuePair<string, string> nextPair in nextSection.Value)
                {
                    string theVaule = nextPair.Value;

                    if (theVaule.Contains(" "))
                    {
                        theVaule = K.Strings.WrapDoubleQuotes(theVaule);
                    }

                    theStr.AppendLine(nextPair.Key + " = " + theVaule);
                }
                theStr.AppendLine();
            }

            //3) done
            return theStr.ToString();
        }
    }//end class
}///end namespace
