/*
 * Loads localized text into one table keyed by lowercase category.tag and answers lookups from it.
 * The static manager loads when the type initializes, reading the language and paths from the
 * global config. It reads every .txt, .ini or .cfg file under the language folder when that folder
 * exists, and otherwise a configured list of text resources. Each source is parsed into ## tagged
 * entries whose category is the file or resource name. ChangeLanguage writes the config before
 * reloading, so LoadAll picks up the new language.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using K;

namespace K
{
	public static class Lang
	{
		[System.Serializable]
		public class LocalizedString
		{
			private const string sCategory = "localizedstrings";
			[SerializeField]
			public string		_Tag;

			/// <summary>
			/// Looks the tag up in the localizedstrings category, so a missing entry shows the raw
			/// tag.
			/// </summary>
			public override string ToString()
			{
				return Lang.GetStr(sCategory, _Tag);
			}
		}

		public static CLocalizationManager sLocalizationManager = new CLocalizationManager();

		public class CLocalizationManager
		{
			/// <summary>
			/// Keys are category.tag in lowercase, for example gui.start; values are the entry
			/// text.
			/// </summary>
			public Hashtable			_Data = new Hashtable();
			
			protected List<string>	_AvailableLanguages;
			protected string		_CurrentLanguage = "english";
			protected string		_DirectoryPath	 = String.Empty;


			public CLocalizationManager()
			{
				LoadAll ();
			}
			
			public string GetStr(string inCategory, string inTag)
			{
				// Both parts are lowercased, so GetStr("GUI", "Start") finds gui.start. A miss is
				// logged once per key and returns inTag unchanged.
				string entryName = inCategory.ToLower() + "." + inTag.ToLower();

				if (_Data.ContainsKey(entryName))
				{
					return _Data[entryName] as string;
				}
				
				//has not returned any entries! error!
				Log.ErrorOnce("Localization: Failed to find Entry for: " + entryName);
				return inTag;
			}

			public bool HasStr(string inCategory, string inTag,  bool inReportError=false)
			{
				string entryName = inCategory.ToLower() + "." + inTag.ToLower();
				return HasStr(entryName, inReportError);
			}
			/// <summary>
			/// Unlike the two-part overload, this one does not lowercase the key, so it must be
			/// passed in lowercase to match.
			/// </summary>
			public bool HasStr(string inKey, bool inReportError=false)
			{
				bool hasEntry = _Data.ContainsKey(inKey);
				if (inReportError && !hasEntry)
				{
					//has not returned any entries! error!
					Log.ErrorOnce("Localization: Failed to find Entry for: " + inKey);
				}

				return hasEntry;
			}
			
			public List<string> GetAvailableLanguages()
			{
				// A successful folder listing is cached for the life of the manager. After an
				// exception the field stays null, and the next call tries again.
				if (_AvailableLanguages != null)
				{
					return _AvailableLanguages;
				}

				try
				{
					_AvailableLanguages = IO.GetFoldersInDir (GetLocalizationBaseDir());
				}
				catch (Exception ex)
				{
					Log.Error ("Localization: GetAvailableLanguages Error(" + _CurrentLanguage + "): Unhandled Exception: " + ex.ToString() );
				}
				
				return _AvailableLanguages;
			}
			
			public void ChangeLanguage(string inLanguage)
			{
				inLanguage = inLanguage.ToLower ().Trim();

				if (Lang.GetCurrentLanguage ().ToLower() == inLanguage)
				{
					//already in the current language
					return;
				}

				// Language names match folder names case-insensitively. The config must be written
				// before LoadAll, because LoadAll reads the language back from the config and not
				// from a parameter.
				GetAvailableLanguages();
				for (int i = 0; i < _AvailableLanguages.Count; ++i)
				{
					if (_AvailableLanguages[i].ToLower() == inLanguage)
					{
						//switch config setting
						Headliner.Globals.sCfg.SetStr ("LOCALIZATION.Language", inLanguage);

						
						LoadAll ();
					}
				}
			}

			protected string GetLocalizationBaseDir()
			{
				//check config for modded path
				string localizationPath	= Headliner.Globals.sCfg.GetStr ("LOCALIZATION.FilePath", "Localization\\");

				// The trailing backslash lets the language name be appended directly. With the
				// default setting, the result is the executable path followed by Localization\.
				if (!localizationPath.EndsWith ("\\"))
				{
					localizationPath += "\\";
				}

				return Unity.GetExecutablePath() + localizationPath;
			}


			protected string GetLocalizationDir()
			{
				//get based on selected language
				string langPath = GetLocalizationBaseDir () + Lang.GetCurrentLanguage();
				
				if (!langPath.EndsWith ("\\"))
				{
					langPath += "\\";
				}

				return langPath;
			}
			
			public string GetLocalizedConvoDir()
			{
				return GetLocalizationDir() + "convo\\";
			}

			public bool LoadAll()
			{
				// Data is cleared first, so a failure part-way leaves only what loaded before it.
				_Data.Clear();

				try
				{
					bool bForceLoadingFromResourcesFolder = Headliner.Globals.sCfg.GetBool ("LOCALIZATION.ForceLoadResource", false);

					
					_CurrentLanguage	= Lang.GetCurrentLanguage();
					_DirectoryPath		= GetLocalizationBaseDir();
					
					string langPath		= GetLocalizationDir();

					if (!bForceLoadingFromResourcesFolder && Directory.Exists (langPath))
					{
						Log.MsgVerbose ("K Localization: loading from physical files at: " + langPath);

						//iterate through every file
						DirectoryInfo dirInfo = new DirectoryInfo(langPath);
						// Subfolders are included, and a category is the file name alone, so files
						// with the same name in different subfolders feed the same category.
						FileInfo[] dirFiles = dirInfo.GetFiles("*.*", SearchOption.AllDirectories);
						foreach(FileInfo fileInfo in dirFiles)
						{
							//process any file that is a text or config .ini
							if (fileInfo.Extension == ".txt" ||
							    fileInfo.Extension == ".ini" ||
							    fileInfo.Extension == ".cfg")
							{
								//category equals the name of the file
								string nameOnly = fileInfo.Name.Substring(0, fileInfo.Name.Length - 4);
								// Cutting four characters drops the three-letter extension and its
								// dot: quests.txt becomes category quests.
								LoadFile(fileInfo.FullName, nameOnly);
							}
						}
					}
					else
					{
						if (bForceLoadingFromResourcesFolder)
						{
							Log.MsgVerbose ("K Localization: loading from resources since it was forced via Config");
						}
						else
						{
							Log.MsgVerbose ("K Localization: loading from resources since localization folder doesn't exist at: " + langPath);
						}

						//load from associated resources list
						string loadAllStr			= Headliner.Globals.sCfg.GetStr ("Localization.Categories", "localizedstrings;notification;quests;vignettes;wallplaques;gui;convo");
						string[] resourceNameList	= loadAllStr.Split(';');

						foreach(string resourceName in resourceNameList)
						{
							// The resource path is the base dir without its executable prefix and
							// with slashes swapped, then the language and category. The defaults
							// give Localization/english/gui; Resources.Load takes it without an
							// extension.
							LoadResource (_DirectoryPath.Substring (Unity.GetExecutablePath().Length).Replace ("\\","/") + _CurrentLanguage + "/" + resourceName, resourceName);

						}
					}
				}
				catch (Exception ex)
				{
					Log.Error ("Localization: Loading Error(" + _CurrentLanguage + "): Unhandled Exception: " + ex.ToString() );
					return false;
				}
				
				return true;
			}
			
			protected bool LoadFile(string inFileName, string inCategory)
			{
				try
				{
					if (Headliner.Globals.sCfg.GetBool("DEBUG.LogLocalizationLoading", false))
					{
						Log.Msg("KLocalization: Loading (" +  _CurrentLanguage + "), file (" + inFileName + ") in Category (" + inCategory + ")");
					}
					StreamReader streamReader = new StreamReader(inFileName);
					
					string data = streamReader.ReadToEnd();
					// An empty file counts as a failure: it is thrown here and logged by the catch
					// below.
					if (!String.IsNullOrEmpty(data))
					{
						ParseTextData(data, inCategory);
						return true;
					}
					else
					{
						throw(new Exception("KLocalization: ERROR: File failed to read: " + inFileName));
					}
					
				}
				catch (Exception ex)
				{
					
					Log.Error ("KLocalization: Loading Error(" + _CurrentLanguage + "), file (" + inFileName + "): Unhandled Exception: " + ex.ToString() );
				}
				
				return false;
			}		
			
			protected bool LoadResource(string inFileName, string inCategory)
			{
				try
				{
					TextAsset txtAsset = Resources.Load(inFileName) as TextAsset;
					if (txtAsset == null)
					{
						throw(new Exception("KLocalization: ERROR: Resources failed to open: " + inFileName));
					}
					
					return ParseTextData(txtAsset.text, inCategory);
				}
				catch (Exception ex)
				{
					Log.Error ("KLocalization: Loading Error(" + _CurrentLanguage + "), resource (" + inFileName + "): Unhandled Exception: " + ex.ToString() );
				}
				return false;
			}

			
			/// <summary>
			/// A line starting with ## opens a tag. The lines after it are trimmed and joined with
			/// newlines as its text, which is stored when the next tag or the end arrives. For
			/// example, ##Title then Line one and Line two in category gui stores gui.title as Line
			/// one, a newline, Line two. ##-- starts a block that is skipped up to a line
			/// containing --##.
			/// </summary>
			protected bool ParseTextData(string inData, string inCategory)
			{
				int lineNo = 0;
				try
				{
					inCategory = inCategory.ToLower();

					char[] trimChars = {' ','"'};
					StringReader stringReader = new StringReader(inData);
			
					string tag = string.Empty;
					string data = string.Empty;
			
					string line;
					bool discardingComments = false;
					for (;;)
					{
						line = stringReader.ReadLine ();

						if (discardingComments)
						{
							//find the end comment or EOF
							if (line == null || line.Contains ("--##"))
							{
								//end of comment
								discardingComments = false;
								// This reset also drops the block's own ## header, so the block
								// stores nothing.
								tag = string.Empty;
								data = string.Empty;
							}
							continue;
						}

						if (line == null || line.StartsWith ("##"))
						{
							//when we reach a tag or EOF: process the queued data from the previous tag and reset the data
							if (!string.IsNullOrEmpty(tag))
							{
								// Only trailing spaces and quotes are trimmed; a leading quote
								// stays in the text.
								data = data.TrimEnd (trimChars);

								//save previous tag + data
								if (string.IsNullOrEmpty (data))
								{
									//check for empty string!
									Log.WarnOnce ("KLocalization: ERROR: Empty tag [" + tag + "] in Category " + inCategory);
								}
								// Hashtable.Add throws on a key that already exists, and the catch
								// below then ends parsing of the rest of this text.
								_Data.Add(inCategory + '.' + tag.ToLower(), data);

								//reset data
								tag = string.Empty;
								data = string.Empty;
							}

						}

						if (line == null)
						{
							//EOF
							break;
						}
						
						line = line.Trim ();

						if (line.StartsWith("##"))
						{
							//found a new tag
							tag = line.Substring("##".Length).ToLower();

							if (tag.StartsWith("--"))
							{
								//disable reading
								discardingComments = true;
							}
						}
						else
						{
							//add this data to the current tag data
							if (!String.IsNullOrEmpty(data))
							{
								//on multiple lines, insert a new line
								data += Environment.NewLine; 
							}
							data += line;
						}
						// Lines inside a skipped block continue before this point, so the line
						// number in error messages leaves them out.
						++lineNo;
					}
					
				}
				catch (Exception ex)
				{
					Log.Error ("KLocalization: Parsing Error(" + _CurrentLanguage + "), Category [" + inCategory + "[" + lineNo.ToString() + "]: Unhandled Exception: " + ex.ToString() );
				}

				return false;
			}
		}


		public static string GetStr(string inCategory, string inTag)
		{
			return sLocalizationManager.GetStr (inCategory, inTag);
		}

		public static bool HasStr(string inCategory, string inTag, bool inReportError = false)
		{
			return sLocalizationManager.HasStr (inCategory, inTag, inReportError);
		}
		public static bool HasStr(string inKey)
		{
			//doesn't report errors by default because it's called all the time
			return sLocalizationManager.HasStr (inKey);
		}

		public static string GetCurrentLanguage()
		{
			// Read from the config on every call, defaulting to english.
			return Headliner.Globals.sCfg.GetStr ("LOCALIZATION.Language", "english");
		}
		
		public static bool IsCurrentLanguageDefault()
		{
			return Headliner.Globals.sCfg.GetStr ("LOCALIZATION.Language", "english").ToLower() == "english";
		}

		public static string GetStr(string inCategory, string inTag, params string[] inStrParams)
		{
			string returnString = sLocalizationManager.GetStr (inCategory, inTag);	

			//replace parameters
			int paramNo = 0;
			foreach (string param in inStrParams)
			{
				// Placeholders are $0$, $1$ and so on, in argument order: "Hello $0$" with "world"
				// gives "Hello world". A missing entry still gets the replacements applied to the
				// returned tag.
				returnString = returnString.Replace("$" + paramNo + "$", param);
				++paramNo;
			}

			return returnString;
		}
	}
};
