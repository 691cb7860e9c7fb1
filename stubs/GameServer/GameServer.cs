// Stand-in for the game's server: an HTTP server on a free loopback port that keeps its players in memory and answers in JSON.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace GameServerStub
{
    public class GameServer : IDisposable
    {
        public const int ErrUnknownPlayer = 40001;
        public const int ErrSession = 40002;
        public const int ErrNickname = 40018;
        public const int ErrMoveCode = 40020;
        public const int ErrUnknownApi = 40400;

        class Player
        {
            public string guid;
            public int userId;
            public string nickname = "でふぉると";
            public int intelligence;
            public int dere;
            public int adOff;
            public long bestScore;
            public bool scored;
            public bool goal;
            public string moveCode;
        }

        readonly HttpListener listener = new HttpListener();
        readonly List<Player> players = new List<Player>();
        readonly Dictionary<string, Player> sessions = new Dictionary<string, Player>();
        readonly Random random = new Random();

        /// <summary>The address to point the game at, ending in a slash.</summary>
        public string Url { get; }

        public GameServer()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (listener.IsListening) {
                HttpListenerContext context;
                try {
                    context = await listener.GetContextAsync();
                } catch (Exception) {
                    return;
                }
                Dictionary<string, object> answer;
                lock (players) {
                    answer = Answer(context.Request.Url.AbsolutePath.Trim('/'), context.Request.QueryString);
                }
                byte[] body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(answer));
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        static Dictionary<string, object> Ok()
        {
            return new Dictionary<string, object> { { "result", 1 }, { "err_cd", 0 } };
        }

        static Dictionary<string, object> Error(int errCd)
        {
            return new Dictionary<string, object> { { "result", 0 }, { "err_cd", errCd } };
        }

        static int Int(NameValueCollection query, string key)
        {
            int value;
            return int.TryParse(query[key], out value) ? value : 0;
        }

        // Place 1 is the best score; a player who has not scored counts as a score of 0.
        int Place(Player player, long best)
        {
            return 1 + players.Count(p => p != player && p.scored && p.bestScore > best);
        }

        Dictionary<string, object> Answer(string api, NameValueCollection query)
        {
            Dictionary<string, object> answer = Ok();
            if (api == "resist") {
                Player player = new Player { guid = Guid.NewGuid().ToString("N"), userId = 100001 + players.Count };
                players.Add(player);
                answer["guid"] = player.guid;
                answer["user_id"] = player.userId;
                return answer;
            }
            if (api == "login") {
                Player player = players.FirstOrDefault(p => p.guid == query["guid"]);
                if (player == null) {
                    return Error(ErrUnknownPlayer);
                }
                player.intelligence = Int(query, "intelligence");
                player.dere = Math.Max(player.dere, Int(query, "dere"));
                player.adOff = Math.Max(player.adOff, Int(query, "ad_off"));
                string session = Guid.NewGuid().ToString("N");
                sessions[session] = player;
                answer["session_id"] = session;
                answer["user_id"] = player.userId;
                return answer;
            }

            // A transfer code restores its account without a session.
            if (api == "get_guid") {
                Player owner = players.FirstOrDefault(p => p.userId == Int(query, "user_id") && p.moveCode != null && p.moveCode == query["move_code"]);
                if (owner == null) {
                    return Error(ErrMoveCode);
                }
                answer["guid"] = owner.guid;
                answer["intelligence"] = owner.intelligence;
                answer["dere"] = owner.dere;
                answer["ad_off"] = owner.adOff;
                return answer;
            }

            Player me;
            if (!sessions.TryGetValue(query["session_id"] ?? string.Empty, out me)) {
                return Error(ErrSession);
            }
            switch (api) {
            case "gamehome":
                answer["user_id"] = me.userId;
                answer["nickname"] = me.nickname;
                answer["intelligence"] = me.intelligence;
                answer["dere"] = me.dere;
                answer["ad_off"] = me.adOff;
                answer["best_score"] = me.bestScore;
                return answer;
            case "set_score":
                long score;
                long.TryParse(query["score"], out score);
                int before = Place(me, me.bestScore);
                me.bestScore = Math.Max(me.bestScore, score);
                me.scored = true;
                int now = Place(me, me.bestScore);
                answer["best_score"] = me.bestScore;
                answer["rank_pre"] = before;
                answer["rank_now"] = now;
                answer["trophie"] = new[] { now <= 1 ? 1 : 0, now <= 3 ? 1 : 0, now <= 10 ? 1 : 0, now <= 100 ? 1 : 0 };
                return answer;
            case "ranking":
                answer["ranking"] = players.Where(p => p.scored).OrderByDescending(p => p.bestScore).ThenBy(p => p.userId).Take(20)
                    .Select((p, i) => new Dictionary<string, object> { { "rank", i + 1 }, { "nickname", p.nickname }, { "score", p.bestScore } })
                    .ToList();
                return answer;
            case "set_goal":
                me.goal = true;
                return answer;
            case "set_nickname":
                string nickname = query["nickname"] ?? string.Empty;
                if (nickname.Length == 0 || !nickname.All(char.IsLetterOrDigit)) {
                    return Error(ErrNickname);
                }
                me.nickname = nickname;
                return answer;
            case "set_move_code":
                const string letters = "abcdefghijkmnpqrstuvwxyz23456789";
                me.moveCode = new string(Enumerable.Range(0, 8).Select(i => letters[random.Next(letters.Length)]).ToArray());
                answer["move_code"] = me.moveCode;
                return answer;
            }
            return Error(ErrUnknownApi);
        }

        /// <summary>Whether the player of this guid has reported the goal.</summary>
        public bool HasGoal(string guid)
        {
            lock (players) {
                return players.Any(p => p.guid == guid && p.goal);
            }
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }
}
