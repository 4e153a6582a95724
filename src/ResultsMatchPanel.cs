/*
 * Drives the match results screen. Init writes the league, team names, localized result and
 * scores, hands the server response to the reward panel, builds the goal list and records whether
 * ads may show, based on whether the tutorial has ended. OnEnable decides whether an ad button for
 * doubling coins appears; it creates that button once from GameData's prefab and reuses it after
 * that. While the panel is active, Update keeps the continue and ad buttons interactable only
 * while ResultsController reports waiting. Hide locks interaction and raises OnContinue, and a
 * successful ad view updates the displayed coins, calls the server's addCurrency script and
 * reports the view.
 */
using DG.Tweening;
using MsgPack;
using Playground;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResultsMatchPanel : MonoBehaviour
{
	#region fields
	[Header("Result")]
	[SerializeField] private TextMeshProUGUI m_leagueName;
	[SerializeField] private TextMeshProUGUI m_homeTeamName;
	[SerializeField] private TextMeshProUGUI m_awayTeamName;
	[SerializeField] private TextMeshProUGUI m_homeTeamScore;
	[SerializeField] private TextMeshProUGUI m_awayTeamScore;
	[SerializeField] private TextMeshProUGUI m_resultText;
	

	[Header("Reward Summary")]
	[SerializeField] private ResultsRewardElement m_rewardPanel;

	
	[Header("Goal Summary")]
	[SerializeField] private Transform m_homeTeamGoalContainer;
	[SerializeField] private Transform m_awayTeamGoalContainer;

	[SerializeField] private ResultsGoalElement m_goalElementTemplate;
	
	[Header("Interaction")]
	[SerializeField] private Button m_continueButton;
	[SerializeField] private Toggle m_goalSummaryToggle;
	[SerializeField] private GameObject m_gloveAnchor;
	[SerializeField] private Transform m_watchAdButtonAnchor;
	[SerializeField] private Transform m_watchAdContainer;
	
	/// <summary>
	/// The three ad button parts are set together in CreateWatchAdButton and stay null until it
	/// runs, so a null check on the animator or the button also tells whether the object exists.
	/// </summary>
	private GameObject m_watchAdObject;
	private Animator m_watchAdAnimator;
	private Button m_watchAdButton;

	/// <summary>
	/// Starts true, so OnEnable can offer the ad before any Init; Init then overwrites it with the
	/// tutorial-ended flag.
	/// </summary>
	private bool m_enableAdsOnResult = true;

	public Action OnContinue = null;
	#endregion

	#region properties

	public Button ContinueButton { get { return m_continueButton; } }
	public GameObject GloveAnchor { get {return m_gloveAnchor; } }
	#endregion


	public void Init(MatchResult matchResult, int homeScore, int awayScore, MatchResultResponse response, int preMatchUserLevel, int preMatchExperiencePoints)
	{
		m_leagueName.text = MonoSingleton<User>.Instance.League.Name;
		m_homeTeamName.text = MonoSingleton<User>.Instance.Name;
		m_awayTeamName.text = MatchController.Instance.OpponentName;

		// Any result other than Win or Draw is shown as a loss.
		if (matchResult == MatchResult.Win)
		{
			m_resultText.SetLocalisedText(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString("ID_WON"));
		}
		else if (matchResult == MatchResult.Draw)
		{
			m_resultText.SetLocalisedText(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString("ID_DRAW"));
		}
		else
		{
			m_resultText.SetLocalisedText(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString("ID_LOST"));
		}

		m_homeTeamScore.text = homeScore.ToString();
		m_awayTeamScore.text = awayScore.ToString();

		m_rewardPanel.Init(response, preMatchUserLevel, preMatchExperiencePoints);

		// response.goals must be non-null; each entry can become one goal row.
		InitGoalScorers(response.goals);

		m_enableAdsOnResult = MonoSingleton<TutorialManager>.Instance.End;
	}


	private void InitGoalScorers(List<GoalEvent> goalEvents)
	{
		for (int i = 0; i < goalEvents.Count; i++)
		{
			var goal = goalEvents[i];
			
			// Team 0 is the user's side and goes to the home container; any other team value is
			// treated as the opponent, so the ternaries below always pick the container for that
			// branch.
			if (goal.team == 0)
            {
                if (MonoSingleton<User>.Instance.Team.Players.ContainsKey(goal.playerID))
                {
					var res = GameObject.Instantiate(m_goalElementTemplate, goal.team == 0 ? m_homeTeamGoalContainer : m_awayTeamGoalContainer);
					string name = MonoSingleton<User>.Instance.Team.Players[goal.playerID].Name;
					
					res.gameObject.SetActive(true);
					res.transform.localScale = Vector3.one;
					res.transform.localPosition = Vector3.zero;
					res.Setup(name, goal.minute);
                }
                else
                {
                    // A scorer missing from the roster is logged and skipped, so the remaining
                    // goals still appear.
                    Debug.LogError("[ResultsMatchPanel] user team goal event key not found:" + goal.playerID);
                }
            }
            else
            {
                if (MatchController.Instance.Opponent.Players.ContainsKey(goal.playerID))
                {
					var res = GameObject.Instantiate(m_goalElementTemplate, goal.team == 0 ? m_homeTeamGoalContainer : m_awayTeamGoalContainer);
					string name = MatchController.Instance.Opponent.Players[goal.playerID].Name;
					
					res.gameObject.SetActive(true);
					res.transform.localScale = Vector3.one;
					res.transform.localPosition = Vector3.zero;
					res.Setup(name, goal.minute);
                }
                else
                {
                    Debug.LogError("[ResultsMatchPanel] opponent goal event key not found:" + goal.playerID);
                }
            }
		}
		
		// The toggle becomes usable only after the list is built; Hide turns it off again.
		m_goalSummaryToggle.interactable = true;
	}
	
	public void Show()
	{
		this.gameObject.SetActive(true);
		
		if (m_enableAdsOnResult && m_watchAdAnimator != null && m_watchAdObject.activeSelf)
			m_watchAdAnimator.SetTrigger("show");
	}
	public void Hide()
	{
		// Both controls are locked before OnContinue is raised, although Update still resets the
		// continue button from ResultsController on every frame.
		m_continueButton.interactable = false;
		m_goalSummaryToggle.interactable = false;
		
		if (m_enableAdsOnResult && m_watchAdButton != null && m_watchAdObject.activeSelf)
		{
			m_watchAdButton.interactable = false;
			m_watchAdAnimator.SetTrigger("hide");
		}
		
		if (OnContinue != null)
		{
			OnContinue();
		}
	}

	private void Update()
	{
		// Polled on every frame, so the continue button is pressable exactly when IsWaiting is
		// true, overriding any other change to interactable.
		m_continueButton.interactable = MonoSingleton<ResultsController>.Instance.IsWaiting();
		
		if (m_enableAdsOnResult && m_watchAdButton != null && m_watchAdObject.activeSelf)
			m_watchAdButton.interactable = MonoSingleton<ResultsController>.Instance.IsWaiting();
	}
	
	public IEnumerator PlayAnimation()
	{
		// Waits until the reward panel's staggered reveal has finished.
		yield return m_rewardPanel.PlayAnimation();
	}

	private void CreateWatchAdButton()
	{		
		// Only OnEnable calls this, and only when no ad object exists yet, so a single button is
		// created and then reused.
		AdButton watchAdButtonObject = GameObject.Instantiate(MonoSingleton<GameData>.Instance.AdBagButtonPrefab);
		watchAdButtonObject.transform.SetParent(m_watchAdButtonAnchor, false);

		watchAdButtonObject.SetText(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString("ID_DOUBLE_COINS"));
		watchAdButtonObject.AdButtonConditions = new FinishGameAdButton();
		// OnWatchVideoSuccesful runs as the post-ad action; it receives an amount and a unit that
		// it does not use.
		watchAdButtonObject.AdButtonConditions.AddWatchAdAction(OnWatchVideoSuccesful);

		m_watchAdObject = watchAdButtonObject.gameObject;
		m_watchAdButton = m_watchAdObject.GetComponent<Button>();
		m_watchAdAnimator = m_watchAdObject.GetComponent<Animator>();
	}

	public void OnWatchVideoSuccesful(double amount, string unit)
	{
		// Example: with 50 reward coins, the coins item shows 100, the request below sends "50"
		// for "inv_coins", and the stored reward stays at 50.
		int baseCoins =  m_rewardPanel.GetReward().coins;
		int doubleCoins =  m_rewardPanel.GetReward().coins * 2;
		m_rewardPanel.GetReward().coins = baseCoins;
		m_rewardPanel.GetCoinsRewardItem().SetQuantity(doubleCoins);
							
		MessagePackObjectDictionary request = new MessagePackObjectDictionary();
		request.Add("arg0", "inv_coins");
		request.Add("arg1", baseCoins.ToString());
		
		// Sent through the Playground local player; the callback only logs a transport error or an
		// unsuccessful result and leaves the displayed amount as it is.
		Playground.App.Manager.LocalPlayer.ScriptRequest<MessagePackObjectDictionary, MessagePackObjectDictionary>("addCurrency", request,
			delegate(string type, MessagePackObjectDictionary results, Error err)
			{
				if (err == Error.NONE)
				{
					if (!results.GetSuccess())
						Debug.Log("[Playground] addCurrency request failed: " + results.GetResponse());
				}
				else
				{
					Debug.Log("[Playground] addCurrency request failed: " + err);
				}
			}
		);

		// The ad button is retired after one use on this screen; OnEnable can show it again the
		// next time all its conditions hold.
		m_watchAdAnimator.SetTrigger("Hide");
		m_watchAdButton.interactable = false;
		m_watchAdObject.SetActive(false);
		
		MonoSingleton<DeltaDNAController>.Instance.WatchedVideoAd("Results Screen");
	}

	void OnEnable() 
	{
		// All four conditions must hold: ads allowed by Init, a rewarded ad available, the
		// tutorial ended and at least one ad bag in the inventory.
		if (m_enableAdsOnResult && MonoSingleton<AdsController>.Instance.IsIncentivisedAdAvailable(false) && MonoSingleton<TutorialManager>.Instance.End && MonoSingleton<User>.Instance.Inventory.AdBagsCount > 0)
		{
			if (m_watchAdObject == null)
				CreateWatchAdButton();

			m_watchAdObject.SetActive(true);
			m_watchAdAnimator.SetTrigger("Show");
		}
		else
		{
			// Without the ad button, the continue button moves to x = 0 in its parent, keeping its
			// y and z.
			m_continueButton.transform.localPosition = new Vector3(0, m_continueButton.transform.localPosition.y, m_continueButton.transform.localPosition.z);

			if (m_watchAdButton != null)
				m_watchAdObject.SetActive(false);
		}
	}
	void OnDisable() {}
}
