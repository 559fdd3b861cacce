/*
 * Interprets one line of script text and compares script values. Evaluate splits the line at
 * spaces outside double quotes and handles LOG and CFG_LOGALL itself. For any other command it
 * returns false, so a subclass that overrides it can take over. TestCmdsLength gives such handlers
 * a shared check on the number of arguments. CompareGameVars is static and works on its own: it
 * reads an operator prefix off the second operand, then tries int, float, bool and finally string
 * comparison.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using K;

namespace K
{
	public class KScriptEvaluator : MonoBehaviour 
	{
		public class CParamList : System.Collections.Generic.List<string>
		{
		}

		protected enum ECompareType
		{
			ECT_Equals			= 0,
			ECT_NotEquals		= 1,
			ECT_Greater			= 2,
			ECT_GreaterEquals	= 3,
			ECT_Smaller			= 4,
			ECT_SmallerEquals	= 5,
		}
	
		/// <summary>
		/// Returns true when the script was handled here, an empty script included, and false when
		/// the first word is not a known command. With inVerifyOnly set, commands are still
		/// recognised but nothing is logged, so a script can be checked without being run.
		/// </summary>
		public virtual bool Evaluate(string inContext, string inScript , out CParamList oReturnVals, bool inVerifyOnly = false)
		{
			oReturnVals = new CParamList();
			if (string.IsNullOrEmpty(inScript))
			{
				Log.Warn("Scripty[" + inContext + "]: got an empty script!");
				return true;
			}

			if (!inVerifyOnly)
			{
				bool debugLog = false;
				debugLog |= (inContext == "convo" && Headliner.Globals.sCfg.GetBool("DEBUG.LogScriptyConvo", false));
				debugLog |= (inContext == "quest" && Headliner.Globals.sCfg.GetBool("DEBUG.LogScriptyQuest", false));
				if (debugLog)
				{
					Log.Msg("Scripty[" + inContext + "]: " + inScript);
				}
			}

			// force space seperator but keep line content in quotes
			string[] words =  Regex.Split (inScript, @"(?<=^[^""]*(?:""[^""]*""[^""]*)*) (?=(?:[^""]*""[^""]*"")*[^""]*$)");
			if (words.Length == 0)
			{
				Log.Error ("Scripty[" + inContext + "]: failed to split script: " + inScript);
				return true; //error handled.
			}

			// The split only matches a space with an even number of double quotes on each side, so
			// LOG "a b" splits into LOG and "a b", quotes kept. The command word is matched
			// case-insensitively.
			string firstWord = words[0].ToUpper();
			if (firstWord == "LOG")
			{
				if (!inVerifyOnly)
				{
					// Only the second word is logged, so a message with spaces must be quoted to
					// appear in full.
					Log.Msg ("Scripty[" + inContext + "] Log: " + (words.Length > 1 ? words[1] : String.Empty));
				}
				return true;
			}
			else if (firstWord == "CFG_LOGALL")
			{
				if (!inVerifyOnly)
				{
					Log.Msg ("Scripty[" + inContext + "] Logging Config Vars: \n" + Headliner.Globals.sCfg.GetVarListStr());
				} 
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns false and logs all the words when inCmds has fewer than inLength entries; for
		/// example, a minimum of 3 fails on a two-word script.
		/// </summary>
		protected bool TestCmdsLength(string inContext, string[] inCmds, int inLength)
		{
			if (inCmds.Length < inLength)
			{
				string cmdsString = String.Empty;
				foreach(string cmd in inCmds)
				{
					cmdsString += cmd + " ";
				}
				Log.Error("Scripty[" + inContext + "]: not enough params (min " + inLength + " for command: " + cmdsString);
				return false;
			}
			return true;
		}


		// returns true if expresion is true, false if expression is false
		public static bool CompareGameVars(string inA, string inB, bool inIsCaseSensitive)
		{
			// With no operator prefix the comparison is equality. Two-character operators are
			// tested before their one-character prefixes, so ">= 3" reads as greater-or-equal 3
			// and not as greater than "=3". Example: inA "5" with inB ">= 3" gives 5 >= 3, which
			// is true.
			string varA = inA.Trim();
			// determine compare operator
			string varB = inB.Trim();
			ECompareType compare = ECompareType.ECT_Equals;
			bool performStringComparison = false;
			if (varB.StartsWith("=="))
			{
				compare = ECompareType.ECT_Equals;
				varB = varB.Remove(0, 2);
			}
			else if (varB.StartsWith("="))
			{
				compare = ECompareType.ECT_Equals;
				varB = varB.Remove(0, 1);
			}
			else if (varB.StartsWith("!="))
			{
				compare = ECompareType.ECT_NotEquals;
				varB = varB.Remove(0, 2);
			}
			else if (varB.StartsWith("<="))
			{
				compare = ECompareType.ECT_SmallerEquals;
				varB = varB.Remove(0, 2);
			} 
			else if (varB.StartsWith(">="))
			{
				compare = ECompareType.ECT_GreaterEquals;
				varB = varB.Remove(0, 2);
			} 
			else if (varB.StartsWith("<"))
			{
				compare = ECompareType.ECT_Smaller;
				varB = varB.Remove(0, 1);
			} 
			else if (varB.StartsWith(">"))
			{
				compare = ECompareType.ECT_Greater;
				varB = varB.Remove(0, 1);
			} 
			varB = varB.Trim();

			// Lowercasing happens before quotes are stripped, so quoted text is compared
			// case-insensitively too.
			if (!inIsCaseSensitive)
			{
				varB = varB.ToLower();
				varA = varA.ToLower();
			}
			// A quote around either side forces a string comparison, even when the other side is
			// numeric.
			if (Strings.IsDoubleQuoteWrapper(varA))
			{
				varA = Strings.RemoveFirstLast(varA);
				performStringComparison = true;
			}
			if (Strings.IsDoubleQuoteWrapper(varB))
			{
				varB = Strings.RemoveFirstLast(varB);
				performStringComparison = true;
			}

			bool expresionIsTrue = false;
			if (!performStringComparison)
			{
				// perform numerical comparisons on float and int
				int[] intsA = new int[2]; //psuedo pass-by-reference hack to allow us to test each type w/o code duplication
				float[] floatsA = new float[2];
				bool[] boolsA = new bool[2];

				// Ints are tried first, so 3 and 3 compare exactly. 3 and 3.0 fail the int parse
				// and fall to the float branch, where Approximately makes them equal.
				if (int.TryParse(varA, out intsA[0]) && int.TryParse(varB, out intsA[1]))
				{
					switch (compare)
					{
					case ECompareType.ECT_Equals:
						expresionIsTrue = (intsA[0] == intsA[1]);
						break;
					case ECompareType.ECT_NotEquals:
						expresionIsTrue = (intsA[0] != intsA[1]);
						break;
					case ECompareType.ECT_Smaller:
						expresionIsTrue = (intsA[0] < intsA[1]);
						break;
					case ECompareType.ECT_SmallerEquals:
						expresionIsTrue = (intsA[0] <= intsA[1]);
						break;
					case ECompareType.ECT_Greater:
						expresionIsTrue = (intsA[0] > intsA[1]);
						break;
					case ECompareType.ECT_GreaterEquals:
						expresionIsTrue = (intsA[0] >= intsA[1]);
						break;
					}
					// numerical compare: done
				}
				else if (float.TryParse(varA, NumberStyles.Float, CultureInfo.InvariantCulture, out floatsA[0]) && float.TryParse(varB, NumberStyles.Float, CultureInfo.InvariantCulture, out floatsA[1]))
				{
					// approximately equal float comparison
					switch (compare)
					{
					// Floats are parsed with the invariant culture, so a dot is the decimal
					// separator whatever the system locale.
					case ECompareType.ECT_Equals:
							expresionIsTrue = Mathf.Approximately(floatsA[0], floatsA[1]);
						break;
					case ECompareType.ECT_NotEquals:
							expresionIsTrue = !Mathf.Approximately(floatsA[0], floatsA[1]);
						break;
					case ECompareType.ECT_Smaller:
						expresionIsTrue = (floatsA[0] < floatsA[1]);
						break;
					case ECompareType.ECT_SmallerEquals:
						expresionIsTrue = (floatsA[0] <= floatsA[1]);
						break;
					case ECompareType.ECT_Greater:
						expresionIsTrue = (floatsA[0] > floatsA[1]);
						break;
					case ECompareType.ECT_GreaterEquals:
						expresionIsTrue = (floatsA[0] >= floatsA[1]);
						break;
					}
					// numerical compare: done
				}
				else if (Parse.BoolTryParse(varA, out boolsA[0]) && Parse.BoolTryParse(varB, out boolsA[1]))
				{
					// boolean comparison
					if (compare == ECompareType.ECT_Equals)
					{
						expresionIsTrue = (boolsA[0] == boolsA[1]);
					}
					else
					{
						// Any operator other than equality, including < and >=, means not-equals
						// for bools.
						expresionIsTrue = !(boolsA[0] == boolsA[1]);
					}
				}
				else
				{
					// string
					performStringComparison = true;
				}
			}

			// if it wasn't numeric, do string comparison
			if (performStringComparison)
			{
				// string comparison
				if (compare == ECompareType.ECT_Equals)
				{
					expresionIsTrue = (varA == varB);
				}
				else
				{
					// Strings have no ordering here: any non-equality operator becomes not-equals
					// on the possibly lowercased text.
					expresionIsTrue = (varA != varB);
				}
			}

			return expresionIsTrue;
		}
	}
}
