/*
 * Tutorial popup that sends StarTrackFirstRankTutorialClosed after the base close handling.
 */
using UnityEngine;

public class PopupFirstRankTutorial : PopupBase
{

	protected override void OnEnterClosed(FSM.State state)
	{
		base.OnEnterClosed(state);
		EventManager.SendSimpleEvent(Events.StarTrackFirstRankTutorialClosed);
	}
}
