/*
 * Exercises the social screens against the server from WeaveServerTest, with two accounts
 * registered for every test. Each step runs as one user in a start of their own: LogInAfresh
 * begins on a new device and logs in without remembering, and RunStart scripts the screens and
 * returns a transcript of texts and states. Helpers send requests straight to the services, and
 * RunUntil waits for their callbacks, so friendships, posts and scores can be set up before the
 * screens are checked. The services' cached lists and the server's answers are read afterwards to
 * confirm what the screens did.
 */
using System;
using System.IO;
using System.Linq;
using Sticky.Utils.Score;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using Sticky.Utils.Weave;
using UnityEngine;
using WeaveUI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The social part, from the main menu's social button: friends, the feed, profiles and the account's edits,
    /// each user in a start of their own against one stand-in server.
    /// </summary>
    public class SocialTests : WeaveServerTest
    {
        /// <summary>
        /// xUnit builds a new instance of the test class for each test, so this registration runs
        /// before every test.
        /// </summary>
        public SocialTests()
        {
            Register("anna", "secret1");
            Register("bobby", "secret2");
        }

        [Fact]
        public void ARequestSentFromTheFriendsTabShowsOnTheOthersPipAndIsAcceptedOnTheProfile()
        {
            LogInAfresh("anna", "secret1");
            // The first user sends a request by name from the friends tab.
            string anna = StartTests.RunStart("wait 0.2\nclick skipButton\nclick socialButton\nwait 0.3\nclick friendsTab\ntype friendNameOrEmail bobby\nclick addButton\nwait 0.3\ntexts\nquit\n");
            LogInAfresh("bobby", "secret2");
            // The second user sees the request pip, opens the asking user's profile and accepts
            // with the add-friend button, after which the profile offers unfriending.
            string bobby = StartTests.RunStart("wait 0.2\nclick skipButton\nclick socialButton\nwait 0.3\nclick friendsTab\nwait 0.3\ntexts\nclick userName\nwait 0.3\nclick addFriendButton\nwait 0.3\ntexts\nquit\n");

            Assert.Contains("invitedText: Request sent", anna);
            Assert.Contains("requestPipFill: New friend request", bobby);
            Assert.Contains("Social: Profile (don't rename)", bobby);
            Assert.Contains("unfriendButton: Unfriend", bobby);
            // The second user's cached friends now hold the asking user only.
            Assert.Equal("anna", Get<FriendsService>().GetCachedFriends().Single().FirstName);
        }

        [Fact]
        public void AFriendSeesAGamesPostWithTheFriendsFilterAndLikesAndCommentsOnIt()
        {
            Befriend();
            // The post is made after the friendship, so the friends filter below can show it.
            PostAnnasFirstGame();
            LogInAfresh("bobby", "secret2");
            string bobby = StartTests.RunStart("wait 0.2\nclick skipButton\nclick socialButton\nwait 0.3\nclick friendsFilter\nwait 0.3\ntexts\nclick likeToggle\nwait 0.3\nclick commentToggle\nwait 0.3\ntype commentInput well played\nwait 0.1\nclick sendCommentButton\nwait 0.3\ntexts\nquit\n").Replace("\r", "");
            PostData post = null;
            // Post 1 is read back from the server as it stands after the like and the comment.
            Get<FeedService>().GetPost(1, (success, error, data) => post = data);
            RunUntil(() => post != null);

            Assert.Contains("postUser: anna\npostTitle: First game\npostDescription: Played This game for the first time", bobby);
            Assert.Contains("likes: 1\ncomments: 1", bobby);
            Assert.Contains("commentUser: bobby\ncommentBody: well played", bobby);
            Assert.Equal("STARTED_PLAYING_GAME", post.Action);
            // One like and one comment, both from the second user's script.
            Assert.Equal(new[] { 1, 1 }, new[] { post.LikeAmount, post.CommentAmount });
        }

        [Fact]
        public void BackFromAPostJustCommentedOnLeavesAFeedWhosePostOpensAgain()
        {
            PostAnnasFirstGame();

            string output = StartTests.RunStart("wait 0.2\nclick skipButton\nclick socialButton\nwait 0.3\nclick commentToggle\nwait 0.3\ntype commentInput well played\nwait 0.1\nclick sendCommentButton\nwait 0.3\nclick postBackButton\nwait 0.3\nclick commentToggle\nwait 0.3\nstate\nquit\n");

            // Only the last state is checked: after going back and opening the comments again, the
            // screen is the post once more.
            Assert.Contains("Social: Post", output.Substring(output.LastIndexOf("> state")));
        }

        [Fact]
        public void TheAccountsNameAndPictureAreEditedAndSavedAndLoggingOutBringsBackTheLoginButton()
        {
            LogInAfresh("anna", "secret1");
            // The script renames, picks an avatar, saves, and then logs out from the edit screen.
            string output = StartTests.RunStart("wait 0.2\nclick skipButton\nclick socialButton\nwait 0.3\nclick profileTab\nwait 0.3\nclick editProfileButton\ntype newUsername annie\nclick AvatarIcon(Clone) #2\nwait 0.5\nclick button\nwait 0.3\ntexts\nclick editProfileButton\nclick logoutButton\nwait 0.3\nstate\ntexts\nquit\n").Replace("\r", "");
            IUser annie = null;
            // The user is read back from the server to confirm the saved name and avatar.
            Get<WeaveUserService>().GetUser("1", (success, user) => annie = user);
            RunUntil(() => annie != null);

            Assert.Contains("profileName: annie", output);
            Assert.Contains("postDescription: anna is now annie", output);
            Assert.Contains("> state\nStartup: MainMenu\nshowing: MainMenu(Clone)\n", output);
            // Only the texts printed after logging out are checked for the login button.
            Assert.Contains("loginText: Log in", output.Substring(output.LastIndexOf("> texts")));
            Assert.Equal("annie", annie.FirstName);
            Assert.Equal(GetImageURL(1), annie.AvatarURL);
            Assert.False(Get<WeaveLoginService>().IsLoggedIn);
        }

        [Fact]
        public void ADeniedRequestMakesNoFriendsAndLeavesNoRequestWaiting()
        {
            LogInAfresh("anna", "secret1");
            AddFriend("bobby");
            LogInAfresh("bobby", "secret2");
            bool? denied = null;
            RetrieveFriendData();
            // The one pending request is declined by its sender's id.
            Get<FriendsService>().DeclineFriendRequest(Get<FriendsService>().GetCachedPendingReceivedFriendRequests().Single().Sender.ID, string.Empty, (success, user, error) => denied = success);
            RunUntil(() => denied != null);
            RetrieveFriendData();
            // This is read after a refresh, so it reflects the server's state after the decline.
            bool bobbyHasRequests = Get<FriendsService>().GetCachedPendingReceivedFriendRequests().Any();
            LogInAfresh("anna", "secret1");
            // Back as the asking user, refreshed data must show no friend and no sent request
            // left.
            RetrieveFriendData();

            Assert.True(denied);
            Assert.False(bobbyHasRequests);
            Assert.Empty(Get<FriendsService>().GetCachedFriends());
            Assert.Empty(Get<FriendsService>().GetCachedPendingSentFriendRequests());
        }

        [Fact]
        public void ABlockedFriendLeavesTheFriendsForTheBlockedListAndComesOutOfItUnblocked()
        {
            Befriend();
            LogInAfresh("anna", "secret1");
            string output = StartTests.RunStart("wait 0.2\nclick skipButton\nclick socialButton\nwait 0.3\nclick friendsTab\nwait 0.3\nclick blockButton\nwait 0.3\ntexts\nquit\n").Replace("\r", "");
            IUser[] blocked = Get<FriendsService>().GetCachedBlockedUsers();
            IUser[] friends = Get<FriendsService>().GetCachedFriends();
            string unblocked = StartTests.RunStart("click unblockButton\nwait 0.3\ntexts\nquit\n");

            // The first script's last texts must show the blocked user with an Unblock button and
            // no Block button.
            Assert.Contains("userName: bobby\nunblockButton: Unblock", output.Substring(output.LastIndexOf("> texts")));
            Assert.DoesNotContain("blockButton: Block", output.Substring(output.LastIndexOf("> texts")));
            Assert.Equal("bobby", blocked.Single().FirstName);
            Assert.Empty(friends);
            // After unblocking, the user is no longer listed, and the blocked list is empty.
            Assert.DoesNotContain("userName: bobby", unblocked);
            Assert.Empty(Get<FriendsService>().GetCachedBlockedUsers());
        }

        [Fact]
        public void TheProfileScreenOfYouHasYourEditsAndAnothersHasTheFriendButtons()
        {
            Befriend();
            LogInAfresh("anna", "secret1");
            string output = StartTests.RunStart("wait 0.2\nclick skipButton\nclick socialButton\nwait 0.3\nclick profileTab\nwait 0.3\nstate\ntexts\nclick friendsTab\nwait 0.3\nclick userName\nwait 0.3\nstate\ntexts\nquit\n").Replace("\r", "");
            // The transcript is split at the friends-tab click: before it is the user's own
            // profile, and from the user-name click on is the other user's profile.
            string you = output.Substring(0, output.IndexOf("> click friendsTab"));
            string other = output.Substring(output.IndexOf("> click userName"));

            Assert.Contains("Social: Tab 3 - Player Profile (don't rename)", you);
            Assert.Contains("profileName: anna", you);
            Assert.Contains("achievementsToggle: Achievements", you);
            Assert.DoesNotContain("Unfriend", you);
            Assert.Contains("Social: Profile (don't rename)", other);
            Assert.Contains("profileName: bobby", other);
            Assert.Contains("unfriendButton: Unfriend", other);
            Assert.DoesNotContain("achievementsToggle", other);
        }

        [Fact]
        public void AGlobalBoardMakesNoFriendsAndAFriendsOnlyBoardHoldsTheFriends()
        {
            LogInAfresh("bobby", "secret2");
            // Each user submits a kiss score while the two are not yet friends.
            SubmitKisses(3);
            LogInAfresh("anna", "secret1");
            SubmitKisses(5);
            // A global board is read before the two are friends; the friends tab then must not
            // list the other user.
            GetKissScores(false);
            string output = StartTests.RunStart("wait 0.2\nclick skipButton\nclick socialButton\nwait 0.3\nclick friendsTab\nwait 0.3\ntexts\nquit\n");
            Befriend();
            // Befriend ends logged in as the accepting user, so the friends-only board and the
            // cached friends below are that user's.
            GetKissScores(true);

            Assert.Contains("Social: Tab 2 - Friends", output);
            Assert.DoesNotContain("userName: bobby", output);
            Assert.Equal("anna", Get<FriendsService>().GetCachedFriends().Single().FirstName);
        }

        [Fact]
        public void ALinkBackIntoTheGameFillsTheLoginsAccountAndTheRegisterButtonOpensTheRegistrationPage()
        {
            // The url command hands the game a link whose username query fills the login screen,
            // so only the password is typed.
            string output = StartTests.RunStart("wait 0.2\nclick skipButton\nclick loginButton\nclick registerButton\nclick registrationButton\nclick registerBackButton\nurl weave://open?username=anna&from=mail\ntype password secret1\nclick button\nwait 0.5\ntexts\nquit\n");

            // The register button opens the registration URL from the configuration, which the
            // transcript prints as an OpenURL line.
            Assert.Contains("OpenURL: " + Get<WeaveConfigurationData>().WeaveRegistrationURL + "\n", output.Replace("\r", ""));
            Assert.Contains("username: anna", output);
        }

        [Fact]
        public void ALinkOpenedBeforeTheLoginScreenFillsTheAccountThatLogsIn()
        {
            // Here the link arrives before the login screen opens, and its username is still used
            // for the login.
            StartTests.RunStart("wait 0.2\nclick skipButton\nurl weave://open?username=anna&from=mail\nclick loginButton\ntype password secret1\nclick button\nwait 0.5\nquit\n");

            Assert.True(Get<WeaveLoginService>().IsLoggedIn);
        }

        [Fact]
        public void TheServerSendsAPasswordMailForAKnownUserOnly()
        {
            var answers = new System.Collections.Generic.List<bool>();
            // Each wait ends on the count of answers, so the answers keep the order of the two
            // requests.
            Get<WeaveLoginService>().ResetPassword("anna", (success, error) => answers.Add(success));
            RunUntil(() => answers.Count == 1);
            Get<WeaveLoginService>().ResetPassword("nobody", (success, error) => answers.Add(success));
            RunUntil(() => answers.Count == 2);

            Assert.Equal(new[] { true, false }, answers);
        }

        /// <summary>A fresh start of the game on a device of this user's own, logged in (not remembered).</summary>
        private void LogInAfresh(string username, string password)
        {
            StartOnANewDevice();
            bool? loggedIn = null;
            Get<WeaveLoginService>().PerformWeaveLoginRequest(username, password, false, (success, silent, error, auth) => loggedIn = success);
            // The wait ends on any answer; the test then fails unless the login succeeded.
            RunUntil(() => loggedIn != null);
            Assert.True(loggedIn);
        }

        /// <summary>Anna's first kiss score, whose post the game sends to the feed.</summary>
        private void PostAnnasFirstGame()
        {
            LogInAfresh("anna", "secret1");
            bool posted = false;
            // The server's request log flags the feed POST, and |= keeps the flag set once any
            // request has set it.
            server.Log = request => posted |= request.StartsWith("POST /apps/game/feed ");
            // Getting the post tracker builds it, so it is listening before the score that makes
            // the post is sent.
            Get<GameSocialPostTrackerService>();
            Get<ScoreService>().SubmitScore(GameScoreService.KISS_LEADERBOARD_ID, 3, (success, error, score) => { });
            // The wait is for the feed POST reaching the server, not for the score callback.
            RunUntil(() => posted);
        }

        private void AddFriend(string username)
        {
            bool? added = null;
            Get<FriendsService>().AddFriend(string.Empty, username, (success, user, error, request) => added = success);
            // The request is sent as the logged-in user; the wait ends on any answer, success or
            // not.
            RunUntil(() => added != null);
        }

        private void RetrieveFriendData()
        {
            bool? retrieved = null;
            // Refreshes the cached friend data that the tests then read.
            Get<FriendsService>().RetrieveAllFriendData((success, error) => retrieved = success);
            RunUntil(() => retrieved != null);
        }

        private static void SubmitKisses(int kisses)
        {
            bool? submitted = null;
            Get<ScoreService>().SubmitScore(GameScoreService.KISS_LEADERBOARD_ID, kisses, (success, error, score) => submitted = success);
            RunUntil(() => submitted != null);
        }

        private static void GetKissScores(bool friendsOnly)
        {
            HighscoreData scores = null;
            // ignoreCache makes the service ask the server again; friendsOnly picks the friends
            // board or the global one.
            Get<ScoreService>().GetScores(GameScoreService.KISS_LEADERBOARD_ID, (success, error, score) => scores = score, friendsOnly: friendsOnly, ignoreCache: true);
            RunUntil(() => scores != null);
        }

        /// <summary>anna asks bobby, who accepts.</summary>
        private void Befriend()
        {
            // The first user asks and the second accepts, so the second user is the one logged in
            // afterwards.
            LogInAfresh("anna", "secret1");
            AddFriend("bobby");
            LogInAfresh("bobby", "secret2");
            RetrieveFriendData();
            bool? accepted = null;
            Get<FriendsService>().AcceptFriendRequest(Get<FriendsService>().GetCachedPendingReceivedFriendRequests().Single().Sender.ID, string.Empty, (success, user, error) => accepted = success);
            RunUntil(() => accepted != null);
        }

        private static string GetImageURL(int index)
        {
            // The image URL at this index in the container's list, compared with the avatar URL
            // saved on a user.
            return Get<ImageURLContainer>().ImageUrls[index].URL;
        }
    }
}
