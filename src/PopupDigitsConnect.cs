/*
 * Popup offering a connect action, which has an empty body, and a postpone action that closes it.
 */
using UnityEngine;

public class PopupDigitsConnect : PopupBase
{
	//
	// public
	//

	public void OnConnect()
	{

	}

	public void OnPostpone()
	{
		Close();
	}
}
