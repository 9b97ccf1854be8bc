// Stand-in for the game's own server (the data behind its DbScripts and FbScripts PHP endpoints, kept in one JSON file).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace GameServer
{
    // The JSON shapes the client reads: the DTOs at the end of MessageCenter.cs, same field names and types.
    internal class UserDto
    {
        public string id = string.Empty;
        public string name = string.Empty;
        public string surname = string.Empty;
        public string username = string.Empty;
    }

    internal class ScoreTypeDto
    {
        public int id = -1;
        public string name = string.Empty;
    }

    internal class LeaderboardDto
    {
        public int id = -1;
        public string name = string.Empty;
        public string description = string.Empty;
        public ScoreTypeDto scoreType = new ScoreTypeDto();
        public int requiresReplayData;
        public int isClosed;
    }

    internal class ScoreDto
    {
        public UserDto user;
        public LeaderboardDto leaderboard;
        public int score = -1;
        public int rank = -1;
        public string replayData;
    }

    internal class CombinedScoreDto
    {
        public UserDto user;
        public int overallScore;
        public int overallRank;
        public ScoreDto[] scores;
    }

    internal class ChallengeDto
    {
        public int id;
        public UserDto user;
        public string gameData;
        public short isOpen;
    }

    internal class ChallengeResultDto
    {
        public ChallengeDto challenge;
        public ScoreDto[] scores;
    }

    // What is kept in the data file.
    internal class ScoreRecord
    {
        public string userId;
        public string leaderboard;
        public int score;
        public string replayData;
        public long seq;
    }

    internal class ParticipantRecord
    {
        public string userId;
        public int? score;
    }

    internal class ChallengeRecord
    {
        public int id;
        public string userId;
        public string gameData;
        public List<ParticipantRecord> participants = new List<ParticipantRecord>();
    }

    internal class StoreData
    {
        public List<UserDto> users = new List<UserDto>();
        public List<LeaderboardDto> leaderboards = new List<LeaderboardDto>();
        public List<ScoreRecord> scores = new List<ScoreRecord>();
        public List<ChallengeRecord> challenges = new List<ChallengeRecord>();
        public Dictionary<string, List<string>> achievements = new Dictionary<string, List<string>>();
        public Dictionary<string, string> facebookScores = new Dictionary<string, string>();
        public long seq;
    }

    internal class GameStore
    {
        // The salts the client code appends before hashing (GameDatabaseManager.Secret, SocialManager.ComputeHash callers).
        const string DbSecret = "<HASH_SALT>";
        const string FbSecret = "HASH_SALT_PLACEHOLDER";
        const string Fail = "-1";
        const string EmptyReplayData = "<EmptyReplayData>";
        const string AchievementsUrl = "https://game.example/iCTS/FbScripts/Achievements/";

        static readonly string[] AchievementNames =
        {
            "GotAllWeaponUpgrades", "GotXAutomaticWeaponUpgrades", "GotXHomingWeaponUpgrades", "GotXRocketWeaponUpgrades",
            "GotXGiantWeaponUpgrades", "FinishedTimedModeWithoutCapturingASingleSperm", "CapturedAllSpecialSpermsInASinglePlay",
            "CapturedAllSpermsAndEnemiesInASinglePlay", "SurvivedEndlessForCoupleOfMinutes", "SurvivedEndlessForSomeMinutes",
            "SurvivedEndlessForSeveralMinutes", "CapturedATotalOfXGonorrhea", "CapturedATotalOfXSyphilis", "CapturedATotalOfXHPV",
            "CapturedATotalOfXHIV", "CapturedATotalOfXChlamydia", "CapturedATotalOfXHerpes", "UsedSpermicidalWaveForCoupleOfTimes",
            "UsedSpermicidalWaveForSomeTimes", "UsedSpermicidalWaveForSeveralTimes", "DestroyedCoupleOfSpermsWithSpermicidalWave",
            "DestroyedSomeSpermsWithSpermicidalWave", "DestroyedSeveralSpermsWithSpermicidalWave", "DestroyedXEnemiesWithRocketProjectile",
            "CaughtXEnemiesWithGiantProjectile",
        };

        static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };

        readonly string _dataFile;
        readonly StoreData _data;
        readonly string _startTime = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'+0000'", CultureInfo.InvariantCulture);
        readonly object _lock = new object();

        public GameStore(string dataFile)
        {
            _dataFile = string.IsNullOrEmpty(dataFile) ? null : Path.GetFullPath(dataFile);
            _data = _dataFile != null && File.Exists(_dataFile)
                ? JsonSerializer.Deserialize<StoreData>(File.ReadAllText(_dataFile), Json)
                : new StoreData();
        }

        /// <summary>
        /// Answers a DbScripts endpoint (GameDatabaseManager); null for an unknown script.
        /// </summary>
        public string Db(string script, NameValueCollection f)
        {
            lock (_lock)
            {
                switch (script)
                {
                    case "RegisterUser": return RegisterUser(f);
                    case "LoadUser": return ToJsonOrFail(FindUser(f["userId"]));
                    case "RegisterChallenge": return RegisterChallenge(f);
                    case "RegisterChallengeParticipants": return RegisterParticipants(f);
                    case "ReportChallengeScore": return ReportChallengeScore(f);
                    case "LoadChallenge": return ToJsonOrFail(ToDto(FindChallenge(f["challengeId"])));
                    case "LoadChallengeResults": return LoadChallengeResults(f);
                    case "ReportScore": return ReportScore(f);
                    case "LoadScore": return LoadScore(f);
                    case "LoadScores": return LoadScores(f, null);
                    case "LoadFriendsScores": return LoadScores(f, (f["friendsIds"] ?? string.Empty).Split(','));
                    case "LoadCombinedScores": return LoadCombinedScores(f);
                    case "LoadLeaderboards": return ToJson(_data.leaderboards);
                    default: return null;
                }
            }
        }

        /// <summary>
        /// Answers an FbScripts endpoint (SocialManager) as an HTTP status and body; status 0 for an unknown script.
        /// SocialManager only sees failure as a WWW error, so a bad hash answers 403.
        /// </summary>
        public (int, string) Fb(string script, NameValueCollection f)
        {
            lock (_lock)
            {
                string userId = f["userId"];
                switch (script)
                {
                    case "GetAppID":
                        return (200, GameServerHost.AppId);
                    case "ReadFbAchievements":
                        return (200, AchievementDefinitions());
                    case "UnlockFbAchievement":
                        string url = f["achievement"];
                        if (string.IsNullOrEmpty(userId) || !HashOk(f["hash"], userId + url + FbSecret))
                        {
                            return (403, Fail);
                        }
                        if (!AchievementNames.Any(n => AchievementUrl(n) == url))
                        {
                            return (404, Fail);
                        }
                        if (!_data.achievements.TryGetValue(userId, out List<string> unlocked))
                        {
                            _data.achievements[userId] = unlocked = new List<string>();
                        }
                        if (!unlocked.Contains(url))
                        {
                            unlocked.Add(url);
                            Save();
                        }
                        // The server publishes the unlock to the user's Facebook achievements.
                        Prime31.SocialGraph.Request(userId, userId + "/achievements?achievement=" + Uri.EscapeDataString(url), "POST", out _);
                        return (200, "true");
                    case "ReportFbScore":
                        if (string.IsNullOrEmpty(userId) || !HashOk(f["hash"], userId + f["score"] + FbSecret) || ParseFloat(f["score"]) == null)
                        {
                            return (403, Fail);
                        }
                        _data.facebookScores[userId] = f["score"];
                        Save();
                        return (200, "true");
                    default:
                        return (0, null);
                }
            }
        }

        public string[] UnlockedAchievements(string userId)
        {
            lock (_lock)
            {
                return userId != null && _data.achievements.TryGetValue(userId, out List<string> urls) ? urls.ToArray() : new string[0];
            }
        }

        public int FacebookScore(string userId)
        {
            lock (_lock)
            {
                return userId != null && _data.facebookScores.TryGetValue(userId, out string s) ? (int)ParseFloat(s).Value : -1;
            }
        }

        #region Users and challenges
        string RegisterUser(NameValueCollection f)
        {
            string userId = f["userId"];
            if (string.IsNullOrEmpty(userId) || !HashOk(f["hash"], userId + f["name"] + f["surname"] + f["username"] + DbSecret))
            {
                return Fail;
            }
            UserDto user = FindUser(userId);
            if (user == null)
            {
                user = new UserDto { id = userId };
                _data.users.Add(user);
            }
            user.name = f["name"] ?? string.Empty;
            user.surname = f["surname"] ?? string.Empty;
            user.username = f["username"] ?? string.Empty;
            Save();
            return (_data.users.IndexOf(user) + 1).ToString();
        }

        string RegisterChallenge(NameValueCollection f)
        {
            string userId = f["userId"];
            if (!HashOk(f["hash"], userId + f["score"] + f["gameData"] + DbSecret) || FindUser(userId) == null || !int.TryParse(f["score"], out int score))
            {
                return Fail;
            }
            ChallengeRecord challenge = new ChallengeRecord { id = _data.challenges.Count + 1, userId = userId, gameData = f["gameData"] };
            challenge.participants.Add(new ParticipantRecord { userId = userId, score = score });
            _data.challenges.Add(challenge);
            Save();
            return challenge.id.ToString();
        }

        // Participants who never logged in to the game are added as users from the sent details.
        string RegisterParticipants(NameValueCollection f)
        {
            ChallengeRecord challenge = FindChallenge(f["challengeId"]);
            if (challenge == null || !HashOk(f["hash"], f["users"] + f["challengeId"] + DbSecret))
            {
                return Fail;
            }
            UserDto[] users;
            try
            {
                users = JsonSerializer.Deserialize<UserDto[]>(f["users"] ?? "null", Json);
            }
            catch (JsonException)
            {
                return Fail;
            }
            if (users == null || users.Any(u => u == null || string.IsNullOrEmpty(u.id)))
            {
                return Fail;
            }
            foreach (UserDto user in users)
            {
                if (FindUser(user.id) == null)
                {
                    _data.users.Add(user);
                }
                if (!challenge.participants.Any(p => p.userId == user.id))
                {
                    challenge.participants.Add(new ParticipantRecord { userId = user.id });
                }
            }
            Save();
            return challenge.id.ToString();
        }

        string ReportChallengeScore(NameValueCollection f)
        {
            string userId = f["userId"];
            ChallengeRecord challenge = FindChallenge(f["challengeId"]);
            ParticipantRecord participant = challenge?.participants.Find(p => p.userId == userId);
            if (participant == null || !HashOk(f["hash"], f["challengeId"] + userId + f["score"] + DbSecret) || !int.TryParse(f["score"], out int score))
            {
                return Fail;
            }
            participant.score = score;
            Save();
            return challenge.id.ToString();
        }

        // A result is a challenger–opponent pair of a challenge that the user is in, both having played; its two scores
        // are the challenger's first, ranked between the two.
        string LoadChallengeResults(NameValueCollection f)
        {
            string userId = f["userId"];
            int limit = int.TryParse(f["limit"], out int l) ? l : int.MaxValue;
            IEnumerable<ChallengeResultDto> results = _data.challenges
                .OrderByDescending(c => c.id)
                .SelectMany(c => c.participants
                    .Where(p => p.userId != c.userId && p.score != null && (userId == c.userId || userId == p.userId))
                    .Select(p => (c, played: new List<ParticipantRecord> { c.participants.Find(o => o.userId == c.userId), p })))
                .Take(Math.Max(limit, 0))
                .Select(pair =>
                {
                    (ChallengeRecord c, List<ParticipantRecord> played) = pair;
                    return new ChallengeResultDto
                    {
                        challenge = ToDto(c),
                        scores = played.Select(p => new ScoreDto
                        {
                            user = FindUser(p.userId),
                            leaderboard = new LeaderboardDto(),
                            score = p.score.Value,
                            rank = 1 + played.Count(o => o.score > p.score),
                        }).ToArray(),
                    };
                });
            return ToJson(results.ToArray());
        }

        ChallengeDto ToDto(ChallengeRecord c)
        {
            if (c == null)
            {
                return null;
            }
            return new ChallengeDto { id = c.id, user = FindUser(c.userId), gameData = c.gameData, isOpen = (short)(c.participants.Any(p => p.score == null) ? 1 : 0) };
        }
        #endregion

        #region Leaderboards
        // Keeps each user's best score per leaderboard; a leaderboard is made on its first score.
        string ReportScore(NameValueCollection f)
        {
            string userId = f["userId"];
            string board = f["leaderboardName"];
            string replayData = f["replayData"];
            string head = userId + f["score"] + board;
            bool hashOk = HashOk(f["hash"], head + replayData + DbSecret) || (replayData == EmptyReplayData && HashOk(f["hash"], head + DbSecret));
            if (!hashOk || FindUser(userId) == null || string.IsNullOrEmpty(board) || board == "combinedLeaderboard" || !int.TryParse(f["score"], out int score))
            {
                return Fail;
            }
            if (FindBoard(board) == null)
            {
                int.TryParse(board, out int level);
                _data.leaderboards.Add(new LeaderboardDto
                {
                    id = _data.leaderboards.Count + 1,
                    name = board,
                    description = IsLevelBoard(board) ? "Level " + (level + 1) : board,
                    scoreType = new ScoreTypeDto { id = 1, name = "HighestScore" },
                    requiresReplayData = IsLevelBoard(board) ? 1 : 0,
                    isClosed = 0,
                });
            }
            ScoreRecord record = _data.scores.Find(s => s.userId == userId && s.leaderboard == board);
            if (record == null)
            {
                _data.scores.Add(new ScoreRecord { userId = userId, leaderboard = board, score = score, replayData = replayData, seq = ++_data.seq });
            }
            else if (score > record.score)
            {
                record.score = score;
                record.replayData = replayData;
                record.seq = ++_data.seq;
            }
            Save();
            return (1 + Ranked(board, null).FindIndex(s => s.userId == userId)).ToString();
        }

        string LoadScore(NameValueCollection f)
        {
            UserDto user = FindUser(f["userId"]);
            LeaderboardDto board = FindBoard(f["leaderboardName"]);
            if (user == null || board == null)
            {
                return Fail;
            }
            List<ScoreRecord> ranked = Ranked(board.name, null);
            int index = ranked.FindIndex(s => s.userId == user.id);
            return ToJson(index < 0 ? new ScoreDto { user = user, leaderboard = board } : ToDto(ranked[index], index + 1));
        }

        // Friends' scores are ranked among the friends and the user only.
        string LoadScores(NameValueCollection f, string[] friendsIds)
        {
            string userId = f["userId"];
            List<ScoreRecord> ranked = Ranked(f["leaderboardName"], friendsIds == null ? null : s => s.userId == userId || friendsIds.Contains(s.userId));
            List<int> picked = Pick(ranked.FindIndex(s => s.userId == userId), ranked.Count, f);
            return ToJson(picked.Select(i => ToDto(ranked[i], i + 1)).ToArray());
        }

        // The sum over the level leaderboards ("0", "1", ...) per user.
        string LoadCombinedScores(NameValueCollection f)
        {
            var totals = _data.scores
                .Where(s => IsLevelBoard(s.leaderboard))
                .GroupBy(s => s.userId)
                .Select(g => new { userId = g.Key, total = g.Sum(s => s.score), seq = g.Max(s => s.seq), levels = g.OrderBy(s => int.Parse(s.leaderboard)).ToList() })
                .OrderByDescending(t => t.total).ThenBy(t => t.seq)
                .ToList();
            List<int> picked = Pick(totals.FindIndex(t => t.userId == f["userId"]), totals.Count, f);
            return ToJson(picked.Select(i => new CombinedScoreDto
            {
                user = FindUser(totals[i].userId),
                overallScore = totals[i].total,
                overallRank = i + 1,
                scores = totals[i].levels.Select(s => ToDto(s, 1 + Ranked(s.leaderboard, null).IndexOf(s))).ToArray(),
            }).ToArray());
        }

        // Best first; an equal score ranks the earlier one higher.
        List<ScoreRecord> Ranked(string board, Func<ScoreRecord, bool> filter)
            => _data.scores.Where(s => s.leaderboard == board && (filter == null || filter(s))).OrderByDescending(s => s.score).ThenBy(s => s.seq).ToList();

        // The top ranks plus the ranks flanking the user, in rank order, each once.
        static List<int> Pick(int userIndex, int count, NameValueCollection f)
        {
            int top = ParseInt(f["topRanksLimit"]);
            int above = ParseInt(f["topFlankingRanksLimit"]);
            int below = ParseInt(f["bottomFlankingRanksLimit"]);
            List<int> picked = new List<int>();
            for (int i = 0; i < count; i++)
            {
                if (i < top || (userIndex >= 0 && i >= userIndex - above && i <= userIndex + below))
                {
                    picked.Add(i);
                }
            }
            return picked;
        }

        ScoreDto ToDto(ScoreRecord s, int rank)
            => new ScoreDto { user = FindUser(s.userId), leaderboard = FindBoard(s.leaderboard), score = s.score, rank = rank, replayData = s.replayData };
        #endregion

        #region Helpers
        string AchievementDefinitions()
        {
            var definitions = AchievementNames.Select((name, i) =>
            {
                string title = Regex.Replace(name, "(?<=[a-z])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
                return new
                {
                    url = AchievementUrl(name),
                    title,
                    image = new[] { new { url = AchievementsUrl + name + ".png", width = 50, height = 50 } },
                    description = title,
                    type = "game.achievement",
                    updated_time = _startTime,
                    data = new { points = 10 },
                    id = GameServerHost.AppId + (i + 1).ToString("D3"),
                    application = new { id = GameServerHost.AppId, name = "Game", url = "https://apps.facebook.com/examplegame" },
                    context = new { display_order = i },
                };
            });
            return JsonSerializer.Serialize(new { data = definitions.ToArray() }, Json);
        }

        static string AchievementUrl(string name) => AchievementsUrl + name + ".html";

        static bool IsLevelBoard(string board) => int.TryParse(board, NumberStyles.None, CultureInfo.InvariantCulture, out _);

        // The client sends the lowercase hex of SHA1 over the UTF-8 fields and salt.
        static bool HashOk(string hash, string message)
        {
            string expected = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(message)));
            return string.Equals(hash, expected, StringComparison.OrdinalIgnoreCase);
        }

        static int ParseInt(string s) => int.TryParse(s, out int value) ? value : 0;

        static float? ParseFloat(string s)
            => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) || float.TryParse(s, out v) ? v : null;

        UserDto FindUser(string id) => _data.users.Find(u => u.id == id);

        LeaderboardDto FindBoard(string name) => _data.leaderboards.Find(b => b.name == name);

        ChallengeRecord FindChallenge(string id) => int.TryParse(id, out int challengeId) ? _data.challenges.Find(c => c.id == challengeId) : null;

        static string ToJson(object value) => JsonSerializer.Serialize(value, value.GetType(), Json);

        static string ToJsonOrFail(object value) => value == null ? Fail : ToJson(value);

        void Save()
        {
            if (_dataFile == null)
            {
                return;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(_dataFile));
            string temp = _dataFile + ".tmp";
            File.WriteAllText(temp, JsonSerializer.Serialize(_data, Json));
            File.Move(temp, _dataFile, true);
        }
        #endregion
    }
}
