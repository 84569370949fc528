using Ralriro;
using System;

public class CoppaCheck
{
	private AgeGenderQuery m_query;

	public CoppaCheck() { }

	public void Present(Action onPassed, Action onBlocked = null)
	{
		if (onPassed == null)
		{
			throw new ArgumentNullException();
		}

		if (GameProgress.Instance.IsAdultUser() == true)
		{
			onPassed();
		}
		else if (AssetDownloader.Instance.IsCOPPASegmentCheckComplete)
		{
			// We're in a coppa/regular segmented country and need to ask the user if they're an adult.
			if (AssetDownloader.Instance.IsCOPPASegment)
			{
				m_query = new AgeGenderQuery(true, "Please verify your age.");
				PopupManager.Instance.ShowInvisibleOverlay();
				m_query.Show((age, dateOfBirth, gender) =>
				{
					PopupManager.Instance.HideInvisibleOverlay();
					GameProgress.Instance.SetIsAdultUser(age >= 13);
					GameProgress.Instance.Save();

					if (GameProgress.Instance.IsAdultUser() == true)
					{
						onPassed();
					}
					else if (onBlocked != null)
					{
						onBlocked();
					}
				} , () =>
				{
					PopupManager.Instance.HideInvisibleOverlay();

					if (onBlocked != null)
					{
						onBlocked();
					}
				});
			}
			else
			{
				// Regular country and not in the COPPA segment.
				onPassed();
			}
		}
	}
}
