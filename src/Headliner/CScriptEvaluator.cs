/*
 * Interprets the short text scripts used by game data. Effect runs a single command, Check
 * evaluates a condition with &&, || and a leading !, and VerifyScript checks a script's parameters
 * and IDs without running it. Each method splits a statement on single spaces and upper-cases the
 * first word. It then tries a fixed set of built-in commands backed by the shop, newspaper, quota
 * and build-info singletons, then the overridable Inner* hook, and finally hands the whole text to
 * the scenario Vars object. Most commands need the scenario progress singleton and its Vars; when
 * they are missing, the command logs and returns a fallback.
 */
using UnityEngine;
using Headliner.Newspapers;

namespace Headliner {
    public class CScriptEvaluator : MonoBehaviour {
        public static CScriptEvaluator sInstance;
        public bool _DebugLog;

        public bool _DontDestroyOnLoad = true;

        /// <summary>
        /// Returns true for null or empty text and for every built-in command, even one that only
        /// logged an error. It returns false only when the Vars fallback rejects the text or Vars
        /// do not exist yet. &amp;&amp; and || are not split here, so the whole text is one
        /// command.
        /// </summary>
        virtual public bool Effect(string inScript) {
            if (string.IsNullOrEmpty(inScript))
                return true;

            // Split the scripts into words and get the command
            string[] words = inScript.Trim().Split(' ');
            // Splitting on single spaces means two spaces in a row produce an empty word and shift
            // the parameters: "SHOP_BUY  hat" has an empty words[1].
            string command = words[0].ToUpper();

            #region Built-In Checks
            if (command == "LOG") {
                // The message is cut from the untrimmed text by the length of "LOG ", so "LOG
                // hello" logs "hello".
                K.Log.Msg(inScript.Substring("LOG ".Length));
                return true;
            }
            else if (command == "SHOP_BUY") {
                if (CMScenarioProgress.sInstance != null) {
                    var shopData = CMScenarioProgress.sInstance.GetComponent<CMShopDataState>();
                    // A missing CMShopDataState component is passed over without a log, unlike the
                    // newspaper commands below.
                    if (shopData)
                        shopData.Purchase(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
                }
                else {
                    LogError("Scenario Progress is not ready!", inScript);
                }
                return true;
            }
            else if (command == "SHOP_UNBUY") {
                if (CMScenarioProgress.sInstance != null) {
                    var shopData = CMScenarioProgress.sInstance.GetComponent<CMShopDataState>();
                    if (shopData)
                        shopData.RemovePurchased(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
                }
                else {
                    LogError("Scenario Progress is not ready!", inScript);
                }
                return true;
            }
            else if (command == "NEWS_APPROVE") {
                if (CMScenarioProgress.sInstance != null) {
                    var approvalData = CMScenarioProgress.sInstance.GetComponent<CMNewspaperDataState>();
                    if (approvalData) {
                        approvalData.ApproveOrBan(words[1], true);
                    }
                    else {
                        LogError("CMNewspaperDataState doesn't exist!", inScript);
                    }
                }
                else {
                    LogError("Scenario Progress is not ready!", inScript);
                }
                return true;
            }
            else if (command == "NEWS_BAN") {
                if (CMScenarioProgress.sInstance != null) {
                    var approvalData = CMScenarioProgress.sInstance.GetComponent<CMNewspaperDataState>();
                    if (approvalData) {
                        approvalData.ApproveOrBan(words[1], false);
                    }
                    else {
                        LogError("CMNewspaperDataState doesn't exist!", inScript);
                    }
                }
                else {
                    LogError("Scenario Progress is not ready!", inScript);
                }
                return true;
            }
            #endregion Built-In Checks

            else {
                // Subclass commands are tried only after the built-ins, so a hook cannot redefine
                // a built-in name.
                if (InnerEffect(command, words))
                    return true;

                // Default: Parse as a VARs script
                DebugLog("Effect called and wasn't hadled, assuming VARs: " + inScript);

                if (CMScenarioProgress.sInstance != null && CMScenarioProgress.sInstance.Vars != null) {
                    // Vars receive the full original text, not the split words.
                    if (!CMScenarioProgress.sInstance.Vars.EffectScript(inScript)) {
                        K.Log.Error("ScriptEvaluator: Unrecognized Effect command: " + inScript);
                        return false;
                    }
                }
                else {
                    K.Log.Error("ScriptEvaluator: Calling Effect() on Vars before Vars are created: " + inScript);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Evaluates a condition and returns its truth; empty text counts as true. All &amp;&amp;
        /// splits happen before any ||, so "A || B &amp;&amp; C" is evaluated as (A || B)
        /// &amp;&amp; C. Each piece is checked recursively: &amp;&amp; stops at the first false
        /// piece and || at the first true one.
        /// </summary>
        virtual public bool Check(string inScript) {
            if (string.IsNullOrEmpty(inScript))
                return true;

            // METASCRIPTS
            if (inScript.Contains("&&")) {
                var statements = K.Strings.Split(inScript, "&&");
                for (int j = 0; j < statements.Length; ++j) {
                    if (!Check(statements[j]))
                        return false;
                }
                return true;
            }

            if (inScript.Contains("||")) {
                var statements = K.Strings.Split(inScript, "||");
                bool anyTrue = false;
                for (int j = 0; j < statements.Length; ++j) {
                    if (Check(statements[j])) {
                        anyTrue = true;
                        break;
                    }
                }
                return anyTrue;
            }

            // Negation applies only to a single leaf after operator splitting, so "!A && B"
            // negates A alone. Only one "!" is removed, so "!!A" sends "!A" on down the chain.
            bool negate = false;
            if (inScript.Trim().StartsWith("!")) {
                negate = true;
                // Leading spaces are trimmed before the "!" is removed.
                inScript = inScript.Trim().Substring(1);
            }

            // Split the scripts into words and get the command
            string[] words = inScript.Trim().Split(' ');
            string command = words[0].ToUpper();
            // Stays true unless InnerCheck sets it. LOG, and any built-in branch that logs an
            // error instead of returning, therefore end with true, and negate is not applied to
            // this value.
            bool returnVal = true;

            #region Built-In Checks
            if (command == "LOG") {
                K.Log.Msg(inScript.Substring("LOG ".Length));
            }
            else if (command == "IS_POINTER_MODE") {
                bool isPointer = Inputter.IsPointerMode();
                return negate ? !isPointer : isPointer;
            }
            else if (command == "CFG_IS_TRUE") {
                bool fallback = false;
                if (words.Length > 2) {
                    var bstring = words[2].Trim().ToLower();
                    // The optional third word sets the default used when the key is absent.
                    // "CFG_IS_TRUE SOME.KEY 1" or "... TRUE" defaults to true; anything else
                    // defaults to false.
                    fallback = (bstring == "1" || bstring == "true");
                }
                bool cfgVal = (Globals.sCfg.GetBool(words[1], fallback));
                return negate ? !cfgVal : cfgVal;
            }
            else if (command == "IS_PAXDEMO") {
                if (CGameBuildInfo.sInstance != null) {
                    bool isPax = CGameBuildInfo.sInstance._IsPAXDemo;
                    return negate ? !isPax : isPax;
                }
                else {
                    LogError("CGameBuildInfo Instance is not ready!", inScript);
                }
            }
            else if (command == "BOUGHT") {
                if (CMScenarioProgress.sInstance != null) {
                    var shopData = CMScenarioProgress.sInstance.GetComponent<CMShopDataState>();
                    if (shopData) {
                        bool isBought = shopData.HasPurchased(words[1]);
                        return negate ? !isBought : isBought;
                    }
                }
                else {
                    LogError("Scenario Progress is not ready!", inScript);
                }
            }
            else if (command == "NEWS_IS_APPROVED" || command == "NEWS_APPROVED") {
                if (CMScenarioProgress.sInstance != null) {
                    var approvalData = CMScenarioProgress.sInstance.GetComponent<CMNewspaperDataState>();
                    if (approvalData) {
                        var isApproved = approvalData.IsApproved(words[1]);
                        return negate ? !isApproved : isApproved;
                    }
                    else {
                        LogError("CMNewspaperDataState doesn't exist!", inScript);
                    }
                }
                else {
                    LogError("Scenario Progress is not ready!", inScript);
                }
            }
            else if (command == "NEWS_IS_BANNED" || command == "NEWS_BANNED") {
                if (CMScenarioProgress.sInstance != null) {
                    var approvalData = CMScenarioProgress.sInstance.GetComponent<CMNewspaperDataState>();
                    if (approvalData) {
                        // Banned here means "not approved", so a paper that was never approved
                        // counts as banned.
                        var isBanned = !approvalData.IsApproved(words[1]);
                        return negate ? !isBanned : isBanned;
                    }
                    else {
                        LogError("CMNewspaperDataState doesn't exist!", inScript);
                    }
                }
                else {
                    LogError("Scenario Progress is not ready!", inScript);
                }
            }
            else if (command == "HAS_NEWSPAPER_QUOTAS") {
                if (CMScenarioProgress.sInstance != null && CMScenarioInfo.sInstance != null) {
                    int curDay = CMScenarioProgress.Get().Vars._CurrentDay;
                    int approveQuota;
                    int banQuota;
                    CMNewspaperQuotasData quotaData = CMScenarioInfo.Get().GetComponent<CMNewspaperQuotasData>();
                    quotaData.GetApprovalCountForDay(curDay, out approveQuota, out banQuota);
                    // True unless both quotas are negative: approve -1 with ban 2 gives true, and
                    // both -1 gives false.
                    var isApprovalQuota = !(approveQuota < 0 && banQuota < 0);
                    return negate ? !isApprovalQuota : isApprovalQuota;
                }
                else {
                    LogError("Scenario Progress is not ready!", inScript);
                }
            }
            else if (command == "NEWSPAPER_QUOTAS_ARE_EXACT_AMOUNT") {
                if (CMScenarioProgress.sInstance != null && CMScenarioInfo.sInstance != null) {
                    int curDay = CMScenarioProgress.Get().Vars._CurrentDay;
                    int approveQuota;
                    int banQuota;
                    CMNewspaperQuotasData quotaData = CMScenarioInfo.Get().GetComponent<CMNewspaperQuotasData>();
                    quotaData.GetApprovalCountForDay(curDay, out approveQuota, out banQuota);
                    // Compares the two counts directly, so approve 2 with ban 2 gives true, and so
                    // do both -1. This branch returns without applying negate.
                    return approveQuota == banQuota;
                }
                else {
                    LogError("Scenario Progress is not ready!", inScript);
                }
            }
            else if (command == "IS_PIRATED") {
                return CGameBuildInfo.Get().IsPirated();
            }
            #endregion Built-In Checks

            else if (InnerCheck(command, words, out returnVal)) {
                // Do nothing
            }
            else {
                // Default: Parse as a VARs script
                DebugLog("Check called and wasn't hadled, assuming VARs: " + inScript);

                // Unlike the fallthrough built-ins, the Vars result has negate applied. Vars
                // receive the text with any leading "!" already removed.
                if (CMScenarioProgress.sInstance != null && CMScenarioProgress.sInstance.Vars != null) {
                    DebugLog("> Evaluating as VARs");
                    bool result = CMScenarioProgress.sInstance.Vars.CheckScript(inScript);
                    return negate ? !result : result;
                }
                else {
                    LogError("ScriptEvaluator: Calling Check() on Vars before Vars are created", inScript);
                    return false;
                }
            }


            // Reached for LOG, for built-ins that logged an error, and for commands handled by
            // InnerCheck, whose oReturn value is returned as given.
            return returnVal;
        }
        /// <summary>
        /// Skips operators, negation and built-ins and passes the whole text to
        /// Vars.CheckDayScript. Returns false if Vars do not exist yet.
        /// </summary>
        virtual public bool CheckDayReq(string inScript) {
            DebugLog("CheckDayReq called: " + inScript);

            if (CMScenarioProgress.sInstance != null && CMScenarioProgress.sInstance.Vars != null) {
                DebugLog("> Evaluating as VARs");
                return CMScenarioProgress.sInstance.Vars.CheckDayScript(inScript);
            }
            else {
                LogError("Calling CheckDayReq() on Vars before Vars are created", inScript);
                return false;
            }
        }

        /// <summary>
        /// Reports problems only through logs. It splits on &amp;&amp; and then || like Check, but
        /// visits every piece, so all problems in a compound script are logged. No leading "!" is
        /// removed, so a negated leaf reaches the chain with "!" still on its first word.
        /// </summary>
        virtual public void VerifyScript(string inScript, string inErrorPrefix) {
            if (string.IsNullOrEmpty(inScript))
                return;

            // METASCRIPTS
            if (inScript.Contains("&&")) {
                var statements = K.Strings.Split(inScript, "&&");
                for (int j = 0; j < statements.Length; ++j) {
                    VerifyScript(statements[j], inErrorPrefix);
                }
                return;
            }

            if (inScript.Contains("||")) {
                var statements = K.Strings.Split(inScript, "||");
                for (int j = 0; j < statements.Length; ++j) {
                    VerifyScript(statements[j], inErrorPrefix);
                }
                return;
            }

            // Split the scripts into words and get the command
            string[] words = inScript.Trim().Split(' ');
            string command = words[0].ToUpper();

            #region Built-In Checks

            if (command == "LOG") {
                // Skip
            }
            else if (command == "IS_PAXDEMO") {
                // Skip
            }
            else if (command == "IS_PIRATED") {
                // Skip
            }
            else if (command == "CFG_IS_TRUE") {
                // Only checks that a key is present; the key itself is not looked up.
                if (words.Length <= 1)
                    LogError("Not enough params", inScript);
            }
            else if (command == "BOUGHT" || command == "SHOP_BUY" || command == "SHOP_UNBUY") {
                if (words.Length <= 1)
                    LogError("Not enough params", inScript);
                else {
                    // IDs are looked up in CMShopData on CMScenarioInfo, not in the purchase state
                    // that Effect and Check use. If CMShopData is missing, the check is skipped
                    // without a log.
                    if (CMScenarioInfo.sInstance != null) {
                        var shopData = CMScenarioInfo.sInstance.GetComponent<CMShopData>();
                        if (shopData && !shopData.HasEntryByID(words[1]))
                            LogError("Failed to find Shop Item", inScript);
                    }
                    else {
                        LogError("Scenario Progress is not ready to verify: ", inScript);
                    }
                }
            }
            else if (command == "NEWS_APPROVED" || command == "NEWS_BANNED" || command == "NEWS_IS_APPROVED" || command == "NEWS_IS_BANNED") {
                if (words.Length <= 1)
                    LogError("Not enough params", inScript);
                else if (CMScenarioProgress.sInstance != null) {
                    // Readiness is judged from CMScenarioProgress, but the ID is checked in the
                    // newspaper database singleton.
                    var newspaperDatabase = CMNewspaperDataBase.Get();
                    if (!newspaperDatabase.PaperExists(words[1])) {
                        LogError("Failed to find Newspaper of ID [" + words[1] + "]", inScript);
                    }
                }
                else {
                    LogError("Scenario Progress is not ready!", inScript);
                }
            }
            else if (command == "HAS_NEWSPAPER_QUOTAS" || command == "NEWSPAPER_QUOTAS_ARE_EXACT_AMOUNT") {
                // Skip
            }
            #endregion Built-In Checks

            else if (InnerVerify(command, words)) {
                // Do nothing
            }
            else {
                // Default: Verify as a VARs script
                DebugLog("Verify called and wasn't hadled, assuming VARs: " + inScript);

                if (CMScenarioProgress.sInstance != null && CMScenarioProgress.sInstance.Vars != null) {
                    DebugLog("> Evaluating as VARs");
                    // inErrorPrefix is passed on only in this path and its error log; the built-in
                    // checks log without it.
                    CMScenarioProgress.sInstance.Vars.VerifyScript(inScript, inErrorPrefix);
                }
                else {
                    LogError(inErrorPrefix + " - ScriptEvaluator: Calling VerifyScript() on Vars before Vars are created", inScript);
                }
            }
        }
        protected void DebugLog(string inMsg) {
            if (_DebugLog)
                K.Log.Msg("CScriptEvaluator: " + inMsg);
        }
        /// <summary>
        /// Appends " | Script: " and the text only when a script is given, giving messages like
        /// "CScriptEvaluator: Not enough params | Script: BOUGHT".
        /// </summary>
        protected void LogError(string inMsg, string inScript = "") {
            K.Log.Error("CScriptEvaluator: " + inMsg + ((!string.IsNullOrEmpty(inScript)) ? (" | Script: " + inScript) : string.Empty));
        }

        /// <summary>
        /// Extension points for subclasses, which return true when they handled the command.
        /// InnerCheck also writes the condition's result to oReturn, which Check returns directly.
        /// The defaults handle nothing, so unknown commands fall through to Vars.
        /// </summary>
        virtual protected bool InnerEffect(string inCommand, string[] inParams) { return false; }
        virtual protected bool InnerCheck(string inCommand, string[] inParams, out bool oReturn) { oReturn = false; return false; }
        virtual protected bool InnerVerify(string inCommand, string[] inParams) { return false; }

        #region Instancing
        /// <summary>
        /// Keeps the first instance. A later one destroys its whole GameObject, so any other
        /// components on that object go with it.
        /// </summary>
        virtual public void Awake() {
            if (sInstance != null) {
                DestroyImmediate(gameObject);
                return;
            }

            sInstance = this;
            if (_DontDestroyOnLoad) {
                DontDestroyOnLoad(gameObject);
            }
        }

        /// <summary>
        /// Clears sInstance only when it points here, so destroying a duplicate does not null out
        /// the live instance.
        /// </summary>
        virtual public void OnDestroy() {
            if (sInstance == this)
                sInstance = null;
        }

        public static CScriptEvaluator Get() {
            return sInstance;
        }
        #endregion Instancing
    }

}
