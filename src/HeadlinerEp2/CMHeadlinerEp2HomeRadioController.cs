/*
 * Builds a random radio broadcast from scenario radio data and plays it through the
 * CMStreetChatterDialogue on this object. Entries are drawn in a fixed order: optional intro,
 * main, split, main, ending. Each one goes through the text preparer with the "Radio" context, and
 * the results are joined with newlines and split back into dialogue lines. Only the two main picks
 * receive the progress object's used ID list; the others pass null.
 */
using K;
using System.Collections.Generic;
using UnityEngine;

namespace HeadlinerEp2
{
    public class CMHeadlinerEp2HomeRadioController : Headliner.CMBaseBehaviour
    {
        public bool _DebugLog;
        protected Headliner.CMStreetChatterDialogue _Dialogue;
        public bool _IncludeIntro = true;

        public CMHeadlinerEp2HomeRadioController()
        {
        }

        public override void OnGameStart()
        {
            base.OnGameStart();

            Headliner.CTextPreparer textPreparer = Headliner.CTextPreparer.Get();

            var radioData = Headliner.CMScenarioInfo.Get().GetComponent<CMHeadlinerEp2RadioData>();
            var radioProgress = Headliner.CMScenarioProgress.Get().GetComponent<CMHeadlinerEp2RadioDataProgress>();

            if (radioData == null)
            {
                LogErrorOnce("Radio Data is null ACK!");
                // Without radio data the controller removes its own object at once, so no dialogue
                // starts.
                DestroyImmediate(gameObject);
                return;
            }

            List<string> usedIDs = radioProgress._UsedIDs;
            List<string> outputLines = new List<string>();

            if (_IncludeIntro)
            {
                outputLines.Add(radioData.GetRandomEntryOfType("intro", null)._Contents);
            }

            outputLines.Add(radioData.GetRandomEntryOfType("main", usedIDs)._Contents);
            outputLines.Add(radioData.GetRandomEntryOfType("split", null)._Contents);
            outputLines.Add(radioData.GetRandomEntryOfType("main", usedIDs)._Contents);
            outputLines.Add(radioData.GetRandomEntryOfType("ending", null)._Contents);

            if (_DebugLog)
            {
                foreach (var line in outputLines)
                {
                    Log("Got Line:\n" + line);
                }
            }

            string text = string.Empty;
            foreach (var line in outputLines)
            {
                // The separator is added only once text is non-empty, so there is no leading
                // newline and an empty prepared line at the start adds no blank entry.
                if (text != string.Empty)
                {
                    text += "\n";
                }

                text += textPreparer.Prepare(line, "Radio");
            }

            if (_DebugLog)
            {
                Log("fulltext:\n" + text);
            }

            _Dialogue = GetComponent<Headliner.CMStreetChatterDialogue>();
            // Replaces the dialogue component's lines before starting it; a prepared line that
            // contains newlines becomes several entries.
            _Dialogue._Dialogue = text.Split('\n');
            _Dialogue.StartDialogue();
        }

    }
}
