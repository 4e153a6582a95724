/*
 * Shows the post-match league screen and the end-of-league result screen. Init reports the match
 * score, awards league points through the League object unless the league has ended, and compares
 * the player's 1-based rank before and after. It then either animates the pooled leaderboard rows
 * into their new order or snaps the scroll view to the player's row. InitLeagueEnd instead fills
 * the promote, relegate or stay panel from a reward message and decides whether a bag prize needs
 * the claim button. ClaimPrizePressed runs from that button, or from any tap in Update when there
 * is no bag, and hides the overlay once the server accepts the claim.
 */
using UnityEngine;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TMPro;
using Playground;
using System.Linq;
using Newtonsoft.Json;
using MsgPack;
using static MsgPackExtensions;
using static LeaguePlayer;
using Playground.Sockets;
using Playground.Protocol;
using Object = UnityEngine.Object;

public class LeaguesOverlay : MonoBehaviour
{
    [SerializeField] private Image m_iconLeagueBadge;
    [SerializeField] private TextMeshProUGUI m_mainHeading;
    [SerializeField] private TextMeshProUGUI m_textFulltime;
    [SerializeField] private TextMeshProUGUI m_textResult;
    [SerializeField] private TextMeshProUGUI m_textLeagueTimer;
    [SerializeField] private TextMeshProUGUI m_textPoints;
    [SerializeField] private Transform m_elementContainer;
    [SerializeField] private GameObject m_entryDefaultLightBluePrefab;
    [SerializeField] private GameObject m_entryDefaultDarkBluePrefab;
    [SerializeField] private GameObject m_entryDefaultYellowPrefab;
    [SerializeField] private GameObject m_entryClubLightBluePrefab;
    [SerializeField] private GameObject m_entryClubDarkBluePrefab;
    [SerializeField] private GameObject m_entryClubYellowPrefab;
    [SerializeField] private GameObject m_relegatePrefab;
    [SerializeField] private GameObject m_promotionPrefab;
    [SerializeField] private GameObject m_promotionZonePrefab;
    [SerializeField] private GameObject m_relegateZonePrefab;
    [SerializeField] private ScrollRect m_scrollRect;
    [SerializeField] private VerticalLayoutGroup m_verticalLayoutGroup;
    [SerializeField] private ContentSizeFitter m_contentSizeFitter;
    [SerializeField] private RectTransform m_scrollContentContainer;
    [SerializeField] private float m_leaderboardEntryAnimateTime;
    [SerializeField] private Ease m_leaderboardEntryAnimateEase;
    [SerializeField] private TextMeshProUGUI m_textFinalRankPromote;
    [SerializeField] private TextMeshProUGUI m_textFinalRankDemote;
    [SerializeField] private TextMeshProUGUI m_textFinalRankStay;
    [SerializeField] private TextMeshProUGUI m_textNewLeaguePromote;
    [SerializeField] private TextMeshProUGUI m_textNewLeagueDemote;
    [SerializeField] private TextMeshProUGUI m_textCurrentLeagueDemote;
    [SerializeField] private TextMeshProUGUI m_textCurrentLeagueStay;
    [SerializeField] private Image m_iconNewLeaguePromote;
    [SerializeField] private Image m_iconNewLeagueDemote;
    [SerializeField] private Image m_iconNewLeagueStay;
    [SerializeField] private GameObject m_claimPrizeButton;
    [SerializeField] private GameObject m_tapText;

    /// <summary>
    /// Invoked by ContinuePressed; a null value makes that press do nothing.
    /// </summary>
    public Action m_continueAction;
    /// <summary>
    /// Invoked only after a successful prize claim, after the bag reveal popup has been requested
    /// when there is a bag.
    /// </summary>
    public Action m_prizeClaimedAction;

    private GameObject m_promotionZone;
    private GameObject m_relegationZone;

    /// <summary>
    /// Rows created by CreateLeaderboardEntry in rank order, so index i holds the row for rank i +
    /// 1; the zone markers are kept out of this list so that mapping holds.
    /// </summary>
    private List<GameObject> m_myLeaderboardEntries = new List<GameObject>();
    /// <summary>
    /// RectTransforms of the rows, filled in the same order as m_myLeaderboardEntries and indexed
    /// by rank - 1 when animating and snapping.
    /// </summary>
    private List<RectTransform> m_rects = new List<RectTransform>();

    /// <summary>
    /// The current user's row, which is the moving row in the rank-change animations.
    /// </summary>
    private GameObject m_playerLeaderboardEntry;

    /// <summary>
    /// Both ranks are 1-based and come from League.GetRank, before and after the match points are
    /// awarded.
    /// </summary>
    private int m_currentPlayerRank;
    private int m_nextPlayerRank;

    private MatchResult m_matchResult;
    private EventRewardMessage m_eventRewardMessage;

    /// <summary>
    /// Key of the league-end mail; it is sent with the claim and deleted from the local mailbox
    /// once the claim succeeds.
    /// </summary>
    private long m_mailKey;
    /// <summary>
    /// Bag prize found in the reward message; when null there is no claim button, and a tap
    /// anywhere claims the prize from Update.
    /// </summary>
    private BagItem m_bagItem;

    public LeaguesOverlay() { }

    void OnDestroy()
    {
        // Hands the pooled rows and zone markers back so the pool can reuse them after this
        // overlay is gone.
        FlushMyLeaderboardPool();
    }

    public void Init(League l)
    {
        // A higher home score counts as a win, so the home team stands for the player here.
        string score = Simulation.Instance.HomeTeam.Score + " - " + Simulation.Instance.AwayTeam.Score + " ";

        if (Simulation.Instance.HomeTeam.Score > Simulation.Instance.AwayTeam.Score)
        {
            m_textResult.text = score + MeltaLorLocalisation.Instance.GetLocalisedString("ID_WON");
            // The points text follows the awards below: 3 for a win, 1 each for a draw, 0 for a
            // loss.
            m_textPoints.text = "+3";
            m_matchResult = MatchResult.Win;
        }
        else if (Simulation.Instance.HomeTeam.Score == Simulation.Instance.AwayTeam.Score)
        {
            m_textResult.text = score + MeltaLorLocalisation.Instance.GetLocalisedString("ID_DRAW");
            m_textPoints.text = "+1";
            m_matchResult = MatchResult.Draw;
        }
        else
        {
            m_textResult.text = score + MeltaLorLocalisation.Instance.GetLocalisedString("ID_LOST");
            m_textPoints.text = "+0";
            m_matchResult = MatchResult.Loss;
        }

        // SubLeague is treated as 1-based, so sub-league 1 selects icon index 0.
        m_iconLeagueBadge.sprite = GameData.Instance.GetLeagueData(l.LeagueID).GetIcon(l.SubLeague - 1);

        System.DateTime endTime = l.EndDate;
        System.DateTime epocStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        // ServerNowUtc is read as milliseconds since the Unix epoch and turned into a UTC DateTime
        // so it can be subtracted from EndDate.
        System.DateTime currentTime = epocStart.AddMilliseconds(Playground.App.Manager.ServerNowUtc);
        System.TimeSpan timeRemaining = (endTime - currentTime);

        // An ended league shows a fixed 00 instead of a computed remaining time.
        if (!l.HasEnded)
            m_textLeagueTimer.text = string.Format(MeltaLorLocalisation.Instance.GetLocalisedString("ID_ENDS_IN"), StringUtility.ConvertTime(timeRemaining));
        else
            m_textLeagueTimer.text = string.Format(MeltaLorLocalisation.Instance.GetLocalisedString("ID_ENDS_IN"), "00");

        m_mainHeading.text = l.FullName;

        // The rank is read before the rows are built and before points are awarded, so the list
        // first shows the standings as they were before this match.
        m_currentPlayerRank = l.GetRank(User.Instance.Key);

        // Rows come from User.Instance.League, not from l, and are built before AwardScore runs.
        LoadMyLeagueLeaderboard();
        if (!l.HasEnded)
        {
            // Points go through the League object only while the league is running: on a loss the
            // opponent gets 3, on a draw both sides get 1.
            if (m_matchResult == MatchResult.Win)
                l.AwardScore(User.Instance.Key, 3);
            else if (m_matchResult == MatchResult.Draw)
            {
                l.AwardScore(User.Instance.Key, 1);
                l.AwardScore(MatchController.Instance.OpponentKey, 1);
            }
            else
                l.AwardScore(MatchController.Instance.OpponentKey, 3);
        }

        // A larger number means the player dropped; for example, rank 2 before and 4 after starts
        // the drop animation.
        m_nextPlayerRank = l.GetRank(User.Instance.Key);

        if (m_nextPlayerRank > m_currentPlayerRank)
        {
            StartCoroutine(LeagueDropPositionAnimation());
        }
        else if (m_nextPlayerRank < m_currentPlayerRank)
        {
            StartCoroutine(LeagueGainPositionAnimation());
        }
        else
        {
            // With no rank change nothing animates, so the rects are collected and the canvas
            // updated at once so that positions are current before snapping.
            for (int i = 0; i < m_myLeaderboardEntries.Count; i++)
            {
                RectTransform rt = m_myLeaderboardEntries[i].GetComponent<RectTransform>();
                m_rects.Add(rt);
            }

            Canvas.ForceUpdateCanvases();

            // Scrolls to the player's row, found at index rank - 1.
            ScrollUtils.SnapToTransform(m_scrollRect, m_scrollContentContainer, m_rects[m_nextPlayerRank - 1], 0.5f);

            // Rebuilding here makes the rows show the points just awarded, since they were built
            // before AwardScore.
            if (!l.HasEnded)
                LoadMyLeagueLeaderboard();
        }
    }

    /// <summary>
    /// Picks one of three result panels by l.Status: "p" for promotion, "r" for relegation, "s" for
    /// staying; any other status leaves all panels and the prize state untouched.
    /// </summary>
    public void InitLeagueEnd(League l, InfoMailHead infoMail, EventRewardMessage m)
    {
        if (string.Compare(l.Status, "p") == 0)
        {
            // Clearing the bag first means a bag from an earlier call cannot linger when this
            // message has none.
            m_bagItem = null;

            // The final rank comes from the reward message, not from the League object.
            m_textFinalRankPromote.text = StringUtility.GetLocalizedRank((int)m.rank);
            m_textNewLeaguePromote.text = l.FullName;
            m_iconNewLeaguePromote.sprite = GameData.Instance.GetLeagueData(l.LeagueID).GetIcon(l.SubLeague - 1);
            m_mailKey = infoMail.MailKey;

            m_eventRewardMessage = m;
            QueryLeaguePrizeInfo();
        }
        else if (string.Compare(l.Status, "r") == 0)
        {
            m_bagItem = null;

            m_textFinalRankDemote.text = StringUtility.GetLocalizedRank((int)m.rank);
            m_textNewLeagueDemote.text = l.FullName;
            m_iconNewLeagueDemote.sprite = GameData.Instance.GetLeagueData(l.LeagueID).GetIcon(l.SubLeague - 1);
            m_mailKey = infoMail.MailKey;

            // arg2 is read as a league id, optionally followed by an underscore and a sub-league
            // number: "x_2" gives league x's name followed by the Roman numeral for 2, and a value
            // with no underscore gives just the league name.
            string[] names = m.arg2.Split('_');
            if(names.Length > 1)
            {
                int realSubLeague;

                // If the part after the underscore is not an integer, the current-league text
                // keeps whatever it held before.
                if(Int32.TryParse(names[1], out realSubLeague))
                {
                    string leagueName = GameData.Instance.GetLeagueData(names[0]).Name;
                    m_textCurrentLeagueDemote.text = string.Format("{0} - {1}", leagueName, LeagueData.ToRomanNumeral(realSubLeague));
                }
            }
            else
            {
                m_textCurrentLeagueDemote.text = GameData.Instance.GetLeagueData(names[0]).Name;
            }
            

            m_eventRewardMessage = m;
            QueryLeaguePrizeInfo();
        }
        else if (string.Compare(l.Status, "s") == 0)
        {
            m_bagItem = null;

            m_textFinalRankStay.text = StringUtility.GetLocalizedRank((int)m.rank);
            m_textCurrentLeagueStay.text = l.FullName;
            m_iconNewLeagueStay.sprite = GameData.Instance.GetLeagueData(l.LeagueID).GetIcon(l.SubLeague - 1);
            m_mailKey = infoMail.MailKey;

            m_eventRewardMessage = m;
            QueryLeaguePrizeInfo();
        }
    }

    /// <summary>
    /// Scans the prize items for ones whose id is "bag" and uses the part of each value before the
    /// first underscore as a bag item id. A bag is kept only if the game data knows it and its name
    /// localises to a non-empty string; with several, the last valid one wins. The result then
    /// picks between the claim button and the tap text.
    /// </summary>
    private void QueryLeaguePrizeInfo()
    {
        if (m_eventRewardMessage != null && m_eventRewardMessage.prize != null)
        {
            for (int i = 0; i < m_eventRewardMessage.prize.items.Count; i++)
            {
                EventDBData.PrizeItemDBData p = m_eventRewardMessage.prize.items[i];
                if (p.id == "bag")
                {
                    string[] split = p.value.Split('_');

                    var bi = GameData.Instance.PackData.GetBagItem(split[0]);

                    if (bi != null)
                    {
                        string locName = MeltaLorLocalisation.Instance.GetLocalisedString(bi.Name);
                        if (!string.IsNullOrEmpty(locName))
                            m_bagItem = bi;
                    }
                }
            }
        }

        // With no valid bag the tap text replaces the button, since Update then claims on any tap.
        if(m_bagItem == null)
        {
            m_claimPrizeButton.SetActive(false);
            m_tapText.SetActive(true);
        }
        else
        {
            m_claimPrizeButton.SetActive(true);
            m_tapText.SetActive(false);
        }
    }

    /// <summary>
    /// Runs when the player's rank number grew. For rank c before and n after, rows at indices c to
    /// n - 1 (ranks c + 1 to n) each slide up into the slot of the row above, and the player's row
    /// slides down into rank n's slot; for example, c = 2 and n = 4 moves ranks 3 and 4 up one slot
    /// and the player into rank 4's slot.
    /// </summary>
    IEnumerator LeagueDropPositionAnimation()
    {
        RectTransform prt = m_playerLeaderboardEntry.GetComponent<RectTransform>();

        // m_rects mirrors m_myLeaderboardEntries so it can be indexed by rank - 1.
        for (int i = 0; i < m_myLeaderboardEntries.Count; i++)
        {
            RectTransform rt = m_myLeaderboardEntries[i].GetComponent<RectTransform>();
            m_rects.Add(rt);
        }

        // Waiting to the end of the frame and then forcing a canvas update lets the layout group
        // place the freshly pooled rows, so the positions read below are their laid-out ones.
        yield return new WaitForEndOfFrame();

        Canvas.ForceUpdateCanvases();

        // Let the scroll view manage layout so the final result is snapped to the correct place.
        ScrollUtils.SnapToTransform(m_scrollRect, m_scrollContentContainer, m_rects[m_nextPlayerRank - 1], 0.5f);

        // Disable the layout while we animate.
        m_verticalLayoutGroup.enabled = false;
        // With both layout components off, no layout pass overwrites the tweened positions.
        m_contentSizeFitter.enabled = false;

        // Bring the player's entry to the front for rendering (so it appears over the top of the entries it joins).
        m_playerLeaderboardEntry.transform.SetAsLastSibling();

        // Animate the other entries up.
        for (int i = m_currentPlayerRank; i < m_nextPlayerRank; ++i)
        {
            // Each destination is read from a row's current position inside this loop, before any
            // tween has moved it, so every row takes the slot its neighbour held at the start.
            GameObject goAnimTarget = m_myLeaderboardEntries[i];
            GameObject goDest = m_myLeaderboardEntries[i - 1];

            RectTransform rtAnimTarget = goAnimTarget.GetComponent<RectTransform>();
            RectTransform rtDest = goDest.GetComponent<RectTransform>();
            rtAnimTarget = m_rects[i];

            // Work out the local position we are anining to. We use the local position because we're only manipulating along the Y axis, and using the local position guarantees the other two axes are correct.
            // (In a scrolling list there is a risk that the layout will scroll, which again would give us incorrect values if we used RectTransform.position.)
            float animDestY = rtDest.transform.localPosition.y;

            // Animate!
            rtAnimTarget.DOLocalMoveY(animDestY, m_leaderboardEntryAnimateTime).SetEase(m_leaderboardEntryAnimateEase);
        }

        // Animate player's entry.
        float playerDestY = m_rects[m_nextPlayerRank - 1].transform.localPosition.y;

        // Only the player's tween carries the callback; the others share its duration. The rebuild
        // then takes the final order from the league data rather than from the tweened positions.
        prt.DOLocalMoveY(playerDestY, m_leaderboardEntryAnimateTime).SetEase(m_leaderboardEntryAnimateEase).
            OnComplete(() => {
            // Now renable the layout.
            // Note: Once re-enabled the layout will move things about 1 frame after this call.
            this.m_verticalLayoutGroup.enabled = true;
            this.m_contentSizeFitter.enabled = true;

            LoadMyLeagueLeaderboard();
        });
    }

    /// <summary>
    /// Mirrors the drop animation for a better rank. For rank c before and n after (n &lt; c), rows
    /// at indices n - 1 to c - 2 (ranks n to c - 1) each slide down into the next row's slot, and
    /// the player's row slides up into rank n's slot; for example, c = 5 and n = 3 moves ranks 3
    /// and 4 down one slot. Unlike the drop, the player's row is not moved to the last sibling.
    /// </summary>
    IEnumerator LeagueGainPositionAnimation()
    {
        RectTransform prt = m_playerLeaderboardEntry.GetComponent<RectTransform>();

        for (int i = 0; i < m_myLeaderboardEntries.Count; i++)
        {
            RectTransform rt = m_myLeaderboardEntries[i].GetComponent<RectTransform>();
            m_rects.Add(rt);
        }

        yield return new WaitForEndOfFrame();

        Canvas.ForceUpdateCanvases();

        // Let the scroll view manage layout so the final result is snapped to the correct place.
        ScrollUtils.SnapToTransform(m_scrollRect, m_scrollContentContainer, m_rects[m_nextPlayerRank - 1], 0.5f);

        // Disable the layout while we animate.
        m_verticalLayoutGroup.enabled = false;
        m_contentSizeFitter.enabled = false;
        
        // Animate the other entries down.
        for (int i = m_nextPlayerRank - 1; i < m_currentPlayerRank - 1; ++i)
        {
            GameObject goAnimTarget = m_myLeaderboardEntries[i];
            // The destination is the row below, at index i + 1.
            GameObject goDest = m_myLeaderboardEntries[i + 1];

            RectTransform rtAnimTarget = goAnimTarget.GetComponent<RectTransform>();
            RectTransform rtDest = goDest.GetComponent<RectTransform>();
            rtAnimTarget = m_rects[i];

            // Work out the local position we are anining to. We use the local position because we're only manipulating along the Y axis, and using the local position guarantees the other two axes are correct.
            // (In a scrolling list there is a risk that the layout will scroll, which again would give us incorrect values if we used RectTransform.position.)
            float animDestY = rtDest.transform.localPosition.y;

            // Animate!
            rtAnimTarget.DOLocalMoveY(animDestY, m_leaderboardEntryAnimateTime).SetEase(m_leaderboardEntryAnimateEase);
        }

        // Animate player's entry.
        float playerDestY = m_rects[m_nextPlayerRank - 1].transform.localPosition.y;

        prt.DOLocalMoveY(playerDestY, m_leaderboardEntryAnimateTime).SetEase(m_leaderboardEntryAnimateEase).
            OnComplete(() => {
            // Now renable the layout.
            // Note: Once re-enabled the layout will move things about 1 frame after this call.
            this.m_verticalLayoutGroup.enabled = true;
            this.m_contentSizeFitter.enabled = true;

            LoadMyLeagueLeaderboard();
        });
    }

    /// <summary>
    /// Rebuilds every row from User.Instance.League.Players in list order, giving row i the rank i
    /// + 1, so that order is taken as the standings. The user's row always uses the yellow prefab,
    /// even inside a zone. Other rows use the promotion prefab up to the promotion count, the
    /// relegation prefab below the relegation line, and otherwise alternate dark and light blue by
    /// index.
    /// </summary>
    private void LoadMyLeagueLeaderboard()
    {
        FlushMyLeaderboardPool();

        List<LeaguePlayer> players = User.Instance.League.Players;
        int numPlayers = players.Count;

        // relegationEnd is the last rank that stays up: with NumPlayers 20 and Relegation 3 it is
        // 17, so ranks 18 to 20 are marked; -1 means no relegation.
        int relegationEnd = -1;
        if (User.Instance.League.Relegation > 0)
            relegationEnd = User.Instance.League.NumPlayers - User.Instance.League.Relegation;

        // Ranks 1 to Promotion are promotion places; a Promotion of 0 marks no rows and never
        // matches a rank, so no marker is added.
        int promotionEnd = User.Instance.League.Promotion;

        int rank = -1;
        for (int i = 0; i < numPlayers; ++i)
        {
            LeaguePlayer player = players[i];
            rank = i + 1;

            // The user's row shows the local user's name instead of the one stored in the league
            // list.
            string name = player.key == User.Instance.Key ? User.Instance.Name : player.pname;

            if (player.key == User.Instance.Key)
            {
                // Overlay player with their new entry.
                this.m_playerLeaderboardEntry = CreateLeaderboardEntry(m_entryDefaultYellowPrefab, name, rank, player.score, player.key);
            }
            else if (rank <= promotionEnd)
            {
                CreateLeaderboardEntry(m_promotionPrefab, name, rank, player.score, player.key);
            }
            else if (relegationEnd != -1 && rank > relegationEnd)
            {
                CreateLeaderboardEntry(m_relegatePrefab, name, rank, player.score, player.key);
            }
            else
            {
                GameObject prefab = i % 2 == 0 ? m_entryDefaultDarkBluePrefab : m_entryDefaultLightBluePrefab;
                CreateLeaderboardEntry(prefab, player.pname, rank, player.score, player.key);
            }

            // Check if this is where to create the 'promotion zone'.
            if (m_promotionZone == null && promotionEnd != -1 && promotionEnd < numPlayers && rank == promotionEnd)
            {
                m_promotionZone = ObjectPooler.Instance.GetPooledObject(m_promotionZonePrefab, m_elementContainer);
                m_promotionZone.transform.localPosition = Vector3.zero;
                m_promotionZone.transform.localScale = Vector3.one;
                m_promotionZone.transform.localRotation = Quaternion.identity;
            }

            // Check if this is where to create the 'relegation zone' (including the all important visual decision of where in the list it goes).
            if (m_relegationZone == null && User.Instance.League.Relegation > 0 && relegationEnd < numPlayers && rank == relegationEnd)
            {
                m_relegationZone = ObjectPooler.Instance.GetPooledObject(m_relegateZonePrefab, m_elementContainer);
                m_relegationZone.transform.localPosition = Vector3.zero;
                m_relegationZone.transform.localScale = Vector3.one;
                m_relegationZone.transform.localRotation = Quaternion.identity;
            }
        }
    }

    /// <summary>
    /// Returns every row and zone marker to the pool and clears the references; m_rects is left as
    /// it is.
    /// </summary>
    private void FlushMyLeaderboardPool()
    {
        for (int i = 0; i < m_myLeaderboardEntries.Count; ++i)
        {
            ObjectPooler.Instance.ReturnToPool(m_myLeaderboardEntries[i]);
        }

        m_myLeaderboardEntries.Clear();

        if (m_promotionZone != null)
        {
            ObjectPooler.Instance.ReturnToPool(m_promotionZone);
            m_promotionZone = null;
        }

        if (m_relegationZone != null)
        {
            ObjectPooler.Instance.ReturnToPool(m_relegationZone);
            m_relegationZone = null;
        }
    }

    /// <summary>
    /// Takes a row from the pool under the container and resets its local transform, so a reused
    /// row does not keep a position or scale from an earlier use, such as one set by a tween.
    /// </summary>
    private GameObject CreateLeaderboardEntry(GameObject prefab, string name, int rank, int score, long key)
    {
        GameObject entryGameObject = ObjectPooler.Instance.GetPooledObject(prefab, m_elementContainer);
        entryGameObject.transform.localPosition = Vector3.zero;
        entryGameObject.transform.localScale = Vector3.one;
        entryGameObject.transform.localRotation = Quaternion.identity;

        // Init the entry's text
        LeagueDefaultEntry entry = entryGameObject.GetComponent<LeagueDefaultEntry>();
        entry.Init(name, rank, score, null);

        m_myLeaderboardEntries.Add(entryGameObject);

        return entryGameObject;
    }

    void Update()
    {
        // While offline, neither the tap-to-claim nor the countdown runs.
        if (!Playground.App.Manager.IsOnline)
            return;        

        // Without a bag prize any click or tap claims the reward; once a claim succeeds
        // m_eventRewardMessage is null, so further taps send nothing.
        if (Input.GetMouseButtonDown(0) && m_bagItem == null)
            ClaimPrizePressed();

        // The countdown is recomputed every frame from the server clock, as in Init, until the
        // user's league has ended.
        if (m_textLeagueTimer != null && !User.Instance.League.HasEnded)
        {
            System.DateTime endTime = User.Instance.League.EndDate;
            System.DateTime epocStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            System.DateTime currentTime = epocStart.AddMilliseconds(Playground.App.Manager.ServerNowUtc);
            System.TimeSpan timeRemaining = (endTime - currentTime);

            m_textLeagueTimer.text = string.Format(MeltaLorLocalisation.Instance.GetLocalisedString("ID_ENDS_IN"), StringUtility.ConvertTime(timeRemaining));
        }
    }

    public void ContinuePressed()
    {
        if (m_continueAction != null)
            m_continueAction();
    }

    /// <summary>
    /// Sends the claimEventPrize script request with the stored event id and mail key; it does
    /// nothing when there is no reward message.
    /// </summary>
    public void ClaimPrizePressed()
    {
        if (m_eventRewardMessage != null)
        {
            MessagePackObjectDictionary claimParams = new MessagePackObjectDictionary();
            claimParams.Add("eventId", m_eventRewardMessage.arg0);
            claimParams.Add("mailKey", m_mailKey);
            claimParams.Add("type", "league_prizes");

            Playground.App.Manager.LocalPlayer.ScriptRequest("claimEventPrize", claimParams, delegate (string type, MessagePackObjectDictionary results, Error err)
            {
                if (err == Error.NONE)
                {
                    bool success = GetSuccess(results);

                    if (success)
                    {
                        // On success the league-end mail is deleted locally, the final key is
                        // cleared and the message dropped, so this overlay cannot claim the same
                        // reward again.
                        Playground.App.Manager.LocalMailbox.Delete(m_mailKey, null);
                        User.Instance.League.FinalKey = null;

                        m_eventRewardMessage = null;

                        gameObject.GetComponent<Animator>().SetTrigger("Hide");

                        if (m_bagItem != null)
                        {
                            // The response data is parsed as a JSON list of ShopReward and keyed
                            // by id; a repeated id makes Dictionary.Add throw.
                            List<ShopReward> rewards = JsonConvert.DeserializeObject<List<ShopReward>>(GetData(results).ToString());

                            Dictionary<string, ShopReward> prizeData = new Dictionary<string, ShopReward>(rewards.Count);
                            for (int i = 0; i < rewards.Count; i++)
                            {
                                ShopReward r = rewards[i];
                                prizeData.Add(r.id, r);
                            }

                            MainMenuController.Instance.ShowBagRevealPopup("freebag", prizeData, m_bagItem.BagReveal);
                        }
                        
                        // Runs only on a successful claim.
                        if (m_prizeClaimedAction != null)
                            m_prizeClaimedAction();
                    }
                    else
                    {
                        // On failure the message is kept and the overlay stays up, so another tap
                        // or button press sends the claim again.
                        UnityEngine.Debug.LogError("[Playground] ClaimPrize request failed: " + GetResponse(results));
                    }
                }
                else
                {
                    UnityEngine.Debug.LogError("[Playground] ClaimPrize request failed: " + err);
                }
            });
        }
    }
}
