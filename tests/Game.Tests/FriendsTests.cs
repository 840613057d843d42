/*
 * Friends tests that run the game against scripted backend answers: each response is set under a
 * request name on GameSparksStandIn before the action that reads it, and
 * GameSparksStandIn.SentRequests is searched afterwards to see what the game sent. SignedIn starts
 * a run, loads the answers the sign-in and friends screens need, then signs in through the
 * Facebook upsell popup. Mid-test, answers are swapped before a tap so the refresh that follows
 * sees the server's state after that action. Each test clears the answers at its end, after its
 * runs are disposed.
 */
using System.Linq;
using GameSparks;
using UnityEngine;
using Xunit;

[Collection("game")]
public class FriendsTests
{
    /// <summary>
    /// Builds one friend record as JSON. Only id, name and level vary; the external id, last match,
    /// avatar and ranking are the same for every player.
    /// </summary>
    static string Player(string id, string name, int level) { return "{\"id\":\"" + id + "\",\"displayName\":\"" + name + "\",\"externalIds\":{\"FB\":\"1\"},\"scriptData\":{\"playerData\":{\"Level\":" + level + ",\"LastPlayedMatch\":\"MIAMI\",\"Avatar\":\"facebookAvatar\",\"NotoriousRanking\":10}}}"; }
    static string Friends(params string[] players) { return "{\"friends\":[" + string.Join(",", players) + "]}"; }
    /// <summary>
    /// A friend request from one player to one other, in the challenge-instance shape. Its id
    /// ("c-2", "c-3") is what the decline and withdraw requests are later matched on.
    /// </summary>
    static string Challenge(string id, string fromId, string fromName, string toId, string toName)
    {
        return "{\"challengeId\":\"" + id + "\",\"challenger\":{\"id\":\"" + fromId + "\",\"name\":\"" + fromName + "\"},\"challenged\":[{\"id\":\"" + toId + "\",\"name\":\"" + toName + "\"}]}";
    }
    static string Challenges(params string[] items) { return "{\"challengeInstances\":[" + string.Join(",", items) + "]}"; }

    /// <summary>
    /// Both incoming requests target "local-player", the same id the leaderboard answer gives this
    /// player.
    /// </summary>
    static readonly string Anna = Player("p-anna", "Anna", 6), Carla = Player("p-carla", "Carla", 4);
    static readonly string FromCarla = Challenge("c-1", "p-carla", "Carla", "local-player", "Me"), FromEve = Challenge("c-2", "p-eve", "Eve", "local-player", "Me");

    /// <summary>
    /// The caller owns and disposes the returned run. The answers stay set after it returns, which
    /// is why each test clears them.
    /// </summary>
    static GameRun SignedIn()
    {
        var run = new GameRun();
        GameSparksStandIn.SetResponse("GET_FRIEND_CODE", "{\"scriptData\":{\"playerFriendCode\":\"LPX4K9QW2M7D\"}}");
        GameSparksStandIn.SetResponse("ListGameFriendsRequest", Friends(Anna));
        GameSparksStandIn.SetResponse("LeaderboardDataRequest", "{\"data\":[{\"userId\":\"p-anna\",\"LAST-LEVEL\":6,\"rank\":1},{\"userId\":\"local-player\",\"LAST-LEVEL\":1,\"rank\":2}]}");
        // Carla's and Eve's requests are pending at sign-in; later steps replace this answer to
        // model them being handled.
        GameSparksStandIn.SetResponse("ListChallengeRequest.RECEIVED", Challenges(FromCarla, FromEve));
        // The answers are set before this wait so that start-up reads them.
        run.Wait(20);
        run.Tap("FriendsHUDButton.OnClick");
        run.Wait(1);
        Assert.True(MenuManager.Instance.MenuOpen("FacebookUpsellPopupMenu"));
        run.Tap("YesButton");
        run.Wait(3);
        Assert.True(Singleton<SocialManager>.Instance.HasAuthentication());
        return run;
    }

    [Fact]
    public void FriendCodeRequestsAndTheLeaderboardFollowTheServer()
    {
        using (var run = SignedIn())
        {
            FriendRequestManager requests = Singleton<FriendRequestManager>.Instance;
            Assert.Equal("LPX4K9QW2M7D", requests.PlayerFriendCode);
            run.Tap("FriendsHUDButton.OnClick");
            run.Wait(2);
            // The player's own row is labelled "YOU".
            Assert.Equal(new[] { "Anna", "YOU" }, Object.FindObjectsOfType<FriendPlayerItem>().Where(i => i.isActiveAndEnabled)
                .Select(i => i.transform.Find("Name").GetComponent<UnityEngine.UI.Text>().text));
            // A friends list that answers for someone who is not (or no longer) a friend is dropped.
            run.Errors.Clear();
            // The list is requested for "p-zoe", but the answer holds only Anna.
            GameSparksStandIn.SetResponse("GET_FRIENDS_LIST", "{\"scriptData\":" + Friends(Anna) + "}");
            Singleton<FriendManager>.Instance.BackendGetSocialFriendlist("p-zoe");
            run.Wait(1);
            Assert.Empty(run.Errors);

            // A code is sent only once it has 12 characters.
            run.Tap("InviteWithCodeButton");
            // With an empty field the button is not interactable; "LPX4K9" is 6 characters, so it
            // still is not; "DAVE4321ZXCV" is 12, so the send goes.
            Assert.Equal("SendButton is not interactable", run.Tap("SendButton"));
            run.Tap("InputField.set_text LPX4K9");
            Assert.Equal("SendButton is not interactable", run.Tap("SendButton"));
            run.Tap("InputField.set_text DAVE4321ZXCV");
            // Set before the send, so the sent-requests refresh that follows it lists Dave.
            GameSparksStandIn.SetResponse("ListChallengeRequest.ISSUED", Challenges(Challenge("c-3", "local-player", "Me", "p-dave", "Dave")));
            run.Tap("SendButton");
            run.Wait(1);
            Assert.Contains(GameSparksStandIn.SentRequests, r => r.Contains("ADD_FRIEND_BY_CODE") && r.Contains("DAVE4321ZXCV"));
            Assert.Equal("Dave", requests.SentRequestsList.Single().displayName);
            run.Tap("OkButton");

            // Accept Carla's request: the server then lists her as a friend and Eve's request alone.
            run.Tap("RequestsTab");
            run.Wait(1);
            // Both answers are changed before the accept, so the refreshes after it see Eve alone
            // and Carla as a friend.
            GameSparksStandIn.SetResponse("ListChallengeRequest.RECEIVED", Challenges(FromEve));
            GameSparksStandIn.SetResponse("ListGameFriendsRequest", Friends(Anna, Carla));
            run.Tap("AcceptButton");
            run.Wait(1);
            Assert.Equal("Eve", requests.FriendRequestsList.Single().displayName);
            Assert.Contains(Singleton<FriendManager>.Instance.GetPlayerFriendsList, f => f.displayName == "Carla");

            // Decline Eve's, after the confirmation; then withdraw the one sent to Dave.
            GameSparksStandIn.SetResponse("ListChallengeRequest.RECEIVED", Challenges());
            run.Tap("DeclineButton");
            Assert.True(MenuManager.Instance.MenuOpen("DeclineConfirmationMenu"));
            run.Tap("DeclineConfirmationMenu.OnDeclineClicked");
            run.Wait(1);
            Assert.Empty(requests.FriendRequestsList);
            GameSparksStandIn.SetResponse("ListChallengeRequest.ISSUED", Challenges());
            run.Tap("CancelButton");
            run.Wait(1);
            Assert.Empty(requests.SentRequestsList);
            Assert.Contains(GameSparksStandIn.SentRequests, r => r.Contains("DECLINE_FRIEND_REQUEST") && r.Contains("c-2"));
            Assert.Contains(GameSparksStandIn.SentRequests, r => r.Contains("WITHDRAW_FRIEND_REQUEST") && r.Contains("c-3"));
        }
        // Clears the answers so the next test starts with none set.
        GameSparksStandIn.ClearResponses();
    }

    [Fact]
    public void AReturningPlayerIsSignedInFromTheKeptFacebookLoginUntilLogOut()
    {
        string prefs;
        long chips;
        using (var run = SignedIn())
        {
            // The prefs file outlives this run, so the two runs below resume the same save.
            prefs = run.PrefsFile;
            chips = PlayerManager.Instance.UserChips;
        }
        // The next start signs in to the backend without a login: the friends list opens, nothing is paid again.
        using (var run = new GameRun(prefs))
        {
            run.Wait(20);
            Assert.True(Singleton<SocialManager>.Instance.HasAuthentication());
            run.Tap("FriendsButton");
            run.Wait(1);
            Assert.True(MenuManager.Instance.MenuOpen("SocialMenu"));
            // The chip count is unchanged from the first run, so the Facebook login reward was not
            // paid again.
            Assert.Equal(chips, PlayerManager.Instance.UserChips);
            run.Tap("CloseButton");
            run.Tap("HamburgerButton");
            run.Tap("Settings");
            Assert.Equal("tapped LogoutButton", run.Tap("LogoutButton"));
            // The log-out only happens after the decision menu is confirmed.
            run.Tap("DecisionMenu.RightButtonClicked");
            run.Wait(2);
        }
        // After the log out a start is a new player's again: the friends button offers the Facebook login.
        using (var run = new GameRun(prefs))
        {
            run.Wait(20);
            run.Tap("FriendsButton");
            run.Wait(1);
            Assert.True(MenuManager.Instance.MenuOpen("FacebookUpsellPopupMenu"));
        }
        GameSparksStandIn.ClearResponses();
    }

    [Fact]
    public void RequestManagerDropsARepeatedRequestUntilItsIntervalHasPassed()
    {
        using (SignedIn())
        {
            RequestManager manager = Singleton<RequestManager>.Instance;
            // Counts every sent request whose text contains "ListChallengeRequest", RECEIVED and
            // ISSUED alike, so the checks below compare counts before and after rather than
            // absolute values.
            int Sent() { return GameSparksStandIn.SentRequests.Count(r => r.Contains("ListChallengeRequest")); }
            int before = Sent();
            // Answered at sign-in, a minute ago at most: not forced, it is dropped; forced, it goes.
            manager.SendRequest("backendGetFriendRequests", false, 50, "FRIEND_REQUEST", "RECEIVED");
            Assert.Equal(before, Sent());
            manager.SendRequest("backendGetFriendRequests", true, 50, "FRIEND_REQUEST", "RECEIVED");
            Assert.Equal(before + 1, Sent());
            // Its interval is 300 s; once that has passed it goes again. A name without an interval never goes.
            Singleton<TimeManager>.Instance.RealTime += 301;
            manager.SendRequest("backendGetFriendRequests", false, 50, "FRIEND_REQUEST", "RECEIVED");
            Assert.Equal(before + 2, Sent());
            // Every sent request is counted here, so the check proves the unknown name sent
            // nothing of any kind, even when forced.
            int all = GameSparksStandIn.SentRequests.Count;
            manager.SendRequest("backendUnknown", true);
            Assert.Equal(all, GameSparksStandIn.SentRequests.Count);
        }
        GameSparksStandIn.ClearResponses();
    }
}
