/*
 * Popup that either closes and then starts the social friends connection, or records a
 * postponement before closing.
 */
using UnityEngine;

public class PopupFacebookPromo : PopupBase
{

	//
	// public
	//

	public void OnConnect()
	{
		Close(() =>
		{
			SingletonMonoBehaviour<SocialFriends, SingletonPolicyDontDestroy>.Instance.Connect();
		}
		);
	}

	public void CloseAndPostpone()
	{
		SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.PostponeFacebookPromoDialog();
		Close();
	}
}
