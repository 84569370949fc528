/*
 * Error popup: UpdateModel stores a mode, an optional error text and a close callback, and
 * UpdateView turns them into a localized message. Only debug builds tell the modes apart; every
 * other build shows the generic error text.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupGenericError : PopupBase
{

	public enum Mode
	{
		NoInternetConnection,
		AdsNotAvailable,
		OtherError,
	}

	// serialize fields
	[SerializeField]
	private Text m_errorDescription;

	// properties
	private Mode m_mode;
	private string m_error;

	//
	// public
	//

	public void UpdateModel(Mode mode, string error = "", System.Action onClose = null)
	{
		m_mode = mode;
		m_error = error;
		// The callback is stored in the inherited m_onExitClosing field.
		m_onExitClosing = onClose;
	}

	protected override void UpdateView()
	{
		base.UpdateView();

		string tid = string.Empty;

		if (BuildConfig.BuildType.Equals("debug"))
		{
			switch (m_mode)
			{
				case Mode.NoInternetConnection:
					{
						tid = "TID_GENERIC_ERROR_NO_INTERNET";

						break;
					}

				case Mode.AdsNotAvailable:
					{
						tid = "TID_ADS_NOT_AVAILABLE_ERROR";

						break;
					}

				case Mode.OtherError:
					{
						// A non-empty error string is passed to Resolve as the text id itself.
						tid = string.IsNullOrEmpty(m_error) ? "TID_GENERIC_ERROR" : m_error;

						break;
					}

				default:
					{
						tid = "TID_GENERIC_ERROR";

						break;
					}
			}
		}
		else
		{
			tid = "TID_GENERIC_ERROR";
		}

		m_errorDescription.text = SingletonMonoBehaviour<Localizer>.Instance.Resolve(tid).translation;
	}
}
