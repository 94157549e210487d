/*
 * Plays a NightDraft script by mapping each node type to a handler registered in the constructor.
 * Lines, waits and choices start coroutines on the "game" runner and pass them to RunCoroutine;
 * the other handlers act at once by setting variables, logging or ending at an endpoint. A line
 * waits for the game instance to report completion, then hides the speech bubble unless the next
 * node is a line by the same character. A choice publishes the script name, choice id and chosen
 * option id in static properties, logs and records the pick, and pushes the chosen option's
 * children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NightTools.Core;
using NightTools.Core.GameInstancing;
using NightTools.NightDraft;
using NightTools.Variables;
using UnityEngine;

public class RalraniaNightDraftPlayer : NightDraftBasePlayer
{
    /// <summary>
    /// Set by OnLineComplete and consumed by _WaitForLineSkip, which clears it so each line waits
    /// for its own completion.
    /// </summary>
    private bool _lineComplete = false;

    public static string latestScript
    {
        // Returns string.Empty instead of null, even if null was assigned.
        get { return string.IsNullOrEmpty(_latestScript) ? string.Empty : _latestScript; }
        private set { _latestScript = value; }
    }

    public static int latestNightDraftChoice { get; private set; }
    public static int latestNightDraftChoiceOptionSelected { get; private set; }

    private static string _latestScript = string.Empty;

    public RalraniaNightDraftPlayer(NightDraft nDraft, NightDraftDirector director, Action<string> onEnd)
        : base(nDraft, director, onEnd)
    {
        RegisterNodeTypeFunction<NightDraftLine>(PlayLine);
        RegisterNodeTypeFunction<NightDraftGoTo>(GoTo);
        RegisterNodeTypeFunction<NightDraftRemember>(Remember);
        RegisterNodeTypeFunction<NightDraftSetValue>(SetValue);
        RegisterNodeTypeFunction<NightDraftEndpoint>(TriggerEndpoint);
        RegisterNodeTypeFunction<NightDraftStageDirection>(ExecuteStageDirection);

        RegisterNodeTypeFunction<NightDraftChoice>(InitiateChoice);
        RegisterNodeTypeFunction<NightDraftIf>(PushIfObject);
        RegisterNodeTypeFunction<NightDraftWait>(Wait);
    }

    protected override void OnReachedEnd()
    {
    }

    protected virtual void GoTo(NightDraftGoTo goToObject)
    {
        GoToTag(goToObject.tag);
    }

    protected virtual void PlayLine(NightDraftLine lineObject)
    {
        RunCoroutine(AsyncHelper.StartCoroutine(this._PlayLine(lineObject), "game"));
    }

    private IEnumerator _PlayLine(NightDraftLine lineObject)
    {
        // Fetched as a linked node so the node after it can be inspected once the line finishes.
        var node = draft.GetObjectForID(lineObject.id);

        RalraniaGameInstance.current.PlayLine(lineObject.line, this.OnLineComplete);
        yield return AsyncHelper.StartCoroutine(this._WaitForLineSkip(), "game");

        // An exact type match, so subclasses of NightDraftLine do not count as a following line.
        if (node.Next != null && node.Next.Value.GetType() == typeof(NightDraftLine))
        {

            var nextLine = (NightDraftLine)node.Next.Value;

            if (nextLine.line != null && lineObject.line != null)
            {
                if (nextLine.line.character == lineObject.line.character)
                {
                    // same character is going to say the next thing, we don't need to hide the bubble.
                    yield break;
                }
            }
        }

        // Reached only when the next node is not a line by the same character; after hiding the
        // bubble, the coroutine waits 0.1 seconds before ending.
        if (RalraniaGameInstance.current.shotManager.currentShot != null && RalraniaGameInstance.current.shotManager.currentShot.hasCurrentBubble)
        {
            RalraniaGameInstance.current.shotManager.currentShot.HideCurrentBubble();
            yield return new WaitForSeconds(0.1f);
        }
    }

    private void OnLineComplete()
    {
        this._lineComplete = true;
    }

    /// <summary>
    /// Waits two frames before polling; a completion reported during those frames is still seen
    /// because the flag persists. One more frame passes after the flag is cleared.
    /// </summary>
    private IEnumerator _WaitForLineSkip()
    {
        yield return null;
        yield return null;

        while (!this._lineComplete)
        { 
            yield return null;
        }

        this._lineComplete = false;
        yield return null;
    }

    protected virtual void Remember(NightDraftRemember remember) 
    {
        Debug.Log("remembering: " + remember.variableReference.bankID + "." + remember.variableReference.variableID + ": " + remember.variableReference.text);
    	
    	// check if there's a dependency id version
    	GameVariableBank bank = draft.GetVariableBankDependency(remember.variableReference.bankID);
    	
    	// Uses the draft's dependency bank with that id when one exists, otherwise the draft's own
    	// bank, and marks the variable true.
    	GameInstance.current.variables.SetState(
    		bank == null ? draft.variableBank : bank, 
    		remember.variableReference.variableID,
    		true);
    }
    
    protected virtual void SetValue(NightDraftSetValue setVal) 
    {
        // Logs with the same text as Remember; the assignment itself is done by the node's Set.
        Debug.Log("remembering: " + setVal.variableReference.bankID + "." + setVal.variableReference.variableID + ": " + setVal.variableReference.text);
    	
        setVal.Set(NightTools.Core.GameInstancing.GameInstance.current.variables);
    }
    
    protected virtual void TriggerEndpoint(NightDraftEndpoint endpoint)
    {
        Debug.Log("Exiting with endpoint: " + endpoint.name);
        End(endpoint);
    }
    
    protected virtual void ExecuteStageDirection(NightDraftStageDirection dir)
    {
        // Stage directions are only logged; nothing on stage changes here.
        Debug.Log(string.Format("  Action:  ({0})", dir.stageDirection));
    }

    protected virtual void Wait(NightDraftWait wait)
    {
        RunCoroutine(AsyncHelper.StartCoroutine(this.WaitSeconds(wait.waitTime), "game"));
    }

    private IEnumerator WaitSeconds(float time)
    {
        yield return new WaitForSeconds(time);
    }
        

    protected virtual void InitiateChoice(NightDraftChoice choice)
    {
        latestScript = draft.name;
        latestNightDraftChoice = choice.id;
        // -1 means no option has been chosen yet; ExecuteTestChoice replaces it with the chosen
        // option's id.
        latestNightDraftChoiceOptionSelected = -1;

        RalraniaGameInstance.current.ShowMainCharacter();

        RunCoroutine(AsyncHelper.StartCoroutine(this.ExecuteTestChoice(choice), "game"));
    }

    private IEnumerator ExecuteTestChoice(NightDraftChoice choice)
    {
        var choiceInstance = RalraniaGameInstance.current.InitiateChoice(choice.GenerateChoice());
        var options = choice.choices;

        // Polls once per frame until the player picks an option.
        while (!choiceInstance.wasSelected)
        {
            yield return null;
        }

        // selectedIndex is a position in options, while stored and logged values use that option's
        // id; for example, index 1 holding option id 12 records 12.
        var selectedOptionID = options[choiceInstance.selectedIndex].id;

        // Logging is skipped when no GameManager exists, but the choice is still recorded and
        // branched on.
        if (NightTools.Core.GameInstancing.GameManager.main != null)
        {
            var cont = NightTools.Core.GameInstancing.GameManager.main.gameController as RalraniaGameController;
            cont.appEventLogger.LogEvent("dialogue_chosen", new Dictionary<string, object>{
                {"script", this.draft.name},
                {"choice_id", choice.id},
                {"choice_description", choice.description},
                {"selected_option", selectedOptionID},
                {"selected_text", options[choiceInstance.selectedIndex].choiceTextID},
            });
        }

        latestNightDraftChoiceOptionSelected = selectedOptionID;

        RalraniaGameInstance.current.RecordChoice(this.draft.name, choice.id, selectedOptionID);
        // Pushes the chosen option's children, so the script continues down that branch.
        this.PushChildrenOf(options[choiceInstance.selectedIndex]);
    }
}
