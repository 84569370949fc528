/*
 * Provides an in-game debug panel whose public methods are wired to UI buttons, toggles and input
 * fields. They open single popups with sample data, edit local progress and inventory, and call
 * game-server debug requests, showing the replies in a text box. Start restores the last chosen
 * tab from PlayerPrefs and hooks Unity's log so exceptions collect in an on-screen trace, while
 * Update redraws an inventory and chest summary every frame. StartScreenshotPopups chains many of
 * the popup openers into a scripted run that saves one screenshot per locale for each popup into a
 * folder beside the project data. Most popup openers fetch a popup from PopupManager, set its
 * model, then open it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.IO;
using System.Text;
using srv;
using UnityEngine.UI;
using UnityEngine.Events;
using JsonFx.Json;

public class DebugPanel : MonoBehaviour
{
	/// <summary>
	/// Shown by ServerShowHatchData; both stay empty until code elsewhere assigns them.
	/// </summary>
	public static string s_lastHatchFriendsData = string.Empty;
	public static string s_lastHatchLeaderboardData = string.Empty;

	[SerializeField] Text m_inventory;
	[SerializeField] InputField m_extraScores;
	[SerializeField] InputField m_unlockUpTo;
	[SerializeField] InputField m_threeStarUpTo;
	[SerializeField] Button m_currentNetworkButton;
	[SerializeField] Button m_isDummyConnectedButton;
	[SerializeField] RectTransform m_panelsRoot;
	[SerializeField] RectTransform m_tabPanel;
	[SerializeField] Text m_serverOutput;
	[SerializeField] GameObject m_shadow;
	[SerializeField, Header("Configs Panel")] Text m_configsConfigText;
	[SerializeField] GameObject m_configsButtonPrefab;
	[SerializeField] Transform m_configsButtonParent;
	[SerializeField] Text m_configsCurrentConfigId;
	[SerializeField] Text m_stacktrace;

	/// <summary>
	/// Exception text gathered by the log callback from Start, capped near 20000 characters and
	/// cleared by CleanLogs.
	/// </summary>
	private string stacktrace = String.Empty;

	[SerializeField] InputField m_starsInputField;
	private float m_startTime;

	/// <summary>
	/// Set from a UI toggle by OnAlwaysShowDiscount and exposed read-only through
	/// AlwaysOfferDiscount.
	/// </summary>
	private bool m_alwaysOfferDiscount;
	public bool AlwaysOfferDiscount { get { return m_alwaysOfferDiscount; } }

	/// <summary>
	/// Created by the first ServerRegisterTestDevice call; while it is non-null, further
	/// registration requests are ignored.
	/// </summary>
	private Ralriro.TestDevice m_ralriroTestDevice;

	private void Start()
	{
		// Restores the tab saved by ActivateTab; an empty value, or a name matching no child of
		// m_panelsRoot, leaves the panels as they are in the scene.
		string activeTabName = PlayerPrefs.GetString("DebugPanelActiveTab", String.Empty);
		if (!String.IsNullOrEmpty(activeTabName))
		{
			foreach (RectTransform tab in m_panelsRoot)
			{
				if (activeTabName.Equals(tab.name))
				{
					ActivateTab(tab.gameObject);
					break;
				}
			}
		}

		UpdateCurrentNetworkButton();
		UpdateIsDummyConnected();

		// Only exceptions are appended, each with its trace; once the text reaches 20000
		// characters further exceptions are dropped, though the last append can push it past that
		// limit. The label is reassigned for log messages of every type.
		Application.RegisterLogCallback((condition, trace, type) =>
		{
			if (type == LogType.Exception && stacktrace.Length < 20000)
			{
				stacktrace += "\n\n" + condition + " \n" + trace;
			}
			m_stacktrace.text = stacktrace;
		});
	}

	private void Update()
	{
		// Only Inventory.Instance is null-checked; GameManager, GameProgress and GameAnalytics are
		// read directly. The text is rebuilt every frame, so values changed by other buttons
		// appear without a manual refresh.
		if (Inventory.Instance != null)
		{
			m_inventory.text = "TreasureHunt: \n" +
				" Chest #1   " + GameManager.Instance.IsLevelAlive(0, 1) + "\n" +
				" Chest #2   " + GameManager.Instance.IsLevelAlive(1, 1) + "\n" +
				" Chest #3   " + GameManager.Instance.IsLevelAlive(2, 1) + "\n" +
				" Chest #4   " + GameManager.Instance.IsLevelAlive(3, 1) + "\n" +
				" Chest #5   " + GameManager.Instance.IsLevelAlive(4, 1) + "\n" +
			    " Inventory: \n" +
				" Coins      " + Inventory.Instance.HardCoinsCount + "\n" +
				" Lives      " + Inventory.Instance.LivesCount + "\n" +
				" Prismatic  " + Inventory.Instance.GetBoostersCount(PuzzleData.BoosterId.Prismatic) + "\n" +
				" Golden H   " + Inventory.Instance.GetBoostersCount(PuzzleData.BoosterId.GoldenHammer) + "\n" +
				" Midas T    " + Inventory.Instance.GetBoostersCount(PuzzleData.BoosterId.MidasTouch) + "\n" +
				" Mirrors    " + GameProgress.Instance.GetAllBrokenMirrorsCount() + "\n" +
				" Diamonds   " + GameProgress.Instance.GetAllCollectedDiamondsCount() + "\n" +
				" Treasures  " + GameProgress.Instance.GetAllCollectedTreasureboxesCount() + "\n" +
				" StartTime  " + GameAnalytics.StartTime.ToString("F");
		}
	}

	public void ActivateTab(GameObject tab)
	{
		// Saving the name lets Start reopen this tab on the next launch.
		PlayerPrefs.SetString("DebugPanelActiveTab", tab.name);

		foreach (RectTransform panel in m_panelsRoot)
		{
			// m_tabPanel holds the tab strip itself and is never hidden; every other child is
			// shown only if it is the requested tab.
			if (panel != m_tabPanel)
			{
				panel.gameObject.SetActive(panel.gameObject == tab);

				// This runs whenever the loop reaches ConfigsPanel, which happens on every
				// ActivateTab call, not only when ConfigsPanel is the chosen tab.
				if (panel.gameObject.name == "ConfigsPanel")
				{
					OnActivateConfigsTab();
				}
			}
		}

		// Both labels are written only while their button is active in the hierarchy, so they are
		// refreshed after the new tab becomes visible.
		UpdateCurrentNetworkButton();
		UpdateIsDummyConnected();
	}

	private void OnActivateConfigsTab()
	{
		// Old buttons are cleared first so repeated activations do not stack duplicate entries.
		m_configsButtonParent.DestroyAllChildren(true);
		m_configsCurrentConfigId.text = GameConfig.Instance.ConfigId;
		m_configsConfigText.text = GameConfig.Instance.GetJsonData();
		if (BuildConfig.IsTestConfigsEnabled)
		{
			for (int i = 0; i < GameConfig.Instance.m_testConfigs.Length; ++i)
			{
				// assetName is declared inside the loop, so each button's listener captures its
				// own config name rather than the shared loop index.
				string assetName = GameConfig.Instance.m_testConfigs[i].name;
				GameObject buttonGO = (GameObject)Instantiate(m_configsButtonPrefab);
				buttonGO.transform.SetParent(m_configsButtonParent);
				buttonGO.transform.FindChild("Text").GetComponent<Text>().text = assetName;
				buttonGO.transform.GetComponent<Button>().onClick.AddListener(
					() =>
					{
						GameConfig.Instance.LoadTestConfig(assetName);
						m_configsCurrentConfigId.text = GameConfig.Instance.ConfigId;
						m_configsConfigText.text = GameConfig.Instance.GetJsonData();

						// Only the map scene is reloaded so it rebuilds from the newly loaded
						// config; other scenes keep running.
						if (Application.loadedLevelName.Equals(GameManager.MAP_SCENE_NAME))
						{
							Application.LoadLevel(Application.loadedLevel);
						}
					});
				// SetParent keeps the world transform by default, so scale is reset to one to undo
				// any scaling picked up on reparenting.
				buttonGO.transform.localScale = Vector3.one;
				buttonGO.SetActive(true);
			}
		}
	}

	public void UnlockLevelsUpTo(int upTo)
	{
		// upTo is a 1-based level number turned into a 0-based index and clamped: with 300 levels,
		// 0 gives index 0, 5 gives 4 and 1000 gives 299.
		GameProgress.Instance.SetLastLevelIndex(Mathf.Clamp(upTo - 1, 0, GameManager.Instance.LevelsCount - 1));
	}

	public void ScreenshotPopups()
	{
		StartCoroutine(StartScreenshotPopups());
	}

	private void UpdateOutOfTurnsABParameters(bool isTimer, bool isBundle)
	{
		GameConfig.Instance.ExtraTurnsDialogTimer = isTimer;
		GameConfig.Instance.ExtraTurnsDialogBundle = isBundle;
	}

	private void PrepareCurtainOverlay(int loadingScreenRotation, int levelNumber)
	{
		// Hiding first and showing again makes the overlay appear afresh with the rotation and
		// level number set in between.
		PopupManager.Instance.HideOverlay(PopupManager.Instance.CurtainOverlay, true);

		// The rotation reaches the overlay only through this PlayerPrefs key, so it is written
		// before the overlay is updated and shown.
		PlayerPrefs.SetInt("LoadingScreenRotation", loadingScreenRotation);
		PopupManager.Instance.CurtainOverlay.UpdateModel(levelNumber);

		PopupManager.Instance.ShowOverlay(PopupManager.Instance.CurtainOverlay, true);
		PopupManager.Instance.ShowLoadingScreen(null, true);
	}

	private IEnumerator StartScreenshotPopups()
	{
		// The debug panels are hidden for the whole run so they stay out of the captures, and are
		// shown again after the last popup.
		m_shadow.SetActive(false);
		m_panelsRoot.gameObject.SetActive(false);

		List<Action> openActions = new List<Action>();

		// Actions run in list order, and some change shared state that later ones rely on: the
		// branch index set to 1 before the pause popup stays in effect until the out-of-hearts
		// step sets it back to 0, and the social connection and dummy-friend flags carry over
		// between steps.
		openActions.Add(() => OnTreasureHunt(0));
		openActions.Add(() => OnTreasureHunt(1));
		openActions.Add(() => OnTreasureHunt(2));
		openActions.Add(() => OnTreasureHunt(3));
		openActions.Add(() => OnTreasureHunt(4));
		openActions.Add(() => ShowPromoPackPopup("StarterPack"));
		openActions.Add(() => OnAlbumGiveaway());
		// The curtain steps cover rotations 0 to 4 at level 51 and rotation 0 at levels 1, 101,
		// 151 and 221.
		openActions.Add(() => PrepareCurtainOverlay(0, 1));
		openActions.Add(() => PrepareCurtainOverlay(0, 51));
		openActions.Add(() => PrepareCurtainOverlay(1, 51));
		openActions.Add(() => PrepareCurtainOverlay(2, 51));
		openActions.Add(() => PrepareCurtainOverlay(3, 51));

		openActions.Add(() => PrepareCurtainOverlay(4, 51));
		openActions.Add(() => PrepareCurtainOverlay(0, 101));
		openActions.Add(() => PrepareCurtainOverlay(0, 151));
		openActions.Add(() => PrepareCurtainOverlay(0, 221));

		openActions.Add(() => OnEpisodeUnlocked(0));
		openActions.Add(() => OnEpisodeUnlocked(1));
		openActions.Add(() => OnEpisodeUnlocked(2));
		openActions.Add(() => OnEpisodeUnlocked(3));
		openActions.Add(() => OnEpisodeUnlocked(4));

		// The curtain left by the preceding overlay steps is hidden before the level popups, and
		// social is disconnected so these popups are captured while disconnected.
		openActions.Add(() =>
		{
			PopupManager.Instance.HideOverlayCurtain();
			SocialFriends.Instance.Disconnect();
			OnLevelInfo();
			OnLevelBrief();
			OnLeaderboard();
		});
		openActions.Add(() =>
		{
			SocialFriends.Instance.HasDummyFriends = false;
			SocialFriends.Instance.Connect();
			OnLevelInfo();
			OnLevelBrief();
			OnLeaderboard();
		});
		openActions.Add(() =>
		{
			SocialFriends.Instance.HasDummyFriends = true;
			OnLevelInfo();
			OnLevelBrief();
			OnLeaderboard();
		});

		openActions.Add(() =>
		{
			OnLevelFailed();
			OnLeaderboard();
		});
		openActions.Add(() =>
		{
			OnLevelComplete();
			OnLeaderboard();
		});
		openActions.Add(() =>
		{
			GameManager.Instance.SetCurrentLevelsBranchIndex(1);
			OnLevelPause();
		});
		openActions.Add(() =>
		{
			OnLevelInfo();
			OnLevelBrief();
			OnLeaderboard();
		});
		openActions.Add(() =>
		{
			OnLevelComplete();
			OnLeaderboard();
		});
		openActions.Add(() =>
		{
			OnLevelFailed();
			OnLeaderboard();
		});
		openActions.Add(() =>
		{
			GameManager.Instance.SetCurrentLevelsBranchIndex(0);
			OnOutOfHearts();
		});
		// The two GameConfig flags set by these steps are not restored, so the final combination
		// of false and false remains after the run.
		openActions.Add(() =>
		{
			UpdateOutOfTurnsABParameters(true, true);
			OnOutOfTurns();
		});
		openActions.Add(() =>
		{
			UpdateOutOfTurnsABParameters(true, false);
			OnOutOfTurns();
		});
		openActions.Add(() =>
		{
			UpdateOutOfTurnsABParameters(false, true);
			OnOutOfTurns();
		});
		openActions.Add(() =>
		{
			UpdateOutOfTurnsABParameters(false, false);
			OnOutOfTurns();
		});
		openActions.Add(() =>
		{
			UpdateOutOfTurnsABParameters(true, true);
			OnOutOfTime();
		});
		openActions.Add(() =>
		{
			UpdateOutOfTurnsABParameters(true, false);
			OnOutOfTime();
		});
		openActions.Add(() =>
		{
			UpdateOutOfTurnsABParameters(false, true);
			OnOutOfTime();
		});
		openActions.Add(() =>
		{
			UpdateOutOfTurnsABParameters(false, false);
			OnOutOfTime();
		});
		openActions.Add(() => OnNotEnoughCoins());
		openActions.Add(() => OpenBuyBooster(PuzzleData.BoosterId.GoldenHammer));
		openActions.Add(() => OpenBuyBooster(PuzzleData.BoosterId.MidasTouch));
		openActions.Add(() => OpenBuyBooster(PuzzleData.BoosterId.Prismatic));
		openActions.Add(() => OnShop());
		openActions.Add(() => OnSettings());
		openActions.Add(() => OnNotifications());
		openActions.Add(() => OnCredits());
		openActions.Add(() => OnExtraBoostersOrTurns());
		openActions.Add(() => OnGenericError());
		openActions.Add(() => OnLevelPause());
		openActions.Add(() => OnMessagesEmpty());
		openActions.Add(() => OnMessages());
		openActions.Add(() => OnAskForHearts());
		openActions.Add(() => OnBragDialogSuccess());
		openActions.Add(() => OnBragDialogFailure());

		// Turns on the dummy connection and connects; it runs after the send-hearts popup opens,
		// so the following message steps run while connected.
		Action connectAndGenerateMessages = () =>
		{
			SocialFriends.Instance.IsDummyConnected = true;
			SocialFriends.Instance.Connect();
		};
		openActions.Add(() =>
		{
			OnSendLifes();
			connectAndGenerateMessages();
		});
		openActions.Add(() =>
		{
			OnMessages();
			MailboxManager.Instance.GenerateDummyMessages();
		});
		openActions.Add(() => OnMessages());
		openActions.Add(() => OnAskForHearts());
		openActions.Add(() => OnSendLifes());
		openActions.Add(() =>
		{
			OnLevelComplete();
			OnLeaderboard();
		});
		openActions.Add(() =>
		{
			OnLevelComplete();
			OnCharacterChallenge(PopupCharacterChallenge.Mode.Brief);
		});
		openActions.Add(() =>
		{
			OnLevelComplete();
			OnCharacterChallenge(PopupCharacterChallenge.Mode.Failure);
		});
		openActions.Add(() =>
		{
			OnLevelComplete();
			OnCharacterChallenge(PopupCharacterChallenge.Mode.Success);
		});
		openActions.Add(() => OnFacebookPromo());
		openActions.Add(() => OnAppRator());
		openActions.Add(() => OnFeedback());
		openActions.Add(() => OnComingSoon());
		openActions.Add(() => OnRankNotReached());
		openActions.Add(() => OnGamerServices());
		openActions.Add(() => OnFirstRankTutorial());
		openActions.Add(() => OnRankReward(0));
		openActions.Add(() => OnRankReward(1));
		openActions.Add(() => OnRankReward(2));
		openActions.Add(() => OnRankReward(3));

		// dataPath is cut at its last slash, giving its parent folder: a dataPath of /proj/Assets
		// yields /proj. The folder name adds screen size and an unpadded year, month, day, hour
		// and minute, so runs started in the same minute share a folder.
		string projectFolder = Application.dataPath.Substring(0, Application.dataPath.LastIndexOf('/'));
		string targetFolder = projectFolder + "/PopupScreenshots_" + Screen.width + "x" + Screen.height + "_" +
							  DateTime.Now.Year + "_" + DateTime.Now.Month + "_" + DateTime.Now.Day + "_" + DateTime.Now.Hour + "h" + DateTime.Now.Minute + "m";

		if (!Directory.Exists(targetFolder))
		{
			Directory.CreateDirectory(targetFolder);
		}

		// counter numbers each popup and prefixes the names of its screenshot files.
		int counter = 0;
		float delay = 1f;
		foreach (Action action in openActions)
		{
			action();
			// WaitForSeconds counts scaled time, so timeScale is forced to 1 in case the opened
			// popup set it to 0; at 0 the wait would not end.
			Time.timeScale = 1;
			yield return new WaitForSeconds(delay);

			// The <= bound takes Locales.Length + 1 captures per popup, 4 for 3 locales. Each
			// capture is followed by a switch to the next locale and a one-frame wait so the new
			// language is drawn before the next capture.
			for (int i = 0; i <= Localizer.Instance.Locales.Length; i++)
			{
				Application.CaptureScreenshot(targetFolder + "/" + counter + Localizer.Instance.CurrentLocale + ".png");
				Localizer.Instance.NextLocale();
				yield return new WaitForEndOfFrame();
			}

			counter++;
			yield return new WaitForSeconds(delay);
			// After capturing, each popup gets a one-second wait, then all popups are closed and
			// another second passes, so every step takes at least three seconds plus one frame per
			// capture.
			PopupManager.Instance.CloseAllPopups();
			yield return new WaitForSeconds(delay);
		}

		m_shadow.SetActive(true);
		m_panelsRoot.gameObject.SetActive(true);
	}

	public void OnLevelInfo()
	{
		PopupManager.Instance.GetPopup<PopupLevelInfo>().UpdateModel(0);
		PopupManager.Instance.GetPopup<PopupLevelInfo>().Open();
	}

	public void OnLevelBrief()
	{
		PopupManager.Instance.GetPopup<PopupLevelBrief>().UpdateModel(0);
		PopupManager.Instance.GetPopup<PopupLevelBrief>().Open();
	}

	public void OnOutOfHearts()
	{
		PopupManager.Instance.GetPopup<PopupOutOfHearts>().UpdateMode(PopupOutOfHearts.Mode.OutOfHearts);
		PopupManager.Instance.GetPopup<PopupOutOfHearts>().Open();
	}

	public void OnRefillHearts()
	{
		PopupManager.Instance.GetPopup<PopupOutOfHearts>().UpdateMode(PopupOutOfHearts.Mode.RefillHearts);
		PopupManager.Instance.GetPopup<PopupOutOfHearts>().Open();
	}

	public void OnOutOfTurns()
	{
		PopupManager.Instance.GetPopup<PopupOutOfTurns>().UpdateModel(PopupOutOfTurns.Mode.OutOfTurns, null, null, null, 1);
		PopupManager.Instance.GetPopup<PopupOutOfTurns>().Open();
	}

	public void OnOutOfTime()
	{
		PopupManager.Instance.GetPopup<PopupOutOfTurns>().UpdateModel(PopupOutOfTurns.Mode.OutOfTime, null, null, null, 1);
		PopupManager.Instance.GetPopup<PopupOutOfTurns>().Open();
	}

	public void OnNotEnoughCoins()
	{
		int coinPenaltyValue = 50;
		// When no product is available the no-internet error popup opens instead and the method
		// returns; 50 is a fixed sample penalty.
		PaymentService.Product product = PopupUtils.GetMostPopularProduct();

		if (product == null)
		{
			PopupManager.Instance.GetPopup<PopupGenericError>().UpdateModel(PopupGenericError.Mode.NoInternetConnection, "TID_GENERIC_ERROR_NO_INTERNET", null);
			PopupManager.Instance.GetPopup<PopupGenericError>().Open();
			return;
		}

		PopupManager.Instance.GetPopup<PopupNotEnoughCoins>().UpdateModel(coinPenaltyValue, product);
		PopupManager.Instance.GetPopup<PopupNotEnoughCoins>().Open();
	}

	public void OnLevelFailed()
	{
		PopupManager.Instance.GetPopup<PopupLevelFailed>().UpdateModel(1, null, null);
		PopupManager.Instance.GetPopup<PopupLevelFailed>().Open();
	}

	public void OnLevelComplete()
	{
		// IsNewHighscore is set before the popup's model is built from the fixed sample values.
		GameManager.Instance.IsNewHighscore = true;
		PopupManager.Instance.GetPopup<PopupLevelComplete>().UpdateModel(100, 2, 12345);
		PopupManager.Instance.GetPopup<PopupLevelComplete>().Open();
	}

	public void OnLevelPause()
	{
		PopupManager.Instance.GetPopup<PopupLevelPause>().UpdateModel(1, null, null, null);
		PopupManager.Instance.GetPopup<PopupLevelPause>().Open();
	}

	public void OnLeaderboard()
	{
		PopupManager.Instance.GetPopup<PopupLeaderboard>().Open();
	}

	public void OnRankReward(int rankId = 0, bool internetConnection = true)
	{
		// rankId must be a valid index into GameConfig.Instance.Ranks; StartScreenshotPopups uses
		// 0 to 3.
		PopupManager.Instance.GetPopup<PopupRankReward>().UpdateModel(GameConfig.Instance.Ranks[rankId], rankId, internetConnection);
		PopupManager.Instance.GetPopup<PopupRankReward>().Open();
	}

	public void OnRankReward()
	{
		// This parameterless overload opens rank 0 with an internet connection assumed.
		OnRankReward(0);
	}

	public void OnFirstRankTutorial()
	{
		PopupManager.Instance.GetPopup<PopupFirstRankTutorial>().Open();
	}

	public void OnComingSoon()
	{
		PopupGenericError popup = PopupManager.Instance.GetPopup<PopupGenericError>();
		popup.UpdateModel(PopupGenericError.Mode.OtherError, "TID_DESCR_COMING_SOON", null);
		popup.Open();
	}

	public void OnRankNotReached()
	{
		PopupManager.Instance.GetPopup<PopupRankNotReached>().Open();
	}

	public void OnCharacterChallenge(PopupCharacterChallenge.Mode mode)
	{
		PopupManager.Instance.GetPopup<PopupCharacterChallenge>().UpdateDebugModel(100, mode);
		PopupManager.Instance.GetPopup<PopupCharacterChallenge>().Open();
	}

	public void OnCharacterChallenge()
	{
		PopupManager.Instance.GetPopup<PopupCharacterChallenge>().UpdateModel(100, PopupCharacterChallenge.StartingPopup.LevelComplete);
		PopupManager.Instance.GetPopup<PopupCharacterChallenge>().Open();
	}

	public void OnBuyBooster()
	{
		OpenBuyBooster(PuzzleData.BoosterId.Prismatic);
	}

	private void OpenBuyBooster(PuzzleData.BoosterId boosterId)
	{
		PopupManager.Instance.GetPopup<PopupBuyBooster>().UpdateModel(boosterId);
		PopupManager.Instance.GetPopup<PopupBuyBooster>().Open();
	}

	public void OnShop()
	{
		PopupManager.Instance.GetPopup<PopupShop>().UpdateModel(null, null);
		PopupManager.Instance.GetPopup<PopupShop>().Open();
	}

	public void OnSettings()
	{
		PopupManager.Instance.GetPopup<PopupSettings>().Open();
	}

	public void OnCytavikNews()
	{
		PopupManager.Instance.GetPopup<PopupCytavikNews>().Open();
	}

	public void OnAreYouSure()
	{
		PopupManager.Instance.GetPopup<PopupAreYouSure>().Open();
	}

	public void OnDailyReward()
	{
		PopupManager.Instance.GetPopup<PopupDailyReward>().Open();
	}

	public void OnExtraBoostersOrTurns()
	{
		PopupManager.Instance.GetPopup<PopupExtraBoosterOrTurns>().UpdateModel(2, true);
		PopupManager.Instance.GetPopup<PopupExtraBoosterOrTurns>().Open();
	}

	public void OnNotifications()
	{
		PopupManager.Instance.GetPopup<PopupNotifications>().Open();
	}

	public void OnCredits()
	{
		PopupManager.Instance.GetPopup<PopupCredits>().Open();
	}

	public void OnMessagesEmpty()
	{
		// Dummy messages are removed so the inbox opens empty; OnMessages does the opposite by
		// generating them first.
		MailboxManager.Instance.RemoveDummyMessages();
		PopupManager.Instance.GetPopup<PopupMessages>().UpdateModel(PopupMessages.MessagesMode.Inbox, "debug");
		PopupManager.Instance.GetPopup<PopupMessages>().Open();
	}

	public void OnMessages()
	{
		MailboxManager.Instance.GenerateDummyMessages();
		PopupManager.Instance.GetPopup<PopupMessages>().UpdateModel(PopupMessages.MessagesMode.Inbox, "debug");
		PopupManager.Instance.GetPopup<PopupMessages>().Open();
	}

	public void OnAskForHearts()
	{
		PopupManager.Instance.GetPopup<PopupMessages>().UpdateModel(PopupMessages.MessagesMode.RequestHearts, "debug");
		PopupManager.Instance.GetPopup<PopupMessages>().Open();
	}

	public void OnSendLifes()
	{
		PopupManager.Instance.GetPopup<PopupMessages>().UpdateModel(PopupMessages.MessagesMode.SendHearts, "debug");
		PopupManager.Instance.GetPopup<PopupMessages>().Open();
	}

	public void OnGenericError()
	{
		PopupManager.Instance.GetPopup<PopupGenericError>().Open();
	}

	public void OnBragDialogSuccess()
	{
		// Both brag popups use a fixed last reward of 3 coins and the same sample opponent id.
		Inventory.Instance.LastReward = new Inventory.Rewards()
		{
			coins = 3
		};
		PopupManager.Instance.GetPopup<PopupBragDialog>().UpdateModel(PopupBragDialog.BragMode.BragSuccess, new BragContract()
		{
			opponentId = "3"
		});
		PopupManager.Instance.GetPopup<PopupBragDialog>().Open();
	}

	public void OnBragDialogFailure()
	{
		Inventory.Instance.LastReward = new Inventory.Rewards()
		{
			coins = 3
		};
		PopupManager.Instance.GetPopup<PopupBragDialog>().UpdateModel(PopupBragDialog.BragMode.BragFailure, new BragContract()
		{
			opponentId = "3"
		});
		PopupManager.Instance.GetPopup<PopupBragDialog>().Open();
	}

	public void OnAppRator()
	{
		PopupManager.Instance.GetPopup<PopupAppRator>().Open();
	}

	public void OnFeedback()
	{
		PopupManager.Instance.GetPopup<PopupFeedback>().Open();
	}

	public void OnFacebookPromo()
	{
		PopupManager.Instance.GetPopup<PopupFacebookPromo>().Open();
	}

	public void OnEpisodeUnlocked(int episode = 3)
	{
		PopupManager.Instance.GetPopup<PopupEpisodeUnlocked>().UpdateModel(episode);
		PopupManager.Instance.GetPopup<PopupEpisodeUnlocked>().Open();
	}

	public void OnGamerServices()
	{
		PopupManager.Instance.GetPopup<PopupGamerServices>().Open();
	}

	public void OnShowUndo()
	{
		PopupManager.Instance.GetPopup<PopupUndo>().Open();
	}

	public void OnPromoPack()
	{
		// The editor loads the StarterPack pack and builds on devices load PromoPack;
		// ShowPromoPackPopup also passes isEditor to LoadLocal.
		ShowPromoPackPopup(Application.isEditor ? "StarterPack" : "PromoPack");
	}

	private void ShowPromoPackPopup(string promoPackName)
	{
		PromoPackManager.Instance.LoadLocal(promoPackName, Application.isEditor);
		PopupManager.Instance.GetPopup<PopupPromoPack>().Open();
	}

	public void OnAlbumGiveaway()
	{
		// Opens the character challenge popup in its level-complete starting mode.
		OnCharacterChallenge();
	}

	public void OnTreasureHunt(int leveIndex = 0)
	{
		PopupManager.Instance.GetPopup<PopupTreasureHunt>().UpdateModel(leveIndex);
		PopupManager.Instance.GetPopup<PopupTreasureHunt>().Open();
	}

	public void StartTreasureHunt()
	{
		for (int i = 0; i < 5; i++)
		{
			// Deletes five per-chest status keys, each built from the prefix, the data key of
			// branch 1 and an index from 0 to 4, before the debug branch parameters are turned on.
			PlayerPrefs.DeleteKey(TreasureHuntChest.KeyPrefixTreasureChestStatus + GameManager.Instance.Branches[1].DataKey + i);
		}

		GameConfig.Instance.ActivateDebugBranchParams();
	}

	public void RegisterNotifications()
	{
		NotificationManager.Instance.Register();
	}

	public void Map()
	{
		Application.LoadLevel(GameManager.MAP_SCENE_NAME);
	}

	public void SetTurnsLeftToOne()
	{
		// Both counters are set, so the shortcut acts on turn-limited and timed levels alike.
		LevelManager.Instance.TurnsLeft = 1;
		LevelManager.Instance.TimeLeft = 1;
	}

	public void SpendLife()
	{
		Inventory.Instance.SpendLives(1);
	}

	public void Spend1000Coins()
	{
	}

	public void SpendAllCoins()
	{
		// Sets the server-side coin count to zero directly instead of spending coins locally.
		GameClient.Instance.DebugPlayerSetCoins(0);
	}

	public void SpendAllBoosters()
	{
		foreach (PuzzleData.BoosterId id in Enum.GetValues(typeof(PuzzleData.BoosterId)))
		{
			// Unknown is skipped; every other booster id has its full current count spent.
			if (id != PuzzleData.BoosterId.Unknown)
			{
				Inventory.Instance.SpendBoosters(id, Inventory.Instance.GetBoostersCount(id));
			}
		}
	}

	public void ResetLocalData()
	{
		// DeleteAll also clears this panel's own keys, such as the saved tab and the music flag.
		// The in-memory inventory and progress are reset after it, and listeners are then told
		// that progress changed.
		PlayerPrefs.DeleteAll();

		Inventory.Instance.Reset();
		GameProgress.Instance.Reset();

		EventManager.SendSimpleEvent(Events.GameProgressUpdated);
	}

	public void ResetServerData()
	{
		GameClient.Instance.PlayerReset();
	}

	public void UnlockAll()
	{
		// Sets the last unlocked level to the final index and raises ServerGameConfigUpdate.
		GameProgress.Instance.SetLastLevelIndex(GameManager.Instance.LevelsCount - 1);
		EventManager.SendSimpleEvent(Events.ServerGameConfigUpdate);
	}

	public void UnlockUpTo()
	{
		int upTo = 0;
		// TryParse leaves upTo at 0 for empty or invalid text, which unlocks only index 0; the
		// current scene is then reloaded to show the result.
		Int32.TryParse(m_unlockUpTo.text, out upTo);
		UnlockLevelsUpTo(upTo);
		Application.LoadLevel(Application.loadedLevel);
	}

	public void ThreeStarUpTo()
	{
		int upTo = 0;
		Int32.TryParse(m_threeStarUpTo.text, out upTo);

		// Parse failures give 0 and are rejected together with values at or beyond the level
		// count.
		if (upTo == 0 ||
			upTo >= GameManager.Instance.LevelsCount)
		{
			return;
		}

		// Unlocks one level past the starred ones: for upTo 10 with 300 levels, level number 11
		// becomes index 10, while the levels at indices 0 to 9 get three stars below.
		UnlockLevelsUpTo(Mathf.Min(upTo + 1, GameManager.Instance.LevelsCount - 1));

		int counter = 0;
		foreach (LevelData level in GameManager.Instance.MainLevelsBranch.Levels)
		{
			if (counter < upTo)
			{
				GameProgress.Instance.SetLevelStars(level.Name, 3);
				// Each starred level's score is set to that level's gold star limit, looked up by
				// the same counter used for the star check.
				GameProgress.Instance.SetLevelScore(level.Name, GameManager.Instance.MainLevelsBranch.GetLevelParams(counter).m_starLimitGold, false);
			}
			++counter;
		}

		// The new star total is sent to the stars leaderboard before the scene reload and the star
		// counter event.
		LeaderboardManager.Instance.SubmitScore(LeaderboardManager.STARS_LEADERBOARD_NAME, GameProgress.Instance.CountAllStars(true));
		Application.LoadLevel(Application.loadedLevel);

		EventManager.SendSimpleEvent(Events.StarTrackUpdateStarCounter);
	}

	public void Mute()
	{
		// KeyMusic defaults to 1; the stored value is flipped and the volume follows the new
		// value, so a stored 1 becomes 0 with volume 0 and a stored 0 becomes 1 with volume 1.
		bool mute = PlayerPrefs.GetInt("KeyMusic", 1) == 1;
		mute = !mute;
		AudioListener.volume = mute ? 1 : 0;
		PlayerPrefs.SetInt("KeyMusic", mute ? 1 : 0);
	}

	public void ToggleMapHud()
	{
		PopupManager.Instance.DebugToggleMapHud();
	}

	public void ToggleNetwork()
	{
		// Moves to the next social network, then refreshes the button label.
		SocialFriends.Instance.NextNetwork();
		UpdateCurrentNetworkButton();
	}

	public void ToggleIsDummyConnected()
	{
		SocialFriends.Instance.IsDummyConnected = !SocialFriends.Instance.IsDummyConnected;
		UpdateIsDummyConnected();
	}

	public void CleanLogs()
	{
		stacktrace = String.Empty;
		m_stacktrace.text = stacktrace;
	}

	public void ThrowException()
	{
		// Dereferencing null raises a NullReferenceException, which the log callback from Start
		// appends to the on-screen trace.
		GameObject aaaa = null; // for warning unused
		aaaa.name = "name";
	}

	public void OnAlwaysShowDiscount(GameObject toggle)
	{
		m_alwaysOfferDiscount = toggle.GetComponent<Toggle>().isOn;
	}

	private void UpdateCurrentNetworkButton()
	{
		// The label is written only while the button is active in the hierarchy; Start and
		// ActivateTab call this again so a hidden button is refreshed once shown.
		if (m_currentNetworkButton.gameObject.activeInHierarchy)
		{
			m_currentNetworkButton.GetComponentInChildren<Text>().text = "Network : " + SocialFriends.Instance.CurrentSocialNetwork;
		}
	}

	private void UpdateIsDummyConnected()
	{
		if (m_isDummyConnectedButton.gameObject.activeInHierarchy)
		{
			m_isDummyConnectedButton.GetComponentInChildren<Text>().text = "Is Dummy Connected : " + ((SocialFriends.Instance.IsDummyConnected) ? "YES" : "NO");
		}
	}

	public void OneStarLevel()
	{
		CompleteLevel(1);
	}

	public void TwoStarLevel()
	{
		CompleteLevel(2);
	}

	public void ThreeStarLevel()
	{
		CompleteLevel(3);
	}

	public void FailLevel()
	{
		// Does nothing outside a level, when no LevelManager instance exists.
		if (LevelManager.Instance != null)
		{
			LevelManager.Instance.DebugLevelFailed();
		}
	}

	private void CompleteLevel(int stars)
	{
		if (LevelManager.Instance != null)
		{
			int extraScores = 0;
			// Extra score comes from its input field and is 0 when the text is empty or not a
			// number.
			Int32.TryParse(m_extraScores.text, out extraScores);
			LevelManager.Instance.DebugLevelComplete(stars, extraScores);
		}
	}

	public void AddStarsToStarTrackFromMap()
	{
		// int.Parse throws on empty or non-numeric text, so in that case no stars are added and
		// the panel stays open.
		int starCount = int.Parse(m_starsInputField.text);

		StarTrackManager.Instance.DebugAddStars(starCount);
		PopupManager.Instance.ToggleDebugPanel();
	}

	// for button click
	public void ServerGiveCoins(GameObject inputField)
	{
		string countText = inputField.GetComponent<InputField>().text;
		// Convert.ToInt32 throws FormatException on non-numeric text; the parsed value becomes the
		// absolute server coin count.
		int count = Convert.ToInt32(countText);
		GameClient.Instance.DebugPlayerSetCoins(count);
	}

	public void ServerGiveCoins(int coins)
	{
		// Adds to the locally known coin count and sends the sum as the new absolute count, so 120
		// coins plus 50 sets 170.
		GameClient.Instance.DebugPlayerSetCoins(Inventory.Instance.HardCoinsCount + coins);
	}

	public void ServerGetStatus()
	{
		GameClient.Instance.PlayerStatus((err, data) => {
			if (err == GameRequestError.Ok)
			{
				// On success the reply is shown serialized with JsonFx; on failure the error name
				// is shown.
				m_serverOutput.text = JsonFx.Json.JsonWriter.Serialize(data);
			}
			else
			{
				m_serverOutput.text = err.ToString();
			}
		});
	}

	// for button click
	public void ServerSetFailBuyItem(GameObject toggle)
	{
		GameClient.Instance.IsFailBuyItem = toggle.GetComponent<Toggle>().isOn;
	}

	public void ServerCheckWallet()
	{
		GameClient.Instance.CheckWallet((err, data) => {
			if (err != GameRequestError.Ok)
			{
			}
		});
	}

	public void ServerResetLevelProgress()
	{
		GameClient.Instance.PlayerResetLevelProgress();
	}

	public void ServerLogWallet()
	{
		if (Hatch.ServicePayment != null)
		{
			Hatch.ServicePayment.FetchWallet(
				MilenorPaymentService.OnFetchWalletSuccess,
				MilenorPaymentService.OnFetchWalletError);
		}
	}

	public void ServerSpinDailyReward()
	{
		GameClient.Instance.SpinDailyReward(false, (err, data) =>
		{
			if (err == GameRequestError.Ok)
			{
				m_serverOutput.text = JsonFx.Json.JsonWriter.Serialize(data);
			}
			else
			{
				m_serverOutput.text = err.ToString();
			}
			// Player status is requested again after either outcome.
			GameClient.Instance.PlayerStatus();
		});
	}

	public void ServerSpinDailyRewardVideo()
	{
		GameClient.Instance.SpinDailyReward(true, (err, data) =>
		{
			if (err == GameRequestError.Ok)
			{
				m_serverOutput.text = JsonFx.Json.JsonWriter.Serialize(data);
			}
			else
			{
				m_serverOutput.text = err.ToString();
			}
			GameClient.Instance.PlayerStatus();
		});
	}

	public void ServerLogConfig()
	{
		m_serverOutput.text = GameConfig.Instance.GetJsonData();
	}

	public void ShowVideoReward()
	{
		StartCoroutine(CoShowVideoReward());
	}

	private IEnumerator CoShowVideoReward()
	{
		// If no video is ready, only the readiness line is shown and the coroutine ends.
		bool isReady = AdsManager.Instance.IsVideoRewardReady(AdsManager.PlacementVideoHeart);
		m_serverOutput.text = "Is video ready: " + isReady;
		if (isReady)
		{
			bool isRewardDone = false;

			Ralriro.ServiceAds.RewardResultHandler onRewardChanged =
				(placement, result, voucherId) =>
				{
					m_serverOutput.text += "[RewardChanged] " + placement + " " + result.ToString() + " " + voucherId + "\n";
					// RewardConfirmed, RewardFailed or the enum's zero value end the wait; other
					// results are only logged.
					if (result == Ralriro.Ads.RewardResult.RewardConfirmed ||
						result == Ralriro.Ads.RewardResult.RewardFailed ||
						result == 0)
					{
						isRewardDone = true;
					}
				};

			// The handler is installed before the ad is shown so no reward result is missed, and
			// is cleared once the wait ends.
			Hatch.ServiceAds.SetRewardResultHandler(onRewardChanged);

			AdsManager.Instance.ShowVideoAd(AdsManager.PlacementVideoHeart, new Action<AdsManager.Result>((res) =>
				{
					m_serverOutput.text += "AdsManager RESULT = " + res + "\n";
				}), true);

			// Polls once per frame; the coroutine stays here until one of the finishing results
			// arrives.
			while (!isRewardDone)
			{
				yield return null;	// wait until reward dialog complete.
			}

			Hatch.ServiceAds.SetRewardResultHandler(null);
		}
	}

	public void ServerRegisterTestDevice(GameObject textName)
	{
		// Registration happens once per panel instance; after the first call, even one that fails,
		// later calls return at once.
		if (m_ralriroTestDevice != null)
		{
			return;
		}

		string name = SystemInfo.deviceModel;
		m_ralriroTestDevice = new Ralriro.TestDevice(Hatch.ServiceIdentity);
		m_ralriroTestDevice.RegisterDevice(name, (isOk)=> {
			// The label shows the device model on success and Failed! otherwise.
			textName.GetComponent<Text>().text = isOk ? name : "Failed!";
		});
	}

	public void ServerClaimAllGifts()
	{
	}

	public void ServerShowHatchData()
	{
		m_serverOutput.text = "Friends\n" + s_lastHatchFriendsData + "\nLeaderboard\n" + s_lastHatchLeaderboardData;
	}

	public void ServerResetAchievements()
	{
		AchievementManager.Instance.ResetAchievements();
	}

	public void ServerPromoPackInfo()
	{
		string texts = PromoPackManager.Instance.DumpCurrentPackInfo();
		m_serverOutput.text = texts;
	}

	public void SendGift()
	{
		// Sends one SEND_HEART message to the fixed friend id 2000 with an empty string argument,
		// then shows the reply or error and refreshes player status.
		GameClient.Instance.MessageFriend(
			"2000",
			"SEND_HEART",
			1,
			"",
			(err, data) => {
				if (err == GameRequestError.Ok)
				{
					m_serverOutput.text = JsonFx.Json.JsonWriter.Serialize(data);
				}
				else
				{
					m_serverOutput.text = err.ToString();
				}
				GameClient.Instance.PlayerStatus();
			});
	}

	public void ConfigToggleShadows()
	{
		Light[] lights = FindObjectsOfType<Light>();
		foreach (Light light in lights)
		{
			// Only directional lights change; None becomes Hard, and any other mode, Soft
			// included, becomes None.
			if (light.type == LightType.Directional)
			{
				light.shadows = (light.shadows == LightShadows.None) ? LightShadows.Hard : LightShadows.None;
			}
		}
	}
}
