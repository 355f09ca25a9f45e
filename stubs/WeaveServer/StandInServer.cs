// Part of the stand-in for the game's backend server (Weave): a small HTTP server on 127.0.0.1 that
// answers the endpoints the game's Weave client calls, in the JSON shapes the client parses, keeping
// users, sessions, rules, scores, tournaments, achievements and their rewards, the vault, coupons,
// friendships and the feed in memory (its tournaments, their rank rewards and its coupons come from
// StandInData.json beside it). The client's paths are
// "/apps/APP_ID/ENDPOINT" (any app ID is served alike) and "/ping"; "/register" stands in for the
// registration web page (a plain form), "/avatars/NAME.png" for the avatar pictures. A request that
// needs a user without a valid X-Session header gets 401.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Web;

namespace WeaveServer
{
    public class StandInServer : IDisposable
    {
        private class User
        {
            public int Id;
            public string Username;
            public string Email;
            public string Password;
            public string Picture = string.Empty;
            public int Vault;
            public int VaultClaimed;
            public DateTime? LastClaim;
            public HashSet<string> Coupons = new HashSet<string>();
            public Dictionary<string, int> AchievementProgress = new Dictionary<string, int>();
            public List<Reward> Rewards = new List<Reward>();
            // The apps the user logged in to or posted from.
            public HashSet<string> Apps = new HashSet<string>();
        }

        private class Reward
        {
            public int Id;
            public string AchievementId;
            public string TournamentId = string.Empty;
            public string LeaderboardId = string.Empty;
            public string Item;
            public int Quantity;
            public bool Claimed;
            public DateTime CreatedAt;
        }

        private class Friendship
        {
            public User Sender;
            public User Recipient;
            public string Status; // pending, accepted, denied or blocked
            public DateTime CreatedAt;
            public DateTime UpdatedAt = DateTime.UtcNow;
        }

        private class Post
        {
            public int Id;
            public User User;
            public string AppId;
            public string Title;
            public JsonElement MetaData;
            public string PictureURL;
            public string Action;
            public double CreatedAt;
            public List<Reaction> Reactions = new List<Reaction>();
        }

        private class Reaction
        {
            public int Id;
            public User User;
            public int Type; // 0 like, 1 comment
            public string Body;
            public double CreatedAt;
        }

        private readonly HttpListener listener = new HttpListener();
        private readonly object stateLock = new object();
        private readonly List<User> users = new List<User>();
        private readonly Dictionary<string, User> sessions = new Dictionary<string, User>();
        // Each leaderboard keeps every score submitted to it, with its time: a user's score is the best of them,
        // or their sum on an increment board.
        private readonly Dictionary<string, List<(User user, int value, DateTime time)>> leaderboards = new Dictionary<string, List<(User, int, DateTime)>>();

        /// <summary>The leaderboards the client sends increments to: a user's score on them is the sum.</summary>
        public readonly HashSet<string> IncrementBoards = new HashSet<string> { "kissLeaderboard" };
        private readonly List<Post> posts = new List<Post>();
        private readonly List<Friendship> friendships = new List<Friendship>();
        private int rewardCount;
        private int reactionCount;

        /// <summary>
        /// The remote rules: key, value, and how the client reads the value (1 int, 2 float, 3 string, 4 bool);
        /// at first the default rules the game bundles (src/Resources/WeaveRules.json, copied beside the server).
        /// </summary>
        public readonly List<(string key, string value, int type)> Rules = ReadRules();

        /// <summary>Coupon codes and the items each gives once to a user (StandInData.json's "coupons").</summary>
        public readonly Dictionary<string, (string item, int quantity)> CouponRewards = ReadData("coupons").EnumerateObject()
            .ToDictionary(c => c.Name, c => (c.Value.GetProperty("item").GetString(), c.Value.GetProperty("quantity").GetInt32()));

        /// <summary>
        /// The achievements: their IDs, goals and the item each rewards once reached; by default the game's own
        /// (ConfigDataAchievements.json, copied beside the server).
        /// </summary>
        public readonly Dictionary<string, (int goal, string item, int quantity)> Achievements = GameAchievements();

        /// <summary>
        /// The tournaments (StandInData.json's "tournaments"): ID, the meta the client reads (tournament config ID,
        /// objective, slot, level, and goal, seconds or enemy type where the objective takes them), the sort order and
        /// the entry fee of its one leaderboard ("ID-board", open from start to end, given in seconds from the server's
        /// start; "asc" ranks the lowest score, a time, first); a "...DuringTourney" objective adds up the runs (its
        /// board is cumulative).
        /// </summary>
        public readonly List<(string id, JsonElement meta, string sortOrder, string feeItem, int fee, DateTime start, DateTime end)> Tournaments = ReadData("tournaments").EnumerateArray()
            .Select(t => (t.GetProperty("id").GetString(), t.GetProperty("meta"), t.GetProperty("sortOrder").GetString(), t.GetProperty("feeItem").GetString(), t.GetProperty("fee").GetInt32(),
                DateTime.UtcNow.AddSeconds(t.GetProperty("start").GetDouble()), DateTime.UtcNow.AddSeconds(t.GetProperty("end").GetDouble()))).ToList();

        /// <summary>The rank ranges of every tournament's rewards, given to its players once it has ended (StandInData.json's "tournamentRewards").</summary>
        public readonly List<(int start, int end, string item, int quantity)> TournamentRewards = ReadData("tournamentRewards").EnumerateArray()
            .Select(r => (r.GetProperty("start").GetInt32(), r.GetProperty("end").GetInt32(), r.GetProperty("item").GetString(), r.GetProperty("quantity").GetInt32())).ToList();

        // The tournament leaderboards whose rewards were given.
        private readonly HashSet<string> rewarded = new HashSet<string>();

        // The users who paid each tournament leaderboard's entry fee.
        private readonly Dictionary<string, HashSet<User>> paid = new Dictionary<string, HashSet<User>>();

        /// <summary>When set, every request to this endpoint (the part after the app) answers 500.</summary>
        public string FailingEndpoint;

        public string URL { get; private set; }

        /// <summary>When set, hears each request and the status it was answered with.</summary>
        public Action<string> Log;

        private static List<(string, string, int)> ReadRules()
        {
            using (JsonDocument rules = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "WeaveRules.json"))))
            {
                return rules.RootElement.GetProperty("data").EnumerateArray().Select(r => (r.GetProperty("key").GetString(), r.GetProperty("value").GetString(), r.GetProperty("type").GetInt32())).ToList();
            }
        }

        /// <summary>This part of the server's data (StandInData.json, beside the server).</summary>
        private static JsonElement ReadData(string name)
        {
            using (JsonDocument data = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "StandInData.json"))))
            {
                return data.RootElement.GetProperty(name).Clone();
            }
        }

        /// <summary>Starts serving on 127.0.0.1 at this port, or at a free one when it is 0.</summary>
        public StandInServer(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            URL = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(URL + "/");
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void OnRequest(IAsyncResult asyncResult)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(asyncResult);
                listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception)
            {
                return; // stopped
            }
            int status;
            object body;
            NameValueCollection form;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                form = HttpUtility.ParseQueryString(reader.ReadToEnd());
            }
            lock (stateLock)
            {
                string path = context.Request.Url.AbsolutePath.Trim('/');
                string[] parts = path.Split('/');
                string endpoint = parts.Length > 2 && parts[0] == "apps" ? string.Join("/", parts.Skip(2)) : path;
                User user;
                sessions.TryGetValue(context.Request.Headers["X-Session"] ?? string.Empty, out user);
                if (endpoint == FailingEndpoint)
                {
                    (status, body) = (500, Error("stand-in failure"));
                }
                else
                {
                    (status, body) = Answer(context.Request.HttpMethod, endpoint.Split('/'), context.Request.QueryString, form, user, context.Request.Headers["X-Session"], parts.Length > 2 ? parts[1] : string.Empty);
                }
            }
            Log?.Invoke(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> " + status);
            // A page (the registration form) is its text, a picture its bytes; every other answer is JSON.
            byte[] bytes = body as byte[] ?? Encoding.UTF8.GetBytes(body as string ?? JsonSerializer.Serialize(body));
            context.Response.StatusCode = status;
            context.Response.ContentType = body is string ? "text/html" : body is byte[] ? "image/png" : "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private (int, object) Answer(string method, string[] path, NameValueCollection query, NameValueCollection form, User user, string session, string appId)
        {
            bool post = method == "POST";
            RewardEndedTournaments();
            switch (path[0])
            {
                case "ping":
                    return (200, new { data = new { time = Now() } });
                case "register" when !post:
                    return (200, RegisterPage);
                case "avatars" when path.Length > 1:
                    // The avatars the game offers (ImageURLContainer): each is one blank pixel here.
                    return (200, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGP4DwQACfsD/fteaysAAAAASUVORK5CYII="));
                case "register":
                    return Register(form["username"], form["email"], form["password"]);
                case "auth" when path.Length > 1 && path[1] == "login":
                    User found = users.FirstOrDefault(u => (u.Username == form["username"] || (u.Email != null && u.Email == form["email"])) && u.Password == form["password"]);
                    if (found == null)
                    {
                        return (401, Error("wrong login or password"));
                    }
                    string sessionId = Guid.NewGuid().ToString("N");
                    sessions[sessionId] = found;
                    found.Apps.Add(appId);
                    return (200, new { data = new { session_id = sessionId, user = Json(found) } });
                case "auth" when path.Length > 1 && path[1] == "logout":
                    sessions.Remove(session ?? string.Empty);
                    return (200, new { data = new { } });
                case "password" when path.Length > 1 && path[1] == "email":
                    // The reset mail goes nowhere; a known user name or e-mail is answered as sent.
                    return users.Any(u => u.Username == form["username"] || (u.Email != null && u.Email == form["email"])) ? (200, new { data = new { } }) : (404, Error("no such user"));
                case "rules":
                    return (200, new { data = Rules.Select(r => new { key = r.key, value = r.value, type = r.type }) });
                case "leaderboards" when path.Length > 2 && path[2] == "scores":
                    return post ? SubmitScore(path[1], form["value"], user) : Scores(path[1], query, user, Time(query["from"], DateTime.MinValue), Time(query["to"], DateTime.MaxValue));
                case "users" when path.Length > 2 && path[2] == "friendships":
                    return user == null ? (401, Error("not logged in")) : Friendships(post, path, query, form, user);
                case "achievements":
                    return user == null ? (401, Error("not logged in")) : Achievement(post, path, form, user);
                case "rewards":
                    return user == null ? (401, Error("not logged in")) : Rewards(path, user);
                case "users" when path.Length > 2:
                    if (user == null && (path[1] == "me" || post))
                    {
                        return (401, Error("not logged in"));
                    }
                    User profileUser = path[1] == "me" ? user : users.FirstOrDefault(u => u.Id.ToString() == path[1]);
                    if (profileUser == null)
                    {
                        return (404, Error("no such user"));
                    }
                    if (path[2] == "apps")
                    {
                        return (200, new { active_apps = profileUser.Apps.Count(a => a.Length > 0) });
                    }
                    if (post)
                    {
                        if (users.Any(u => u != user && u.Username == form["username"]))
                        {
                            return (409, Error("username taken"));
                        }
                        user.Username = form["username"] ?? user.Username;
                        user.Picture = form["picture"] ?? user.Picture;
                    }
                    return (200, new { data = new { id = profileUser.Id, username = profileUser.Username, picture = profileUser.Picture, friendships = friendships.Count(f => f.Status == "accepted" && (f.Sender == profileUser || f.Recipient == profileUser)) } });
                case "vault":
                    if (user == null)
                    {
                        return (401, Error("not logged in"));
                    }
                    if (path.Length > 1 && path[1] == "claim")
                    {
                        (user.VaultClaimed, user.Vault, user.LastClaim) = (user.Vault, 0, DateTime.UtcNow);
                    }
                    else if (post)
                    {
                        user.Vault += int.Parse(form["value"] ?? "0");
                    }
                    return (200, new { data = new { value = user.Vault, claimed = user.VaultClaimed, last_claim = user.LastClaim?.ToString("o") ?? string.Empty } });
                case "coupons" when path.Length > 1:
                    if (user == null)
                    {
                        return (401, Error("not logged in"));
                    }
                    if (!CouponRewards.TryGetValue(path[1], out var reward))
                    {
                        return (404, Error("no such coupon"));
                    }
                    if (!user.Coupons.Add(path[1]))
                    {
                        return (410, Error("coupon already claimed"));
                    }
                    return (200, new { data = new { rewards = new[] { new { id = reward.item, quantity = reward.quantity } } } });
                case "tournaments" when path.Length == 5 && path[4] == "pay":
                    if (user == null)
                    {
                        return (401, Error("not logged in"));
                    }
                    if (!Tournaments.Any(t => t.id + "-board" == path[3]))
                    {
                        return (404, Error("no such leaderboard"));
                    }
                    if (!paid.ContainsKey(path[3]))
                    {
                        paid[path[3]] = new HashSet<User>();
                    }
                    return paid[path[3]].Add(user) ? (200, new { data = new { } }) : (409, Error("already paid"));
                case "tournaments":
                    DateTime from = Time(query["from"], DateTime.MinValue), to = Time(query["to"], DateTime.MaxValue);
                    return (200, new { data = Tournaments.Where(t => (path.Length == 1 || t.id == path[1]) && t.start < to && t.end > from).Select(t => Json(t, user)) });
                case "feed":
                    return Feed(post, path, query, form, user, appId);
                default:
                    return (404, Error("no such endpoint"));
            }
        }

        /// <summary>
        /// "users/me/friendships" lists the user's friendships (by statuses); ".../add", "accept", "deny",
        /// "unfriend", "block" and "unblock" act on the one with the user named by user_id, username or email.
        /// </summary>
        private (int, object) Friendships(bool post, string[] path, NameValueCollection query, NameValueCollection form, User user)
        {
            if (!post)
            {
                string[] statuses = (query["statuses"] ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries);
                var mine = friendships.Where(f => (f.Sender == user || f.Recipient == user) && (statuses.Length == 0 || statuses.Contains(f.Status)));
                return (200, new { data = mine.Select(f => new { status = f.Status, created_at = f.CreatedAt.ToString("o"), updated_at = f.UpdatedAt.ToString("o"), sender = Json(f.Sender), recipient = Json(f.Recipient) }) });
            }
            User other = users.FirstOrDefault(u => u.Id.ToString() == form["user_id"] || (form["username"] != null && u.Username == form["username"]) || (form["email"] != null && u.Email == form["email"]));
            if (other == null || other == user || path.Length < 4)
            {
                return (422, Error("no such user"));
            }
            Friendship between = friendships.FirstOrDefault(f => (f.Sender == user && f.Recipient == other) || (f.Sender == other && f.Recipient == user));
            switch (path[3])
            {
                case "add" when between == null:
                    friendships.Add(new Friendship { Sender = user, Recipient = other, Status = "pending", CreatedAt = DateTime.UtcNow });
                    break;
                case "accept" when between?.Recipient == user && between.Status == "pending":
                case "deny" when between?.Recipient == user && between.Status == "pending":
                    (between.Status, between.UpdatedAt) = (path[3] == "accept" ? "accepted" : "denied", DateTime.UtcNow);
                    break;
                case "unfriend" when between != null && between.Status != "blocked":
                case "unblock" when between?.Status == "blocked" && between.Sender == user:
                    friendships.Remove(between);
                    break;
                case "block":
                    friendships.Remove(between);
                    friendships.Add(new Friendship { Sender = user, Recipient = other, Status = "blocked", CreatedAt = DateTime.UtcNow });
                    break;
                default:
                    return (409, Error("not possible now"));
            }
            return (200, new { data = Json(other) });
        }

        /// <summary>
        /// "achievements" lists them with the user's progress; "achievements/ID/done" sets the progress and
        /// ".../done/add" adds to it, up to the goal; reaching the goal gives the user the achievement's reward.
        /// </summary>
        private (int, object) Achievement(bool post, string[] path, NameValueCollection form, User user)
        {
            if (path.Length > 1 && !Achievements.ContainsKey(path[1]))
            {
                return (404, Error("no such achievement"));
            }
            if (path.Length > 2 && post)
            {
                var (goal, item, quantity) = Achievements[path[1]];
                int before = user.AchievementProgress.TryGetValue(path[1], out int progress) ? progress : 0;
                int done = Math.Min(goal, int.Parse(form["done"] ?? "0") + (path.Length > 3 && path[3] == "add" ? before : 0));
                user.AchievementProgress[path[1]] = done;
                if (before < goal && done >= goal)
                {
                    user.Rewards.Add(new Reward { Id = ++rewardCount, AchievementId = path[1], Item = item, Quantity = quantity, CreatedAt = DateTime.UtcNow });
                }
                return (200, new { data = new { } });
            }
            return (200, new
            {
                data = Achievements.Select(a =>
                {
                    Reward reward = user.Rewards.FirstOrDefault(r => r.AchievementId == a.Key);
                    return new { id = a.Key, app_id = string.Empty, progress = user.AchievementProgress.TryGetValue(a.Key, out int p) ? p : 0, goal = a.Value.goal, reward = new { id = reward?.Id ?? -1, app_id = string.Empty, claimed = reward?.Claimed ?? false, item = a.Value.item, quantity = a.Value.quantity } };
                })
            });
        }

        /// <summary>
        /// "rewards" lists the user's unclaimed rewards; "rewards/ID/claim", "rewards/achievements/ID/claim" and
        /// "rewards/leaderboards/ID/claim" (an ended tournament's) claim one (409 when it was claimed already).
        /// </summary>
        private (int, object) Rewards(string[] path, User user)
        {
            // The client asks for a claim with a GET as well as a POST.
            if (path.Length == 1)
            {
                var unclaimed = user.Rewards.Where(r => !r.Claimed).ToList();
                return (200, new { data = unclaimed.Select(Json), total = unclaimed.Count });
            }
            Reward reward = path.Length > 3 && path[1] == "achievements" ? user.Rewards.FirstOrDefault(r => r.AchievementId == path[2])
                : path.Length > 3 && path[1] == "leaderboards" ? user.Rewards.FirstOrDefault(r => r.LeaderboardId == path[2])
                : user.Rewards.FirstOrDefault(r => r.Id.ToString() == path[1]);
            if (reward == null)
            {
                return (404, Error("no such reward"));
            }
            if (reward.Claimed)
            {
                return (409, Error("reward already claimed"));
            }
            reward.Claimed = true;
            return (200, new { data = Json(reward) });
        }

        private static object Json(Reward reward)
        {
            return new { achievement_id = reward.AchievementId ?? string.Empty, tournament_id = reward.TournamentId, leaderboard_id = reward.LeaderboardId, created_at = reward.CreatedAt.ToString("o"), rewards = new[] { new { id = reward.Id, item = reward.Item, quantity = reward.Quantity, app_id = string.Empty, claimed = reward.Claimed } } };
        }

        private (int, object) Register(string username, string email, string password)
        {
            if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            {
                return (422, Error("username and password are needed"));
            }
            if (users.Any(u => u.Username == username))
            {
                return (409, Error("username taken"));
            }
            var user = new User { Id = users.Count + 1, Username = username, Email = email, Password = password };
            users.Add(user);
            return (201, new { data = Json(user) });
        }

        private (int, object) SubmitScore(string table, string value, User user)
        {
            if (user == null)
            {
                return (401, Error("not logged in"));
            }
            Submissions(table).Add((user, int.Parse(value), DateTime.UtcNow));
            return (200, new { data = Ranked(Board(table), table).First(row => row.user == user).json });
        }

        private (int, object) Scores(string table, NameValueCollection query, User user, DateTime from, DateTime to)
        {
            Dictionary<User, int> board = Board(table, from, to);
            if (query["relations"] == "1")
            {
                // Friends only: the user and those whose friendship the user has.
                board = board.Where(pair => pair.Key == user || friendships.Any(f => f.Status == "accepted" && (f.Sender == user && f.Recipient == pair.Key || f.Recipient == user && f.Sender == pair.Key))).ToDictionary(pair => pair.Key, pair => pair.Value);
            }
            var ranked = Ranked(board, table).ToList();
            IEnumerable<(User user, object json)> rows;
            if (query["range"] != null)
            {
                // The rows around the player: range rows above and below, the player's own between them.
                if (user == null)
                {
                    return (401, Error("not logged in"));
                }
                int range = int.Parse(query["range"]);
                int index = ranked.FindIndex(row => row.user == user);
                rows = index < 0 ? Enumerable.Empty<(User, object)>() : ranked.Skip(System.Math.Max(0, index - range)).Take(index - System.Math.Max(0, index - range) + range + 1);
            }
            else
            {
                rows = ranked.Skip(int.Parse(query["skip"] ?? "0")).Take(int.Parse(query["limit"] ?? "10"));
            }
            return (200, new { data = rows.Select(row => row.json), total = ranked.Count, next_page_url = string.Empty });
        }

        /// <summary>
        /// The feed: "feed" lists (newest first, by app_ids, usernames and friends=1, the user's and
        /// the user's friends' posts) or posts; "feed/ID" is a post; "feed/ID/reactions" lists a post's likes and
        /// comments or adds one (type 0 like, 1 comment; body); "feed/ID/unlike" takes the user's like back.
        /// </summary>
        private (int, object) Feed(bool post, string[] path, NameValueCollection query, NameValueCollection form, User user, string appId)
        {
            if ((post || query["friends"] == "1") && user == null)
            {
                return (401, Error("not logged in"));
            }
            if (path.Length == 1 && post)
            {
                user.Apps.Add(appId);
                var created = new Post { Id = posts.Count + 1, User = user, AppId = appId, Title = form["title"], MetaData = JsonDocument.Parse(form["meta_data"] ?? "{}").RootElement, PictureURL = form["picture_url"], Action = form["action"], CreatedAt = Now() };
                posts.Add(created);
                return (201, new { data = Json(created, user, false) });
            }
            if (path.Length == 1)
            {
                string[] apps = (query["app_ids"] ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries);
                string[] names = (query["usernames"] ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries);
                var feed = posts.Where(p => (apps.Length == 0 || apps.Contains(p.AppId)) && (names.Length == 0 || names.Contains(p.User.Username)) && (query["friends"] != "1" || p.User == user || IsFriend(user, p.User)));
                return (200, new { data = feed.Reverse().Select(p => Json(p, user, false)) });
            }
            Post target = posts.FirstOrDefault(p => p.Id.ToString() == path[1]);
            if (target == null)
            {
                return (404, Error("no such post"));
            }
            if (path.Length == 2)
            {
                return (200, new { data = Json(target, user, false) });
            }
            if (path[2] == "unlike")
            {
                target.Reactions.RemoveAll(r => r.User == user && r.Type == 0);
                return (200, new { data = Json(target, user, false) });
            }
            if (!post)
            {
                return (200, new { data = Json(target, user, true) });
            }
            var reaction = new Reaction { Id = ++reactionCount, User = user, Type = int.Parse(form["type"] ?? "0"), Body = form["body"] ?? string.Empty, CreatedAt = Now() };
            target.Reactions.Add(reaction);
            return (201, new { data = new { post = Json(target, user, false), reaction = Json(reaction, target) } });
        }

        private static object Json(Post post, User viewer, bool withReactions)
        {
            return new
            {
                id = post.Id, userId = post.User.Id.ToString(), user = Json(post.User), appId = post.AppId, title = post.Title, metaData = post.MetaData, pictureURL = post.PictureURL, action = post.Action,
                createdAt = post.CreatedAt, updatedAt = post.CreatedAt,
                likeAmount = post.Reactions.Count(r => r.Type == 0), commentAmount = post.Reactions.Count(r => r.Type == 1),
                likedByYou = post.Reactions.Any(r => r.Type == 0 && r.User == viewer), commentedByYou = post.Reactions.Any(r => r.Type == 1 && r.User == viewer),
                reactions = withReactions ? post.Reactions.Select(r => Json(r, post)) : Enumerable.Empty<object>(),
            };
        }

        private static object Json(Reaction reaction, Post post)
        {
            return new { id = reaction.Id, userId = reaction.User.Id.ToString(), user = Json(reaction.User), postId = post.Id, type = reaction.Type, body = reaction.Body, createdAt = reaction.CreatedAt, updatedAt = reaction.CreatedAt };
        }

        private bool IsFriend(User user, User other)
        {
            return friendships.Any(f => f.Status == "accepted" && (f.Sender == user && f.Recipient == other || f.Recipient == user && f.Sender == other));
        }

        private const string RegisterPage = "<html><body><form method=\"post\" action=\"/register\">"
            + "<input name=\"username\" placeholder=\"username\"> <input name=\"email\" placeholder=\"e-mail\"> "
            + "<input name=\"password\" type=\"password\" placeholder=\"password\"> <button type=\"submit\">Register</button></form></body></html>";

        private static double Now()
        {
            return (DateTime.UtcNow - DateTime.UnixEpoch).TotalSeconds;
        }

        /// <summary>A tournament's date as a server gives it: UTC, to the millisecond.</summary>
        private static string Date(DateTime date)
        {
            return date.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff'Z'", System.Globalization.CultureInfo.InvariantCulture);
        }

        private List<(User user, int value, DateTime time)> Submissions(string table)
        {
            if (!leaderboards.ContainsKey(table))
            {
                leaderboards[table] = new List<(User, int, DateTime)>();
            }
            return leaderboards[table];
        }

        /// <summary>Each user's score from the submissions between from and to: their sum on an increment or cumulative board, else the best.</summary>
        private Dictionary<User, int> Board(string table, DateTime? from = null, DateTime? to = null)
        {
            bool sum = IncrementBoards.Contains(table) || Tournaments.Any(t => t.id + "-board" == table && Cumulative(t.meta));
            return Submissions(table).Where(s => s.time >= (from ?? DateTime.MinValue) && s.time <= (to ?? DateTime.MaxValue)).GroupBy(s => s.user)
                .ToDictionary(g => g.Key, g => sum ? g.Sum(s => s.value) : Ascending(table) ? g.Min(s => s.value) : g.Max(s => s.value));
        }

        private bool Ascending(string table)
        {
            return Tournaments.Any(t => t.id + "-board" == table && t.sortOrder == "asc");
        }

        private static bool Cumulative(JsonElement meta)
        {
            return meta.GetProperty("objective").GetString().EndsWith("DuringTourney");
        }

        /// <summary>A time the client sends as seconds since 1970, or the default when it sends none.</summary>
        private static DateTime Time(string seconds, DateTime none)
        {
            return seconds == null ? none : DateTime.UnixEpoch.AddSeconds(double.Parse(seconds, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>Gives the players of each tournament that has ended the rewards of their rank, once.</summary>
        private void RewardEndedTournaments()
        {
            foreach (var t in Tournaments.Where(t => t.end < DateTime.UtcNow && rewarded.Add(t.id + "-board")))
            {
                int rank = 0;
                foreach (var (user, json) in Ranked(Board(t.id + "-board"), t.id + "-board"))
                {
                    rank++;
                    foreach (var range in TournamentRewards.Where(r => r.start <= rank && rank <= r.end))
                    {
                        user.Rewards.Add(new Reward { Id = ++rewardCount, TournamentId = t.id, LeaderboardId = t.id + "-board", Item = range.item, Quantity = range.quantity, CreatedAt = DateTime.UtcNow });
                    }
                }
            }
        }

        /// <summary>The achievements of the game's ConfigDataAchievements.json: ID, goal and the first reward item.</summary>
        private static Dictionary<string, (int, string, int)> GameAchievements()
        {
            var achievements = new Dictionary<string, (int, string, int)>();
            string file = Path.Combine(AppContext.BaseDirectory, "ConfigDataAchievements.json");
            if (!File.Exists(file))
            {
                return achievements;
            }
            foreach (JsonElement config in JsonDocument.Parse(File.ReadAllText(file)).RootElement.GetProperty("achievementConfig").EnumerateArray())
            {
                JsonElement item = config.TryGetProperty("reward", out JsonElement reward) ? reward.GetProperty("items")[0] : default;
                achievements[config.GetProperty("achievementID").GetString()] = (config.TryGetProperty("goal", out JsonElement goal) ? goal.GetInt32() : 1,
                    item.ValueKind == JsonValueKind.Object ? item.GetProperty("itemType").GetString() : string.Empty, item.ValueKind == JsonValueKind.Object ? item.GetProperty("quantity").GetInt32() : 0);
            }
            return achievements;
        }

        private IEnumerable<(User user, object json)> Ranked(Dictionary<User, int> board, string table)
        {
            return board.OrderBy(pair => Ascending(table) ? pair.Value : -pair.Value).ThenBy(pair => pair.Key.Id).Select((pair, i) => (pair.Key, (object)new { rank = i + 1, score = pair.Value, user = Json(pair.Key) }));
        }

        private object Json((string id, JsonElement meta, string sortOrder, string feeItem, int fee, DateTime start, DateTime end) t, User user)
        {
            string board = t.id + "-board";
            var vault = new { item = t.feeItem, entry_fee = t.fee, entry_deposit = 0, ranges = new object[0] };
            var ranges = TournamentRewards.Select(r => new { type = "rank", start = r.start, end = r.end, item = r.item, quantity = r.quantity });
            return new
            {
                id = t.id, meta = t.meta, starting_at = Date(t.start), ending_at = Date(t.end),
                capacity = -1, tournament_repeat_size = 0, tournament_repeat_type = "None", leaderboard_duration_size = 0, leaderboard_duration_type = "None", attempts = -1, ranges = ranges, vault = vault,
                leaderboards = new[] { new { id = board, sort_order = t.sortOrder, cumulative = Cumulative(t.meta), opened_at = Date(t.start), closed_at = Date(t.end), reward_generated = rewarded.Contains(board), participants = Board(board).Count, vault = new { quantity = 0, paid = paid.ContainsKey(board) && paid[board].Contains(user) } } },
            };
        }

        private static object Json(User user)
        {
            return new { id = user.Id, username = user.Username, picture = user.Picture };
        }

        private static object Error(string message)
        {
            return new { error = new { message = message } };
        }
    }
}
