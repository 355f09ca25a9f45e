// Part of the stand-in for the game's backend server (Weave): a small HTTP server on 127.0.0.1 that
// answers the endpoints the game's Weave client calls, in the JSON shapes the client parses, keeping
// users, sessions, rules, scores, tournaments, achievements and their rewards, the vault, coupons,
// friendships and the feed in memory. The client's paths are
// "/apps/APP_ID/ENDPOINT" (any app ID is served alike) and "/ping"; "/register" stands in for the
// registration web page. A request that needs a user without a valid X-Session header gets 401.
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
        }

        private class Reward
        {
            public int Id;
            public string AchievementId;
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
        // Each leaderboard keeps each user's best score.
        private readonly Dictionary<string, Dictionary<User, int>> leaderboards = new Dictionary<string, Dictionary<User, int>>();
        private readonly List<Post> posts = new List<Post>();
        private readonly List<Friendship> friendships = new List<Friendship>();
        private int rewardCount;
        private int reactionCount;

        /// <summary>The remote rules: key, value, and how the client reads the value (1 int, 2 float, 3 string, 4 bool).</summary>
        public readonly List<(string key, string value, int type)> Rules = new List<(string, string, int)>
        {
            ("fullWeaveEnabled", "false", 4),
            ("canExitWeaveSocialFlow", "true", 4),
            ("scoreServerTimeout", "10", 1),
            ("distanceBetweenPlatforms", "3.5", 2),
            ("gachaponCost", "100", 1),
            ("gachaponAddedVaultAmount", "10", 1),
            ("fourthPickWinChance", "0.25", 2),
            ("commonPoolWeight", "60", 1),
            ("uncommonPoolWeight", "25", 1),
            ("rarePoolWeight", "10", 1),
            ("epicPoolWeight", "4", 1),
            ("consumablePoolWeight", "30", 1),
            ("jackpotPoolWeight", "5", 1),
            ("duplicateCommonReturnValue", "10", 1),
            ("duplicateUncommonReturnValue", "20", 1),
            ("duplicateRareReturnValue", "50", 1),
            ("duplicateEpicReturnValue", "100", 1),
        };

        /// <summary>Coupon codes and the items each gives once to a user.</summary>
        public readonly Dictionary<string, (string item, int quantity)> CouponRewards = new Dictionary<string, (string, int)>
        {
            { "WELCOME", ("coin", 100) },
        };

        /// <summary>The achievements: their IDs, goals and the item each rewards once reached (none by default).</summary>
        public readonly Dictionary<string, (int goal, string item, int quantity)> Achievements = new Dictionary<string, (int, string, int)>();

        /// <summary>
        /// The tournaments: ID, tournament config ID, objective, slot, and the entry fee of its one
        /// leaderboard ("ID-board", open from start to end); by default one running for a day.
        /// </summary>
        public readonly List<(string id, string config, string objective, int slot, string feeItem, int fee, DateTime start, DateTime end)> Tournaments = new List<(string, string, string, int, string, int, DateTime, DateTime)>
        {
            ("daily", "daily", "MostHeightSingleGame", 0, "coin", 10, DateTime.UtcNow.AddHours(-1), DateTime.UtcNow.AddDays(1)),
        };

        // The users who paid each tournament leaderboard's entry fee.
        private readonly Dictionary<string, HashSet<User>> paid = new Dictionary<string, HashSet<User>>();

        /// <summary>When set, every request to this endpoint (the part after the app) answers 500.</summary>
        public string FailingEndpoint;

        public string URL { get; private set; }

        /// <summary>When set, hears each request and the status it was answered with.</summary>
        public Action<string> Log;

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
            byte[] bytes = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(body));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private (int, object) Answer(string method, string[] path, NameValueCollection query, NameValueCollection form, User user, string session, string appId)
        {
            bool post = method == "POST";
            switch (path[0])
            {
                case "ping":
                    return (200, new { data = new { time = Now() } });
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
                    return (200, new { data = new { session_id = sessionId, user = Json(found) } });
                case "auth" when path.Length > 1 && path[1] == "logout":
                    sessions.Remove(session ?? string.Empty);
                    return (200, new { data = new { } });
                case "rules":
                    return (200, new { data = Rules.Select(r => new { key = r.key, value = r.value, type = r.type }) });
                case "leaderboards" when path.Length > 2 && path[2] == "scores":
                    return post ? SubmitScore(path[1], form["value"], user) : Scores(path[1], query, user);
                case "users" when path.Length > 2 && path[2] == "friendships":
                    return user == null ? (401, Error("not logged in")) : Friendships(post, path, query, form, user);
                case "achievements":
                    return user == null && (post || path.Length > 1) ? (401, Error("not logged in")) : Achievement(post, path, form, user);
                case "rewards":
                    return user == null ? (401, Error("not logged in")) : Rewards(post, path, user);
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
                        return (200, new { active_apps = 1 });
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
                    return (200, new { data = Tournaments.Where(t => path.Length == 1 || t.id == path[1]).Select(t => Json(t, user)) });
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
                return (404, Error("no such user"));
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
        /// ".../done/add" adds to it; reaching the goal gives the user the achievement's reward.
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
                int done = int.Parse(form["done"] ?? "0") + (path.Length > 3 && path[3] == "add" ? before : 0);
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
                    Reward reward = user?.Rewards.FirstOrDefault(r => r.AchievementId == a.Key);
                    return new { id = a.Key, app_id = string.Empty, progress = user != null && user.AchievementProgress.TryGetValue(a.Key, out int p) ? p : 0, goal = a.Value.goal, reward = new { id = reward?.Id ?? -1, app_id = string.Empty, claimed = reward?.Claimed ?? false, item = a.Value.item, quantity = a.Value.quantity } };
                })
            });
        }

        /// <summary>
        /// "rewards" lists the user's unclaimed rewards; "rewards/ID/claim" and "rewards/achievements/ID/claim"
        /// claim one (409 when it was claimed already). Leaderboards give no rewards here.
        /// </summary>
        private (int, object) Rewards(bool post, string[] path, User user)
        {
            if (!post)
            {
                var unclaimed = user.Rewards.Where(r => !r.Claimed).ToList();
                return (200, new { data = unclaimed.Select(Json), total = unclaimed.Count });
            }
            Reward reward = path.Length > 3 && path[1] == "achievements" ? user.Rewards.FirstOrDefault(r => r.AchievementId == path[2]) : user.Rewards.FirstOrDefault(r => r.Id.ToString() == path[1] && path[1] != "leaderboards");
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
            return new { achievement_id = reward.AchievementId, tournament_id = string.Empty, leaderboard_id = string.Empty, created_at = reward.CreatedAt.ToString("o"), rewards = new[] { new { id = reward.Id, item = reward.Item, quantity = reward.Quantity, app_id = string.Empty, claimed = reward.Claimed } } };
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
            Dictionary<User, int> board = Board(table);
            board[user] = System.Math.Max(board.TryGetValue(user, out int best) ? best : int.MinValue, int.Parse(value));
            return (200, new { data = Ranked(board).First(row => row.user == user).json });
        }

        private (int, object) Scores(string table, NameValueCollection query, User user)
        {
            Dictionary<User, int> board = Board(table);
            if (query["relations"] == "1")
            {
                // Friends only: the user and those whose friendship the user has.
                board = board.Where(pair => pair.Key == user || friendships.Any(f => f.Status == "accepted" && (f.Sender == user && f.Recipient == pair.Key || f.Recipient == user && f.Sender == pair.Key))).ToDictionary(pair => pair.Key, pair => pair.Value);
            }
            var ranked = Ranked(board).ToList();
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
        /// The feed: "feed" lists (newest first, by app_ids, usernames and friends=1, which here is the
        /// user's own posts) or posts; "feed/ID" is a post; "feed/ID/reactions" lists a post's likes and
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
                var created = new Post { Id = posts.Count + 1, User = user, AppId = appId, Title = form["title"], MetaData = JsonDocument.Parse(form["meta_data"] ?? "{}").RootElement, PictureURL = form["picture_url"], Action = form["action"], CreatedAt = Now() };
                posts.Add(created);
                return (201, new { data = Json(created, user, false) });
            }
            if (path.Length == 1)
            {
                string[] apps = (query["app_ids"] ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries);
                string[] names = (query["usernames"] ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries);
                var feed = posts.Where(p => (apps.Length == 0 || apps.Contains(p.AppId)) && (names.Length == 0 || names.Contains(p.User.Username)) && (query["friends"] != "1" || p.User == user));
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

        private static double Now()
        {
            return (DateTime.UtcNow - DateTime.UnixEpoch).TotalSeconds;
        }

        private Dictionary<User, int> Board(string table)
        {
            if (!leaderboards.ContainsKey(table))
            {
                leaderboards[table] = new Dictionary<User, int>();
            }
            return leaderboards[table];
        }

        private static IEnumerable<(User user, object json)> Ranked(Dictionary<User, int> board)
        {
            return board.OrderByDescending(pair => pair.Value).ThenBy(pair => pair.Key.Id).Select((pair, i) => (pair.Key, (object)new { rank = i + 1, score = pair.Value, user = Json(pair.Key) }));
        }

        private object Json((string id, string config, string objective, int slot, string feeItem, int fee, DateTime start, DateTime end) t, User user)
        {
            string board = t.id + "-board";
            var vault = new { item = t.feeItem, entry_fee = t.fee, entry_deposit = 0, ranges = new object[0] };
            return new
            {
                id = t.id, meta = new { tournamentConfigID = t.config, objective = t.objective, slot = t.slot }, starting_at = t.start.ToString("o"), ending_at = t.end.ToString("o"),
                capacity = -1, tournament_repeat_size = 0, tournament_repeat_type = "None", leaderboard_duration_size = 0, leaderboard_duration_type = "None", attempts = -1, ranges = new object[0], vault = vault,
                leaderboards = new[] { new { id = board, sort_order = "desc", cumulative = false, opened_at = t.start.ToString("o"), closed_at = t.end.ToString("o"), reward_generated = false, participants = Board(board).Count, vault = new { quantity = 0, paid = paid.ContainsKey(board) && paid[board].Contains(user) } } },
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
