/*
 * Stand-in for the game's server (it is not here): an HttpListener on 127.0.0.1 that answers the
 * calls of ServerAPI and its callers with the JSON shapes of src/GameTypes.cs. State is in memory,
 * seeded from users.json beside the program at every start.
 * Rules chosen here:
 * - a player has at most MaxOpen open challenges (created, player_1_played, player_2_played), as
 *   the multiplayer menu shows 20 pending rows;
 * - when a challenge closes, the winner gets WinPoints leaderboard points, on a draw each player
 *   gets DrawPoints; the points given are kept in challenger_leaderboard and rival_leaderboard;
 * - a score posted by a player who has already played, or to a closed or declined challenge,
 *   changes nothing and the challenge is answered as it is;
 * - declined challenges are in neither list; both lists are newest first;
 * - either player may delete a challenge (POST challenges/{id}/delete): it is gone for both, and a
 *   new challenge takes the highest id + 1, so no id is reused;
 * - POST profile/minigames keeps the minigames of my completed daily challenges, as the game sends
 *   them (complete_minigames), and answers them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace GameServer
{
    /// <summary>
    /// Handle splits the URL path on slashes and routes on the HTTP method plus the first segment.
    /// Every route except POST logout first finds the account whose token equals the Api-Token
    /// header, and answers 401 when none matches. Loop writes Handle's status and body as the
    /// response: JSON with 200, plain text otherwise, and any exception thrown while handling
    /// becomes a 500 carrying its message. A challenge is found by id only among those where the
    /// caller is challenger or rival, so someone else's challenge gives 404. Touch sets each state
    /// change and stamps updated_at; Play closes a challenge, picks the winner and adds points to
    /// both accounts only when the second player's score arrives. Challenges and users are answered
    /// as copies made by View and AsUser, so the stored objects are never serialized and tokens
    /// never appear.
    /// </summary>
    public class Server
    {
        public const int MaxOpen = 20;
        public const int WinPoints = 10;
        public const int DrawPoints = 5;
        static readonly string[] OpenStates = { "created", "player_1_played", "player_2_played" };
        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true };

        readonly HttpListener listener = new HttpListener();
        readonly List<Account> accounts;
        readonly List<Challenge> challenges = new List<Challenge>();
        readonly Random random = new Random();

        public int Port { get; }
        /// <summary>Base address without the trailing slash, as the game's ServerURL setting.</summary>
        public string Url => "http://127.0.0.1:" + Port;

        /// <summary>Port 0 picks a free port.</summary>
        public Server(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            string seed = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "users.json"));
            accounts = JsonSerializer.Deserialize<List<Account>>(seed, Json);
            listener.Prefixes.Add(Url + "/");
        }

        public void Start()
        {
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        public static void Main(string[] args)
        {
            int i = Array.IndexOf(args, "--port");
            var server = new Server(i >= 0 ? int.Parse(args[i + 1]) : 8085);
            server.Start();
            Console.WriteLine("Game server stand-in listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }

        // One request at a time, so the state needs no locks.
        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                int status;
                string body;
                try { status = Handle(ctx.Request, out body); }
                catch (Exception e) { status = 500; body = e.Message; }
                try
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    ctx.Response.StatusCode = status;
                    ctx.Response.ContentType = status == 200 ? "application/json" : "text/plain; charset=utf-8";
                    ctx.Response.ContentLength64 = bytes.Length;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
                catch (Exception) { }
            }
        }

        int Handle(HttpListenerRequest req, out string body)
        {
            string[] path = req.Url.AbsolutePath.Trim('/').Split('/');
            string route = req.HttpMethod + " " + path[0];
            NameValueCollection form;
            using (var reader = new StreamReader(req.InputStream, Encoding.UTF8))
                form = HttpUtility.ParseQueryString(reader.ReadToEnd());

            body = "{}";
            if (route == "POST logout")
                return 200;

            Account me = accounts.FirstOrDefault(a => a.token == req.Headers["Api-Token"] && a.token != null);
            if (me == null)
            {
                body = "Token non valido";
                return 401;
            }

            if (route == "POST money" && path.Length == 2)
            {
                me.money = int.Parse(path[1]);
                return Answer(AsUser(me), out body);
            }
            if (route == "POST missions" && path.Length == 3)
            {
                int exp = int.Parse(path[2]);
                switch (path[1])
                {
                    case "Ball": me.ball += exp; break;
                    case "Dance": me.dance += exp; break;
                    case "Balance": me.balance += exp; break;
                    case "Egg": me.egg += exp; break;
                    default: body = "Missione sconosciuta"; return 404;
                }
                return Answer(AsUser(me), out body);
            }
            if (route == "GET leaderboard" && path.Length == 1)
            {
                var ranked = accounts.OrderByDescending(a => a.leaderboard).ThenBy(a => a.id)
                    .Select((a, n) => new UserLeaderboard { id = a.id, nickname = a.nickname, leaderboard = a.leaderboard, rank = n + 1, avatar = a.avatar })
                    .ToList();
                return Answer(new LeaderboardStruct { user = ranked.First(e => e.id == me.id), leaderboard = ranked.Take(10).ToArray() }, out body);
            }
            if (route == "POST profile" && path.Length == 2 && path[1] == "search")
            {
                string nickname = form["nickname"] ?? "";
                User[] found = accounts.Where(a => a.id != me.id && a.nickname.Contains(nickname, StringComparison.OrdinalIgnoreCase))
                    .Select(AsUser).ToArray();
                return Answer(found, out body);
            }
            if (route == "POST profile" && path.Length == 2 && path[1] == "minigames")
            {
                me.complete_minigames = form["complete_minigames"] ?? "";
                return Answer(new Dictionary<string, string> { { "complete_minigames", me.complete_minigames } }, out body);
            }
            if (path[0] != "challenges")
            {
                body = "Not found";
                return 404;
            }

            if (req.HttpMethod == "GET" && path.Length == 2 && (path[1] == "waitingOrPlayable" || path[1] == "closed"))
            {
                bool open = path[1] == "waitingOrPlayable";
                Challenge[] mine = challenges
                    .Where(c => (c.challenger_id == me.id || c.rival_id == me.id) && (open ? OpenStates.Contains(c.state) : c.state == "closed"))
                    .OrderByDescending(c => c.id).Select(c => View(c, me)).ToArray();
                return Answer(mine, out body);
            }
            if (route == "POST challenges" && path.Length == 1)
                return Create(me, form, out body);

            Challenge challenge = path.Length >= 2 && int.TryParse(path[1], out int id)
                ? challenges.FirstOrDefault(c => c.id == id && (c.challenger_id == me.id || c.rival_id == me.id))
                : null;
            if (challenge == null || req.HttpMethod != "POST" || path.Length > 3 || (path.Length == 3 && path[2] != "decline" && path[2] != "delete"))
            {
                body = "Sfida non trovata";
                return 404;
            }
            if (path.Length == 3 && path[2] == "delete")
                challenges.Remove(challenge);
            else if (path.Length == 3)
            {
                if (OpenStates.Contains(challenge.state))
                    Touch(challenge, "declined");
            }
            else
                Play(challenge, me, form);
            return Answer(View(challenge, me), out body);
        }

        int Create(Account me, NameValueCollection form, out string body)
        {
            if (challenges.Count(c => (c.challenger_id == me.id || c.rival_id == me.id) && OpenStates.Contains(c.state)) >= MaxOpen)
            {
                body = "Completa prima le partite in attesa per creare altre";
                return 406;
            }
            Account rival;
            if (form["rival_id"] != null)
                rival = accounts.FirstOrDefault(a => a.id != me.id && a.id.ToString() == form["rival_id"]);
            else
            {
                var others = accounts.Where(a => a.id != me.id).ToList();
                rival = others[random.Next(others.Count)];
            }
            if (rival == null)
            {
                body = "Utente non trovato";
                return 406;
            }
            var c = new Challenge
            {
                id = challenges.Select(x => x.id).DefaultIfEmpty().Max() + 1,
                seed = int.Parse(form["seed"] ?? "0"),
                challenger_id = me.id,
                rival_id = rival.id,
                date = DateTime.Now.ToString("M/d/yyyy", CultureInfo.InvariantCulture),
            };
            Touch(c, "created");
            challenges.Add(c);
            return Answer(View(c, me), out body);
        }

        void Play(Challenge c, Account me, NameValueCollection form)
        {
            bool challenger = c.challenger_id == me.id;
            if (!(c.state == "created" || c.state == (challenger ? "player_2_played" : "player_1_played")))
                return;
            int score = int.Parse(form["score"] ?? "0");
            int money = int.Parse(form["money"] ?? "0");
            if (challenger)
            {
                c.challenger_score = score;
                c.challenger_money = money;
            }
            else
            {
                c.rival_score = score;
                c.rival_money = money;
            }
            if (c.state == "created")
            {
                Touch(c, challenger ? "player_1_played" : "player_2_played");
                return;
            }
            Touch(c, "closed");
            c.winner_id = c.challenger_score > c.rival_score ? c.challenger_id
                : c.rival_score > c.challenger_score ? c.rival_id : 0;
            c.challenger_leaderboard = c.winner_id == 0 ? DrawPoints : c.winner_id == c.challenger_id ? WinPoints : 0;
            c.rival_leaderboard = c.winner_id == 0 ? DrawPoints : c.winner_id == c.rival_id ? WinPoints : 0;
            Find(c.challenger_id).leaderboard += c.challenger_leaderboard;
            Find(c.rival_id).leaderboard += c.rival_leaderboard;
        }

        static void Touch(Challenge c, string state)
        {
            c.state = state;
            c.updated_at = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        Account Find(int id) => accounts.First(a => a.id == id);

        /// <summary>The challenge as the caller sees it: both users filled in, whoiam set.</summary>
        Challenge View(Challenge c, Account me)
        {
            Challenge view = c.Copy();
            view.challenger = AsUser(Find(c.challenger_id));
            view.rival = AsUser(Find(c.rival_id));
            view.whoiam = c.challenger_id == me.id ? 1 : 2;
            return view;
        }

        // A plain User copy, so the token is never written.
        static User AsUser(Account a) => new User
        {
            id = a.id, nickname = a.nickname, last_login = a.last_login, device_id = a.device_id,
            leaderboard = a.leaderboard, egg = a.egg, ball = a.ball, dance = a.dance,
            balance = a.balance, money = a.money, avatar = a.avatar,
        };

        static int Answer<T>(T value, out string body)
        {
            body = JsonSerializer.Serialize(value, Json);
            return 200;
        }
    }

    // The shapes below carry the exact field names of src/GameTypes.cs.
    class User
    {
        public int id;
        public string nickname;
        public string last_login;
        public string device_id;
        public int leaderboard;
        public int egg;
        public int ball;
        public int dance;
        public int balance;
        public int money;
        public string avatar;
    }

    class Account : User
    {
        public string token;
        public string complete_minigames;
    }

    class Challenge
    {
        public int id;
        public string state;
        public int challenger_score;
        public int rival_score;
        public int challenger_money;
        public int rival_money;
        public int seed;
        public int winner_id;
        public int challenger_id;
        public string date;
        public int challenger_leaderboard;
        public int rival_leaderboard;
        public int rival_id;
        public User challenger;
        public User rival;
        public string updated_at;
        public int whoiam;

        public Challenge Copy() => (Challenge)MemberwiseClone();
    }

    class UserLeaderboard
    {
        public int id;
        public string nickname;
        public int leaderboard;
        public int rank;
        public string avatar;
    }

    class LeaderboardStruct
    {
        public UserLeaderboard user;
        public UserLeaderboard[] leaderboard;
    }
}
