/*
 * Records player actions as named analytics events through the deltaDNA SDK, reached through
 * DDNA.Instance. Init sets the logging level and client version, attaches push notification
 * handlers that write to m_logChannel, and starts the SDK with the player's key as user ID. The
 * m_initialised flag makes a later Init either restart the SDK under a real key or do nothing.
 * Every other method builds a GameEvent with a fixed name and some params and passes it to
 * RecordEvent. SetTestGroup and ErrorEvent call Init(0) first; the other methods do not start the
 * SDK themselves.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DeltaDNA;
using UnityEngine;


/// <summary>
/// Singleton that wraps the deltaDNA SDK: starts it once and turns game actions into named
/// analytics events.
/// </summary>
public class DeltaDNAController : MonoSingleton<DeltaDNAController>
{
    /// <summary>
    /// Assigned in the Unity inspector. The notification handlers attached in Init call LogInfo and
    /// LogError on it when a callback fires, so it must be set by then.
    /// </summary>
    [SerializeField]
    private PMLogChannel m_logChannel = null;

    string m_clientVersion;


    /// <summary>
    /// Written only in Init, after StartSDK returns, and never cleared, so it decides whether Init
    /// does a full setup or takes the restart path.
    /// </summary>
    bool m_initialised = false;

    const string m_devKey = "YOUR_DEV_ENVIRONMENT_KEY";

    /// <summary>
    /// Both StartSDK calls in Init use this key: the first start and the restart under a real user
    /// ID.
    /// </summary>
    const string m_productionKey = "YOUR_PRODUCTION_ENVIRONMENT_KEY";


    /// <summary>
    /// pKey is turned into the SDK user ID with ToString, and 0 stands for a key that is not yet
    /// known. SetTestGroup and ErrorEvent pass 0, so they can start the SDK before the real call
    /// arrives.
    /// </summary>
    public void Init(long pKey)
    {

        // Init runs at most once per instance, so the notification handlers below are attached
        // only once; an SDK started under "0" before the player's key was known starts again
        // under the real key.
        if (m_initialised)
        {
            // Worked example: Init(0) starts the SDK as "0". A later Init(12345) finds the flag
            // set, sees a non-zero key while UserID is "0", and restarts as "12345". A third call,
            // Init(67890), does nothing, because UserID is no longer "0", and Init(0) also does
            // nothing once the flag is set.
            if (pKey != 0 && DDNA.Instance.UserID == "0")
                DDNA.Instance.StartSDK(m_productionKey, "https://collectAPPID.deltadna.net/collect/api", "https://engageAPPID.deltadna.net", pKey.ToString());
            return;
        }
        
        DDNA.Instance.SetLoggingLevel(DeltaDNA.Logger.Level.DEBUG);
        // Application.version is the version from Unity's player settings, and it is assigned
        // before StartSDK is called.
        DDNA.Instance.ClientVersion = Application.version;

        // Production settings
        var key = m_devKey;
        // The dev key is overwritten straight away, so only the production key reaches StartSDK.
        key = m_productionKey;
        // This replaces the DEBUG level set above, so the SDK ends up logging errors only.
        DDNA.Instance.SetLoggingLevel(DeltaDNA.Logger.Level.ERROR);

        // Handlers are attached before StartSDK so that notification callbacks raised during
        // startup are not missed.
        DDNA.Instance.IosNotifications.OnDidRegisterForPushNotifications += (string n) => {
            // Each handler only logs the string the SDK passes in, and nothing in this class keeps
            // the token.
            m_logChannel.LogInfo("Got an iOS push token: " + n);
        };

        DDNA.Instance.IosNotifications.OnDidReceivePushNotification += (string n) => {
            m_logChannel.LogInfo("Got an iOS push notification! " + n);
        };

        // Registration failures go to LogError. The other three iOS callbacks log at info level.
        DDNA.Instance.IosNotifications.OnDidFailToRegisterForPushNotifications += (string n) => {
            m_logChannel.LogError("Failed getting an iOS registration token: " + n);
        };

        DDNA.Instance.IosNotifications.OnDidLaunchWithPushNotification += (string n) => {
            m_logChannel.LogInfo("Launched with an iOS push notification: " + n);
        };

        // The four Android handlers match the four iOS ones, so a callback on either platform is
        // logged the same way.
        DDNA.Instance.AndroidNotifications.OnDidRegisterForPushNotifications += (string n) => {
            m_logChannel.LogInfo("Got an Android registration token: " + n);
        };

        DDNA.Instance.AndroidNotifications.OnDidFailToRegisterForPushNotifications += (string n) => {
            m_logChannel.LogError("Failed getting an Android registration token: " + n);
        };

        DDNA.Instance.AndroidNotifications.OnDidReceivePushNotification += (string n) => {
            m_logChannel.LogInfo("Got an Android push notification: " + n);
        };

        DDNA.Instance.AndroidNotifications.OnDidLaunchWithPushNotification += (string n) => {
            m_logChannel.LogInfo("Launched with an Android push notification: " + n);
        };

        // pKey becomes the deltaDNA user ID; calls that pass 0 start the SDK under the user ID
        // "0" until Init is called with the real key.
        DDNA.Instance.StartSDK(key, "https://collectAPPID.deltadna.net/collect/api", "https://engageAPPID.deltadna.net", pKey.ToString());

        // The flag is set only after StartSDK has been called, so an exception above leaves Init
        // free to run again.
        m_initialised = true;
    }

    /// <summary>
    /// Both platform calls are always made, whichever platform the game is running on.
    /// </summary>
    public void RegisterForPushNotifications()
    {
        DDNA.Instance.IosNotifications.RegisterForPushNotifications();
        DDNA.Instance.AndroidNotifications.RegisterForPushNotifications(false);
    }

    /// <summary>
    /// Undoes RegisterForPushNotifications on both platforms, again without checking which platform
    /// is running.
    /// </summary>
    public void UnRegisterForPushNotifications()
    {
        DDNA.Instance.IosNotifications.UnregisterForPushNotifications();
        DDNA.Instance.AndroidNotifications.UnregisterForPushNotifications();
    }

    public void SetTestGroup(int testGroup)
    {
        // Init(0) makes sure the SDK is started before the event is recorded; it does nothing if
        // Init has already run, and the real Init still sets the player's key.
        Init(0);
        // The group number is sent as a string, so group 2 is sent as "2".
        GameEvent gameEventData = new GameEvent("testGroup")
            .AddParam("groupNumber", testGroup.ToString());

        DDNA.Instance.RecordEvent(gameEventData);
    }

    /// <summary>
    /// userLevel is whatever User.Instance.XPLevel holds when this runs. It is read at call time
    /// and not stored here.
    /// </summary>
    public void StartMatch(bool isEvent = false)
    {
        // isEvent is not sent; every start is recorded the same way.
        GameEvent gameEventData = new GameEvent("startMatch").AddParam("userLevel", User.Instance.XPLevel);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    /// <summary>
    /// The order of the events follows the enumeration order of team.Players.Values. A team with no
    /// players sends nothing.
    /// </summary>
    public void StartMatchWithPlayers(Team team)
    {
        var index = 0;
        // One event is sent per player rather than one for the whole team; index is counted but
        // never sent.
        foreach (var player in team.Players.Values)
        {
            // A new GameEvent is built on each pass, so params from one player never carry over to
            // the next.
            GameEvent gameEventData = new GameEvent("startMatchWithPlayers");

            // DatabaseID is sent as a string, while Level is passed as it is.
            gameEventData.AddParam("playerID", player.DatabaseID.ToString());
            gameEventData.AddParam("playerName", player.FullName);
            gameEventData.AddParam("playerLevel", player.Level);

            DDNA.Instance.RecordEvent(gameEventData);

            index++;
        }
    }

    /// <summary>
    /// All cards go into a single event, unlike StartMatchWithPlayers, which sends one event per
    /// player. For cards with IDs A and B, the event carries tacticalCard1=A and tacticalCard2=B.
    /// </summary>
    public void StartMatchWithCard(List<TacticalCard> userCards)
    {
        GameEvent gameEventData = new GameEvent("startMatchWithCard");
        // Cards are numbered from 1 (tacticalCard1, tacticalCard2, ...); an empty list still sends
        // the event with no card params.
        for (int i = 0; i < userCards.Count; i++)
        {
            gameEventData.AddParam("tacticalCard" + (i + 1), userCards[i].ID);
        }

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void StartMatchWithFormation(string formationID)
    {
        // The event name here is startWithFormation, with a single formationID param.
        GameEvent gameEventData = new GameEvent("startWithFormation")
            .AddParam("formationID", formationID);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    /// <summary>
    /// Uses the same formationID param as StartMatchWithFormation, but the event name
    /// formationChangeHT keeps changes apart from starting formations.
    /// </summary>
    public void ChangeMatchFormation(string formationID)
    {
        GameEvent gameEventData = new GameEvent("formationChangeHT")
            .AddParam("formationID", formationID);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    /// <summary>
    /// cost goes under virtualCurrencyAmount, the same param name that ResourceSinkSpent and
    /// ResourceSourceGained use for their amounts.
    /// </summary>
    public void BuyPlayerDirect(string playerName, float cost)
    {
        GameEvent gameEventData = new GameEvent("playerDirectPurchase")
            .AddParam("playerName", playerName)
            .AddParam("virtualCurrencyAmount", cost);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void PurchaseBag(string bag)
    {
        GameEvent gameEventData = new GameEvent("purchaseBag")
            .AddParam("bagName", bag);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void PurchasePlayerSlot(string slot)
    {
        GameEvent gameEventData = new GameEvent("purchaseSlot")
            .AddParam("slotName", slot);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    /// <summary>
    /// coins is a name string, not a number, and it is sent under coinsName.
    /// </summary>
    public void PurchaseCoins(string coins)
    {
        GameEvent gameEventData = new GameEvent("purchaseCoins")
            .AddParam("coinsName", coins);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void IAPFailure(string player)
    {

    }



    /// <summary>
    /// Records a social chat message on the server. A template is created over the 'message' parameter when it is first encountered; selecting Variable or Quest for this template will allow you to trigger in-game messages and changes.
    /// </summary>
    /// <param name="Message">Message content</param>
    public void SendChatMessage(string Message)
    {
        GameEvent gameEventData = new GameEvent("chatMessage")
            .AddParam("message", Message);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    /// <summary>
    /// Sends the same message param as SendChatMessage, plus channelName, under its own event name.
    /// </summary>
    public void SendChannelMessage(string channelName, string Message)
    {
        GameEvent gameEventData = new GameEvent("channelMessage")
            .AddParam("channelName", channelName)
            .AddParam("message", Message);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void UpgradeClubBuilding(string clubBuilding)
    {
        GameEvent gameEventData = new GameEvent("upgradeClubBuilding")
            .AddParam("clubBuilding", clubBuilding);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    /// <summary>
    /// ResourceSinkSpent and ResourceSourceGained send the same four params, so a spend and a gain
    /// can be told apart only by event name.
    /// </summary>
    public void ResourceSinkSpent(string resourceType, float cost, string purchaseType, string reason)
    {
        GameEvent gameEventData = new GameEvent("resourceSinkSpent")
            .AddParam("virtualCurrencyName", resourceType)
            .AddParam("virtualCurrencyAmount", cost)
            .AddParam("purchaseType", purchaseType)
            .AddParam("purchaseReason", reason);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void ResourceSourceGained(string resourceType, float amount, string purchaseType, string reason)
    {
        GameEvent gameEventData = new GameEvent("resourceSourceGained")
            .AddParam("virtualCurrencyName", resourceType)
            .AddParam("virtualCurrencyAmount", amount)
            .AddParam("purchaseType", purchaseType)
            .AddParam("purchaseReason", reason);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    /// <summary>
    /// The energy value is sent under the managerPoints param.
    /// </summary>
    public void RecordSimulationEnergy(int energy)
    {
        GameEvent gameEventData = new GameEvent("matchCompletedManagerPointsUsed")
            .AddParam("managerPoints", energy);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void RecordSimulationImpactEvents(List<StringEventArgExtend> events)
    {
        // Matching is exact string equality on payload1, so a value such as "Tackle_card" is
        // skipped. A null list throws before any event is sent.
        foreach (var item in events)
        {
            // Only "tackle_card" and "shot_card" entries are recorded; all others are skipped.
            if (item.payload1 == "tackle_card")
            {
                // payload3 is parsed with the invariant culture, so "1.5" reads as 1.5 whatever
                // the device locale. A payload3 that is not a number makes double.Parse throw,
                // which ends the loop: events already recorded stay recorded and later entries are
                // not sent.
                GameEvent gameEventData = new GameEvent("playTackleCard")
                    .AddParam("impactCardResult", item.payload2)
                    .AddParam("impactCardValue", double.Parse(item.payload3, System.Globalization.CultureInfo.InvariantCulture));

                DDNA.Instance.RecordEvent(gameEventData);
            }
            else if (item.payload1 == "shot_card")
            {
                GameEvent gameEventData = new GameEvent("playShotCard")
                    .AddParam("impactCardResult", item.payload2)
                    .AddParam("impactCardValue", double.Parse(item.payload3, System.Globalization.CultureInfo.InvariantCulture));

                DDNA.Instance.RecordEvent(gameEventData);
            }
        }
    }

    /// <summary>
    /// The home value is sent as playerPossesion and the away value as oppositionPossesion.
    /// </summary>
    public void RecordSimulationPossession(int homeTeamPossession, int awayTeamPocession)
    {
        GameEvent gameEventData = new GameEvent("matchCompletedPossesion")
            .AddParam("playerPossesion", homeTeamPossession)
            .AddParam("oppositionPossesion", awayTeamPocession);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void RecordSimulationFinalScore(int homeScore, int awayScore)
    {
        GameEvent gameEventData = new GameEvent("matchCompletedFinalScore")
            .AddParam("homeScore", homeScore)
            .AddParam("awayScore", awayScore);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    /// <summary>
    /// For {"cardA": 3, "cardB": 1}, two events are sent: cardA with count 3 and cardB with count
    /// 1. An empty dictionary sends nothing, and the order follows the dictionary's enumeration.
    /// </summary>
    public void RecordSimulationCardDeckEvents(Dictionary<string, int> events)
    {
        // One "cardDeck" event is sent per card name, with that card's play count.
        foreach (var item in events)
        {
            GameEvent gameEventData = new GameEvent("cardDeck")
                .AddParam("cardPlayedName", item.Key)
                .AddParam("cardPlayedCount", item.Value);

            DDNA.Instance.RecordEvent(gameEventData);
        }
    }

    /// <summary>
    /// The params are renamed on the way out: currencyCode goes under paymentCountry and
    /// inAppItemID under transactionID.
    /// </summary>
    public void IAPPurchaseComplete(string currencyCode, int quantity, string category, int inAppItemID)
    {
        GameEvent gameEventData = new GameEvent("iapPurchaseComplete")
            .AddParam("paymentCountry", currencyCode)
            .AddParam("quantityIAP", quantity)
            .AddParam("categoryIAP", category)
            .AddParam("transactionID", inAppItemID);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void PlayTacticalCard(string cardName, int minutePlayed)
    {

    }

    /// <summary>
    /// reason is sent under hurryReason with no other context, so callers must put everything
    /// needed to tell upgrades apart into that string.
    /// </summary>
    public void HurryUpgrade(string reason)
    {
        GameEvent gameEventData = new GameEvent("hurryUpgrade")
            .AddParam("hurryReason", reason);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    /// <summary>
    /// Each coach and building method from here to UpgradeStadium sends one ID string under a
    /// single param.
    /// </summary>
    public void HireCoach(string coachID)
    {
        GameEvent gameEventData = new GameEvent("hireCoach")
            .AddParam("coachID", coachID);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void LearnCoachSkill(string skill)
    {
        GameEvent gameEventData = new GameEvent("learnCoachSkill")
            .AddParam("skillID", skill);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void UpgradeCoachBuilding(string coachBuildingID)
    {
        GameEvent gameEventData = new GameEvent("upgradeCoachBuilding")
            .AddParam("coachBuildingID", coachBuildingID);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void UpgradeStadium(string stadiumID)
    {
        GameEvent gameEventData = new GameEvent("upgradeStadium")
            .AddParam("stadiumID", stadiumID);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    //CREATED FOR CONDITIONS BUY/HURRY UPS
    public void RecoverTeamCondition()
    {
        GameEvent gameEventData = new GameEvent("recoverTeamCondition");

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void RecoverPlayerCondition()
    {
        // Sends the same event name as RecoverTeamCondition, so player and team recoveries are
        // counted together.
        GameEvent gameEventData = new GameEvent("recoverTeamCondition");

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void UpgradePlayer(string playerName)
    {
        GameEvent gameEventData = new GameEvent("upgradePlayer")
            .AddParam("playerName", playerName);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void OnHalfTimeClicked()
    {
    }

    /// <summary>
    /// Sends the event name alone, with no params.
    /// </summary>
    public void OnHalfTimeManagementClicked()
    {
        GameEvent gameEventData = new GameEvent("halfTimeManagementClicked");

        DDNA.Instance.RecordEvent(gameEventData);
    }

    /// <summary>
    /// Sends both bagName and bagID. PurchaseBag sends only bagName, while OpenBag, ClaimBag and
    /// HurryBag use bagType instead.
    /// </summary>
    public void BagRevealed(string bag, string bagID)
    {
        GameEvent gameEventData = new GameEvent("bagRevealed")
            .AddParam("bagName", bag)
            .AddParam("bagID", bagID);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    /// <summary>
    /// guildName is the same param name that the club methods below use for the club.
    /// </summary>
    public void TransferMade(string transfer, string guildName)
    {
        GameEvent gameEventData = new GameEvent("transferMade")
            .AddParam("transferName", transfer)
            .AddParam("guildName", guildName);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void PlayerJoinedClub(string region, string guildName)
    {
        GameEvent gameEventData = new GameEvent("joinedClub")
            .AddParam("region", region)
            .AddParam("guildName", guildName);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    /// <summary>
    /// ClubActivated, ClubNamed, ClubLeft and ClubCreated send only the club under guildName.
    /// ClubSearch sends no params at all.
    /// </summary>
    public void ClubActivated(string club)
    {
        GameEvent gameEventData = new GameEvent("clubActivated")
            .AddParam("guildName", club);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void ClubNamed(string club)
    {
        GameEvent gameEventData = new GameEvent("clubNamed")
            .AddParam("guildName", club);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void ClubSearch()
    {
        GameEvent gameEventData = new GameEvent("clubSearch");

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void ClubLeft(string club)
    {
        GameEvent gameEventData = new GameEvent("clubLeft")
            .AddParam("guildName", club);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void ClubCreated(string club)
    {
        GameEvent gameEventData = new GameEvent("clubCreated")
            .AddParam("guildName", club);

        DDNA.Instance.RecordEvent(gameEventData);
    }


    public void ErrorEvent(string reason)
    {
        // Init(0) lets errors be reported even if Init was not called before.
        Init(0);
        // reason is sent as given, as the event's only param.
        GameEvent gameEventData = new GameEvent("errorEvent")
            .AddParam("reason", reason);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void EventRewardClaimed()
    {
        GameEvent gameEventData = new GameEvent("eventRewardClaimed");

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void InboxMessageOpened()
    {
        GameEvent gameEventData = new GameEvent("inboxMessageOpened");

        DDNA.Instance.RecordEvent(gameEventData);
    }

    /// <summary>
    /// Has no params, so an abrupt end is told apart from MatchEnded only by its event name.
    /// </summary>
    public void MatchEndedAbruptly()
    {
        GameEvent gameEventData = new GameEvent("matchEndedAbruptly");

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void MatchEnded()
    {
        GameEvent gameEventData = new GameEvent("matchEnded");

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void PostMatchResultWin(bool isEvent, string leagueID)
    {
        // The three match result methods share the "matchResult" event and differ only in the
        // result string.
        GameEvent gameEventData = new GameEvent("matchResult")
            .AddParam("result", "Win")
            .AddParam("matchEventID", leagueID)
            .AddParam("isEvent", isEvent);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void PostMatchResultDraw(bool isEvent, string leagueID)
    {
        // Unlike StartMatch, these result events do send isEvent, next to leagueID under
        // matchEventID.
        GameEvent gameEventData = new GameEvent("matchResult")
            .AddParam("result", "Draw")
            .AddParam("matchEventID", leagueID)
            .AddParam("isEvent", isEvent);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void PostMatchResultLoss(bool isEvent, string leagueID)
    {
        GameEvent gameEventData = new GameEvent("matchResult")
            .AddParam("result", "Loss")
            .AddParam("matchEventID", leagueID)
            .AddParam("isEvent", isEvent);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void SendFTUEImpactMeterEvent(string eventName, string attempts)
    {
        // attempts is taken and sent as a string, not as a number.
        GameEvent gameEventData = new GameEvent("ftueImpactMeterEvent")
            .AddParam("impactStepName", eventName)
            .AddParam("impactAttempts", attempts);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void JoinEvent(string eventName)
    {
        GameEvent gameEventData = new GameEvent("joinEvent")
            .AddParam("joinedEventName", eventName);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void TutorialEvent(string tutorialStep, int stepNumber)
    {
        // stepNumber is sent as a string under missionID, so step 3 is sent as "3", and the step
        // name goes under missionName.
        GameEvent gameEventData = new GameEvent("tutorialStep")
            .AddParam("missionID", stepNumber.ToString())
            .AddParam("missionName", tutorialStep);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void WatchedVideoAd(string screenName)
    {
        // screenName is sent under the UILocation param.
        GameEvent gameEventData = new GameEvent("watchVideoAdvert")
            .AddParam("UILocation", screenName);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void AcceptNotifications(bool accept)
    {
        // Only records the player's choice. It does not call RegisterForPushNotifications or
        // UnRegisterForPushNotifications.
        GameEvent gameEventData = new GameEvent("acceptNotifications")
            .AddParam("pushNotifcations", accept);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void OpenBag(string bagType)
    {
        // OpenBag, ClaimBag and HurryBag each send one bagType param and differ only in event
        // name.
        GameEvent gameEventData = new GameEvent("openBag")
            .AddParam("bagType", bagType);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void ClaimBag(string bagType)
    {
        GameEvent gameEventData = new GameEvent("claimBag")
            .AddParam("bagType", bagType);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void HurryBag(string bagType)
    {
        GameEvent gameEventData = new GameEvent("hurryBag")
            .AddParam("bagType", bagType);

        DDNA.Instance.RecordEvent(gameEventData);
    }

    public void SimFinishedEarly()
    {
        // Sends the event name alone, with no params.
        GameEvent gameEventData = new GameEvent("simFinishedEarly");

        DDNA.Instance.RecordEvent(gameEventData);
    }

}
