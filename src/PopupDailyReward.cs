/*
 * Runs a daily reward wheel popup as a state machine that offers a free spin, a spin unlocked by a
 * rewarded video, or nothing until later. A spin sends a request to the game server while the
 * wheel speeds up to a fixed speed and then keeps turning. Once the server's response is stored,
 * the wheel slows down so that it stops on the segment the response names. The win amount is then
 * shown, and after a delay the machine moves to the video spin state or the come-back-later state.
 * The coins counter is frozen when a spin starts and unfrozen when the reward appears or when the
 * request fails.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupDailyReward : PopupBase
{

	//
	// serialize fields
	//

	[SerializeField]
	private Button m_buttonSpin;

	[SerializeField]
	private Button m_buttonSpinVideo;

	[SerializeField]
	private Button m_buttonClose;

	[SerializeField]
	private Image m_wheel;

	[SerializeField]
	private Text m_rewardText;

	[SerializeField]
	private GameObject m_containerSpinAvailable;

	[SerializeField]
	private GameObject m_containerSpinUnavailable;

	[SerializeField]
	private Image m_needle;

	[SerializeField]
	private Animator m_rewardTextAnimator;

	[SerializeField]
	private GameObject m_particles;

	[SerializeField]
	private FSM m_dailyRewardFSM = new FSM();

	/// <summary>
	/// Top wheel speed in degrees per second; speeding up stops once this is reached.
	/// </summary>
	[SerializeField]
	private float m_maxVelocity = 360.0f;

	/// <summary>
	/// Added to the velocity once per frame, not per second, so with 2 and a top speed of 360 the
	/// wheel needs 180 frames to reach full speed.
	/// </summary>
	[SerializeField]
	private float m_acceleration = 2.0f;

	/// <summary>
	/// Whole turns added to the braking distance before the wheel reaches its target angle.
	/// </summary>
	[SerializeField]
	private int m_fullRotationsBeforeStop = 2;

	//
	// properties
	//

	private float m_currentAngle;

	private float m_velocity;

	/// <summary>
	/// Braking distance in degrees, set on entering deceleration.
	/// </summary>
	private float m_degreesToRotate;

	/// <summary>
	/// Constant deceleration in degrees per second squared, derived from the top speed and
	/// m_degreesToRotate.
	/// </summary>
	private float m_deceleration;

	/// <summary>
	/// Server result of the current spin; it stays null while the request is pending, which keeps
	/// the wheel in the Spinning state.
	/// </summary>
	private srv.SpinDailyResponse m_lastResponse;

	//
	// states
	//

	private static readonly string m_stateNameComeBackLater = "stateComeBackLater";

	/// <summary>
	/// These names are compared with CurrentStateName in OnMouseDown and UpdateButtons to decide
	/// input handling and which buttons are visible.
	/// </summary>
	private static readonly string m_stateNameReadyToSpin = "stateReadyToSpin";

	private static readonly string m_stateNameReadyToSpinVideo = "stateReadyToSpinVideo";

	private static readonly string m_stateNameAccelerateSpinning = "stateAccelerateSpinning";

	private static readonly string m_stateNameSpinning = "stateSpinning";

	private static readonly string m_stateNameDecelerateSpinning = "stateDecelerateSpinning";

	private static readonly string m_stateNameRewarding = "stateRewarding";

	//
	// clicks
	//

	public void OnMouseDown()
	{
		// A tap on the popup starts a spin only in the two ready states; in any other state it
		// does nothing.
		if (m_dailyRewardFSM.CurrentStateName.Equals(m_stateNameReadyToSpin))
		{
			OnSpin();
		}
		else if (m_dailyRewardFSM.CurrentStateName.Equals(m_stateNameReadyToSpinVideo))
		{
			OnSpinVideo();
		}
	}

	public void OnSpin()
	{
		// The event is sent before the request, so the wheel starts speeding up at once while the
		// server call made by Spin is still pending.
		m_dailyRewardFSM.ProcessEvent(Events.DailyStartSpinning);

		Spin(false);
	}

	public void OnSpinVideo()
	{
		// Ad readiness is checked again at tap time; if no ad is ready, an error popup is shown
		// and the state does not change.
		if (SingletonMonoBehaviour<AdsManager, SingletonPolicyDontDestroy>.Instance.IsVideoRewardReady(AdsManager.PlacementVideoSpin))
		{
			m_buttonSpinVideo.gameObject.SetActive(false);
			SingletonMonoBehaviour<PopupManager>.Instance.ShowPleaseWaitOverlay();

			// Only a successful ad starts the spin, and a failure shows an error; the wait overlay
			// is hidden for every result, but the video button stays hidden until UpdateButtons
			// runs again.
			SingletonMonoBehaviour<AdsManager, SingletonPolicyDontDestroy>.Instance.ShowVideoAd(AdsManager.PlacementVideoSpin, (AdsManager.Result result) =>
				{
					if (result == AdsManager.Result.Success)
					{
						m_dailyRewardFSM.ProcessEvent(Events.DailyStartSpinning);

						Spin(true);
					}
					else if (result == AdsManager.Result.Fail)
					{
						SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupGenericError>().UpdateModel(PopupGenericError.Mode.OtherError);
						SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupGenericError>().Open();
					}
					SingletonMonoBehaviour<PopupManager>.Instance.HidePleaseWaitOverlay();
				}, true);
		}
		else
		{
			SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupGenericError>().UpdateModel(PopupGenericError.Mode.OtherError);
			SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupGenericError>().Open();
		}
	}

	//
	// public
	//

	protected override void UpdateView()
	{
		base.UpdateView();

		// A new set of states is built each time the view updates, so the starting state matches
		// the current spin and ad availability.
		m_dailyRewardFSM.Start(BuildFSM(), gameObject);
	}

	private FSM.State BuildFSM()
	{
		// The three idle states only refresh the buttons when entered.
		FSM.State stateComeBackLater = new FSM.State
		{
			fsm = m_dailyRewardFSM,
			name = m_stateNameComeBackLater,
			onEnter = UpdateButtons,
		};

		FSM.State stateReadyToSpin = new FSM.State
		{
			fsm = m_dailyRewardFSM,
			name = m_stateNameReadyToSpin,
			onEnter = UpdateButtons,
		};

		FSM.State stateReadyToSpinVideo = new FSM.State
		{
			fsm = m_dailyRewardFSM,
			name = m_stateNameReadyToSpinVideo,
			onEnter = UpdateButtons,
		};

		FSM.State stateAccelerateSpinning = new FSM.State
		{
			fsm = m_dailyRewardFSM,
			name = m_stateNameAccelerateSpinning,
			onEnter = OnEnterAccelerateSpinning,
			onUpdate = UpdateAccelerateSpinning,
		};

		FSM.State stateSpinning = new FSM.State
		{
			fsm = m_dailyRewardFSM,
			name = m_stateNameSpinning,
			onUpdate = UpdateSpinning,
		};

		FSM.State stateDecelerateSpinning = new FSM.State
		{
			fsm = m_dailyRewardFSM,
			name = m_stateNameDecelerateSpinning,
			onEnter = OnEnterDecelerateSpinning,
			onUpdate = UpdateDecelerateSpinning,
		};

		FSM.State stateRewarding = new FSM.State
		{
			fsm = m_dailyRewardFSM,
			name = m_stateNameRewarding,
			onEnter = OnEnterRewarding,
			onExit = UpdateButtons,
		};

		stateReadyToSpin.AddTransition(new FSM.Transition
		{
			to = stateAccelerateSpinning,
			processEvent = (Events eventId) =>
			{
				return eventId == Events.DailyStartSpinning;
			},
		});

		stateReadyToSpinVideo.AddTransition(new FSM.Transition
		{
			to = stateAccelerateSpinning,
			processEvent = (Events eventId) =>
			{
				return eventId == Events.DailyStartSpinning;
			},
		});

		stateAccelerateSpinning.AddTransition(new FSM.Transition
		{
			to = stateSpinning,
			processEvent = (Events eventId) =>
			{
				return eventId == Events.AnimationComplete;
			},
		});

		// This transition uses a condition instead of an event: the wheel keeps turning at full
		// speed until the Spin callback stores a response, and then moves to deceleration.
		stateSpinning.AddTransition(new FSM.Transition
		{
			to = stateDecelerateSpinning,
			condition = (FSM.State from, FSM.State to) =>
			{
				return m_lastResponse != null;
			},
		});

		// A failed request sends DailySpinningFailed, and only the Spinning state has a transition
		// for it.
		stateSpinning.AddTransition(new FSM.Transition
		{
			to = stateReadyToSpinVideo,
			processEvent = (Events eventId) =>
			{
				return eventId == Events.DailySpinningFailed;
			},
		});

		stateDecelerateSpinning.AddTransition(new FSM.Transition
		{
			to = stateRewarding,
			processEvent = (Events eventId) =>
			{
				return eventId == Events.AnimationComplete;
			},
		});

		// Rewarding ends in one of two ways, chosen in OnEnterRewarding by whether a video ad is
		// ready.
		stateRewarding.AddTransition(new FSM.Transition
		{
			to = stateReadyToSpinVideo,
			processEvent = (Events eventId) =>
			{
				return eventId == Events.AnimationComplete;
			},
		});

		stateRewarding.AddTransition(new FSM.Transition
		{
			to = stateComeBackLater,
			processEvent = (Events eventId) =>
			{
				return eventId == Events.DailySpinnerNoVideoAvailable;
			},
		});

		// Picks the first state: a free spin comes before a video spin, and with neither the popup
		// shows come back later.
		if (SingletonMonoBehaviour<GameProgress, SingletonPolicyDontDestroy>.Instance.IsDailyRewardSpinAvailable)
		{
			return stateReadyToSpin;
		}
		else
		{
			if (SingletonMonoBehaviour<AdsManager, SingletonPolicyDontDestroy>.Instance.IsVideoRewardReady(AdsManager.PlacementVideoSpin))
			{
				return stateReadyToSpinVideo;
			}
			else
			{
				return stateComeBackLater;
			}
		}
	}

	protected override void Update()
	{
		base.Update();

		// Drives the per-frame update of the wheel states.
		m_dailyRewardFSM.Update();
	}

	private void OnEnterAccelerateSpinning(FSM.State state)
	{
		Fabric.EventManager.Instance.PostEvent("Play/UI/DailyReward/StartSpin", Fabric.EventAction.PlaySound);

		UpdateButtons(state);

		// Starts from the wheel's current rotation, negated to match m_currentAngle, so a later
		// spin continues from where the last one stopped.
		m_currentAngle = -m_wheel.gameObject.transform.localRotation.eulerAngles.z;
		m_velocity = 0.0f;
	}

	private void UpdateAccelerateSpinning(FSM.State state)
	{
		// The rotation is applied before the angle advances, so the shown frame is one step behind
		// m_currentAngle.
		m_wheel.gameObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, -m_currentAngle);
		m_currentAngle += m_velocity * Time.deltaTime;
		m_velocity += m_acceleration;

		// Velocity is clamped at top speed, and AnimationComplete moves the machine to Spinning.
		if (m_velocity >= m_maxVelocity)
		{
			m_velocity = m_maxVelocity;
			m_dailyRewardFSM.ProcessEvent(Events.AnimationComplete);
		}
	}

	private void UpdateSpinning(FSM.State state)
	{
		m_currentAngle += m_velocity * Time.deltaTime;
		m_wheel.gameObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, -m_currentAngle);
	}

	private void OnEnterDecelerateSpinning(FSM.State state)
	{
		Fabric.EventManager.Instance.PostEvent("Stop/UI/DailyReward/StopSpin", Fabric.EventAction.StopSound);

		// Wrapping keeps the braking distance small; for example, an accumulated 2260 degrees
		// becomes 100.
		m_currentAngle %= 360.0f;

		// For example, spinner index 0 targets 180 degrees, so from 100 degrees with 2 extra turns
		// the distance is 720 + 80 = 800 degrees.
		m_degreesToRotate = m_fullRotationsBeforeStop * 360.0f + (AngleBySpinnerIndex(m_lastResponse.spinnerIndex) - m_currentAngle);
		// This comes from v² = 2·a·d: stopping from 360 deg/s over 800 degrees needs 360·360/1600
		// = 81 deg/s², which takes about 4.4 seconds.
		m_deceleration = m_velocity * m_velocity / (2 * m_degreesToRotate);
	}

	private void UpdateDecelerateSpinning(FSM.State state)
	{
		float initialSpeed = m_velocity;
		m_velocity -= m_deceleration * Time.deltaTime;
		// Averaging the speed before and after the step makes the total distance match
		// m_degreesToRotate, except on the last frame, where velocity can drop below zero.
		m_currentAngle += (initialSpeed + m_velocity) * 0.5f * Time.deltaTime;
		m_wheel.gameObject.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, -m_currentAngle);

		// The spin ends when velocity reaches zero or less, and the machine moves to Rewarding.
		if (m_velocity <= 0.0f)
		{
			m_dailyRewardFSM.ProcessEvent(Events.AnimationComplete);
		}
	}

	private void OnEnterRewarding(FSM.State state)
	{
		float delay = 1;

		// wait one second and show text, than wait 2 seconds and hide
		LeanTween.delayedCall(delay, () =>
			{
				Fabric.EventManager.Instance.PostEvent("Play/UI/DailyReward/Received", Fabric.EventAction.PlaySound);

				m_rewardText.text = m_lastResponse.winAmount.ToString();
				m_rewardTextAnimator.SetTrigger("FlyOff");

				// The counter frozen when Spin started is released here, once the win amount is
				// shown.
				EventManager.SendSimpleEvent(Events.CoinsCounterUnfreeze);

				m_particles.SetActive(true);
			});

		LeanTween.delayedCall(delay * 3, () =>
			{
				m_particles.SetActive(false);

				UpdateButtons(state);

				// The next state depends on whether another video spin can be offered right now.
				if (SingletonMonoBehaviour<AdsManager, SingletonPolicyDontDestroy>.Instance.IsVideoRewardReady(AdsManager.PlacementVideoSpin))
				{
					m_dailyRewardFSM.ProcessEvent(Events.AnimationComplete);
				}
				else
				{
					m_dailyRewardFSM.ProcessEvent(Events.DailySpinnerNoVideoAvailable);
				}
			});
	}

	private void UpdateButtons(FSM.State state)
	{
		// The unavailable container shows only in ComeBackLater, and the available container shows
		// in every other state.
		m_containerSpinUnavailable.SetActive(m_dailyRewardFSM.CurrentStateName.Equals(m_stateNameComeBackLater));
		m_containerSpinAvailable.SetActive(!m_dailyRewardFSM.CurrentStateName.Equals(m_stateNameComeBackLater));

		m_buttonSpin.gameObject.SetActive(m_dailyRewardFSM.CurrentStateName.Equals(m_stateNameReadyToSpin));
		m_buttonSpinVideo.gameObject.SetActive(m_dailyRewardFSM.CurrentStateName.Equals(m_stateNameReadyToSpinVideo));

		// Close is offered only in the idle states, so the popup cannot be closed during a spin or
		// while rewarding.
		bool isSpinningActive = m_dailyRewardFSM.CurrentStateName.Equals(m_stateNameReadyToSpin) ||
			m_dailyRewardFSM.CurrentStateName.Equals(m_stateNameReadyToSpinVideo) ||
			m_dailyRewardFSM.CurrentStateName.Equals(m_stateNameComeBackLater);
		m_buttonClose.gameObject.SetActive(isSpinningActive);
	}

	private float AngleBySpinnerIndex(int spinnerIndex)
	{
		// The wheel has five segments of 72 degrees, and the needle sits two and a half segments
		// in, at 180 degrees, so index 0 maps to 180 and index 1 to 252, the middle of each
		// segment.
		float segmentAngle = 360.0f / 5.0f;
		float needleAngle = 360.0f / 5.0f * 2 + 360.0f / 5.0f / 2;

		// means ajust to middle of the wheel segment
		return needleAngle + segmentAngle * spinnerIndex;
	}

	private void Spin(bool isVideo)
	{
		// Cleared first so the Spinning state waits for this request's response rather than an
		// earlier one.
		m_lastResponse = null;

		EventManager.SendSimpleEvent(Events.CoinsCounterFreeze);

		GameClient.Instance.SpinDailyReward(isVideo, (GameRequestError err, srv.SpinDailyResponse data) =>
			{
				// On success the response is stored, and the Spinning condition then sends the
				// wheel into deceleration.
				if (err.Equals(GameRequestError.NoError))
				{
					GameAnalytics.DailyRewardClaimed(isVideo ? "ads" : "daily", data.winAmount);

					m_lastResponse = data;
				}
				else
				{
					// On failure the machine gets the failure event, the counter is unfrozen, and
					// the popup closes before showing the error text from err.
					m_dailyRewardFSM.ProcessEvent(Events.DailySpinningFailed);

					EventManager.SendSimpleEvent(Events.CoinsCounterUnfreeze);

					Close(() =>
						{
							SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupGenericError>().UpdateModel(PopupGenericError.Mode.OtherError, err.ToString());
							SingletonMonoBehaviour<PopupManager>.Instance.GetPopup<PopupGenericError>().Open();
						});
				}

				// Player status is refreshed after either outcome.
				GameClient.Instance.PlayerStatus();
			});
	}
}
