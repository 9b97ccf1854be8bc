#define LOG_ALL
#define UNITY_EDITOR

using UnityEngine;
using System.Collections;
using System.Text;
using System.Security.Cryptography;
using JsonFx.Json;

public class GameDatabaseManager : MonoBehaviour
{
#region GDB MANAGER INFORMATION
	/// <summary>
	/// Every endpoint name is appended directly to this, so it has to keep its trailing slash.
	/// </summary>
	private const string URL = "https://game.example/iCTS/DbScripts/";
	/// <summary>
	/// Appended as the last part of every hash input and never added to a form as a field.
	/// </summary>
	private const string Secret = "<HASH_SALT>";

	private static GameDatabaseManager _instance;
	public static GameDatabaseManager Instance {
		get {
			if (_instance == null) 
			{
				// This is set up so that a DB Manager only needs to be added to the scene.
				// The singleton instance is created here if it doesn't currently exist.
				_instance = FindObjectOfType (typeof(GameDatabaseManager)) as GameDatabaseManager;
				if (_instance == null) 
				{
					// An object created here gets DontDestroyOnLoad only once its own Start runs,
					// where it finds _instance == this and keeps itself.
					GameObject gdbm = new GameObject ("GameDatabaseManager");
					_instance = gdbm.AddComponent<GameDatabaseManager> ();
				}
			}

			return _instance;
		}
	}

	/// <summary>
	/// This is called by Unity. If the singleton already exists, destroy this instance. 
	/// Otherwise, set the static variable and flag this object not to be destroyed.
	/// </summary>
	void Start() 
	{
		// An instance already resolved through the Instance getter passes this check, because
		// _instance already points at it.
		if (_instance != null && _instance != this) 
		{
			AVDebug.LogWarning (string.Format ("{0} Instance already exists on another gameObject. Destroying this gameObject {1}", 
			                                   GetType ().Name,
			                                   gameObject.name));
			// Destroying the duplicate also stops any coroutines it had started, so their
			// callbacks never run.
			Destroy (gameObject);
			return;
		}

		_instance = this;
		// Keeps the manager, and with it any pending requests, alive across scene loads.
		DontDestroyOnLoad(gameObject);
	}
#endregion

#region USER OPERATIONS
	/// <summary>
	/// Register a user. This adds an entry to the User table.
	/// </summary>
	/// <param name="userId">User ID.</param>
	/// <param name="name">Name.</param>
	/// <param name="surname">Surname.</param>
	/// <param name="username">Username.</param>
	/// <param name="onComplete">On complete.</param>
	public void RegisterUser(string userId, string name, string surname, string username, System.Action<bool, string> onComplete)
	{
		// The coroutine runs on this component, so the call returns at once and onComplete runs
		// later on the main thread. onComplete must not be null, because it is invoked without a
		// check.
		StartCoroutine (RegisterUserCoroutine (userId, name, surname, username, onComplete));
	}

	/// <summary>
	/// Private coroutine for RegisterUser
	/// </summary>
	/// <returns>The user coroutine.</returns>
	/// <param name="userId">User ID.</param>
	/// <param name="name">Name.</param>
	/// <param name="surname">Surname.</param>
	/// <param name="username">Username.</param>
	/// <param name="onComplete">On complete.</param>
	IEnumerator RegisterUserCoroutine(string userId, string name, string surname, string username, System.Action<bool, string> onComplete)
	{
		string registerUserUrl = URL + "RegisterUser.php";

		// Form fields
		WWWForm form = new WWWForm ();
		form.AddField ("userId", userId);
		form.AddField ("name", name);
		form.AddField ("surname", surname);
		form.AddField ("username", username);		
		// The hash input joins userId, name, surname, username and then Secret with no separators,
		// in exactly this order. Reordering or adding a value changes every hash. For example,
		// userId "7", name "Ann", surname "Lee" and username "al" give an input that starts
		// "7AnnLeeal".
		form.AddField ("hash", ComputeHash(userId + name + surname + username + Secret));

		WWW w = new WWW (registerUserUrl, form);

		// Wait for response
		yield return w;
		
 		AVDebug.Log(w.text);

		// w.error will contain http errors.
		if (w.error != null)
		{
			AVDebug.LogError(w.error);
			// The HTTP or transport error text becomes the reason string for the caller.
			onComplete(false, w.error);
		}
		else
		{
			// we are passing a valid user ID, hence the db should return an integer
			int registerUserId = -1;
			// Any integer body counts as success, including -1, and the parsed value is discarded.
			// On success the reason string passed to onComplete is null.
			if(int.TryParse(w.text, out registerUserId))
			{
				onComplete(true, null);
			}
			else
			{
				onComplete(false, "Did not receive a number when registering user in GameDatabaseManager");
			}			
		}
	}

	/// <summary>
	/// Load user with the given user ID.
	/// </summary>
	/// <param name="userId">User ID.</param>
	/// <param name="onComplete">On complete.</param>
	public void LoadUser(string userId, System.Action<bool, User> onComplete)
	{
		StartCoroutine (LoadUserCoroutine (userId, onComplete));
	}

	/// <summary>
	/// Private coroutine for LoadUser.
	/// </summary>
	/// <returns>The user coroutine.</returns>
	/// <param name="userId">User ID.</param>
	/// <param name="onComplete">On complete.</param>
	IEnumerator LoadUserCoroutine(string userId, System.Action<bool, User> onComplete)
	{
		string loadUserUrl = URL + "LoadUser.php";

		// Form fields
		WWWForm form = new WWWForm ();
		form.AddField ("userId", userId);

		WWW w = new WWW (loadUserUrl, form);
		
		// Wait for response
		yield return w;
		
		AVDebug.Log(w.text);

		// w.error will contain http errors.
		if (w.error != null)
		{
			AVDebug.LogError(w.error);
			onComplete(false, null);
		}
		else
		{
			// Only JsonDeserializationException is caught. Any other exception escapes the
			// coroutine, and onComplete is then never called with false.
			try
			{
				User loadedUser = JsonReader.Deserialize<User>(w.text);
				onComplete(true, loadedUser);
			}
			catch(JsonDeserializationException ex)
			{
				AVDebug.LogError(ex.Message);
				onComplete(false, null);
			}
		}
	}

#endregion

#region CHALLENGE OPERATIONS
	/// <summary>
	/// Register a new challenge. The given user is automatically registered as a participant to the challenge.
	/// This will create entries in both Challenge and ChallengeResult tables.
	/// </summary>
	/// <param name="userId">User ID.</param>
	/// <param name="score">Score.</param>
	/// <param name="gameData">Game data.</param>
	/// <param name="onComplete">On complete.</param>
	public void RegisterChallenge(string userId, int score, string gameData, System.Action<bool, int> onComplete)
	{
		StartCoroutine (RegisterChallengeCoroutine(userId, score, gameData, onComplete));
	}

	/// <summary>
	/// Private coroutine for RegisterChallenge.
	/// </summary>
	/// <returns>The challenge coroutine.</returns>
	/// <param name="userId">User ID.</param>
	/// <param name="score">Score.</param>
	/// <param name="gameData">Game data.</param>
	/// <param name="onComplete">On complete.</param>
	IEnumerator RegisterChallengeCoroutine(string userId, int score, string gameData, System.Action<bool, int> onComplete)
	{
		string registerChallengeUrl = URL + "RegisterChallenge.php";
		
	    // Form fields
	    WWWForm form = new WWWForm ();
	    form.AddField ("userId", userId);
	    form.AddField ("score", score);
	    form.AddField ("gameData", gameData);
	    // The string concatenation turns score into decimal text. userId "7", score 42 and
	    // gameData "g" give "742g", followed by Secret.
	    form.AddField ("hash", ComputeHash(userId + score + gameData + Secret));
		
	    WWW w = new WWW (registerChallengeUrl, form);
		
	    // Wait for response
	    yield return w;
		
	    AVDebug.Log(w.text);
		
	    // w.error will contain http errors.
	    if (w.error != null)
	    {
	        AVDebug.LogError(w.error);
			onComplete(false, -1);
	    }
	    else
	    {
			// we are passing a valid user ID, hence the db should return an integer
			int newChallengeId = -1;
			// A body of -1 is rejected here even though it parses. As a result, every failure path
			// hands -1 to the callback and a successful callback never receives -1.
			if(int.TryParse(w.text, out newChallengeId) && newChallengeId != -1)
			{
				onComplete(true, newChallengeId);
			}
			else
			{
				onComplete(false, -1);
			}
	    }
	}

	/// <summary>
	/// Registers a challenge participant given it's information as parameters. Will fail to register challenge to nonexistent User.
	/// </summary>
	/// <param name="userId">User ID.</param>
	/// <param name="name">Name.</param>
	/// <param name="surname">Surname.</param>
	/// <param name="username">Username.</param>
	/// <param name="challengeId">Challenge ID.</param>
	/// <param name="onComplete">On complete.</param>
	public void RegisterChallengeParticipant(string userId, string name, string surname, string username, int challengeId, System.Action<bool> onComplete)
	{
		// Wraps the values in a single-element array, so one participant goes through the same
		// batch endpoint and hash as many.
		RegisterChallengeParticipants(new User[]{new User{id = userId, name = name, surname = surname, username = username}}, challengeId, onComplete);
	}

	/// <summary>
	/// Registers a challenge participant given their User object
	/// </summary>
	/// <param name="user">User.</param>
	/// <param name="challengeId">Challenge ID.</param>
	/// <param name="onComplete">On complete.</param>
	public void RegisterChallengeParticipant(User user, int challengeId, System.Action<bool> onComplete)
	{
		RegisterChallengeParticipants(new User[]{user}, challengeId, onComplete);
	}

	/// <summary>
	/// Registers a list of challenge participants.
	/// </summary>
	/// <param name="users">Participants.</param>
	/// <param name="challengeId">Challenge ID.</param>
	/// <param name="onComplete">On complete.</param>
	public void RegisterChallengeParticipants(User[] users, int challengeId, System.Action<bool> onComplete)
	{
		StartCoroutine (RegisterChallengeParticipantsCoroutine (users, challengeId, onComplete));
	}

	/// <summary>
	/// Private coroutine for registering challenge participants.
	/// </summary>
	/// <returns>The challenge participants coroutine.</returns>
	/// <param name="users">Participants.</param>
	/// <param name="challengeId">Challenge ID.</param>
	/// <param name="onComplete">On complete.</param>
	IEnumerator RegisterChallengeParticipantsCoroutine(User[] users, int challengeId, System.Action<bool> onComplete)
	{
		string registerChallengeParticipantsUrl = URL + "RegisterChallengeParticipants.php";

		// Convert challenge participant array to json format
		string usersJson = JsonWriter.Serialize(users);
		AVDebug.Log("Registering the following users - " + usersJson);
		
		// Form fields
		WWWForm form = new WWWForm ();
		form.AddField ("users", usersJson);
		form.AddField ("challengeId", challengeId);
		// Hashes the exact JSON text sent in the users field, then challengeId as decimal text,
		// then Secret.
		form.AddField ("hash", ComputeHash (usersJson + challengeId + Secret));
		
		WWW w = new WWW (registerChallengeParticipantsUrl, form);
		
		// Wait for response
		yield return w;
		
		AVDebug.Log(w.text);
		
		// w.error will contain http errors.
		if (w.error != null)
		{
			AVDebug.LogError(w.error);
			onComplete(false);
		}
		else
		{
			// we are passing a valid challenge ID, hence the db should return an integer
			int registeredChallengeId = -1;
			// A body of -1 counts as failure, and any other integer counts as success.
			if(int.TryParse(w.text, out registeredChallengeId) && registeredChallengeId != -1)
			{
				onComplete(true);
			}
			// We didn't get back the data we wanted
			else
			{
				onComplete(false);
			}
		}
	}

	/// <summary>
	/// Reports a user's score for a given challenge.
	/// </summary>
	/// <param name="userId">User ID.</param>
	/// <param name="challengeId">Challenge ID.</param>
	/// <param name="score">Score.</param>
	/// <param name="onComplete">On complete.</param>
	public void ReportChallengeScore(string userId, int challengeId, int score, System.Action<bool> onComplete)
	{
		StartCoroutine (ReportChallengeScoreCoroutine (userId, challengeId, score, onComplete));
	}

	/// <summary>
	/// Private coroutine for reporting a challenge score.
	/// </summary>
	/// <returns>The challenge score coroutine.</returns>
	/// <param name="userId">User ID.</param>
	/// <param name="challengeId">Challenge ID.</param>
	/// <param name="score">Score.</param>
	/// <param name="onComplete">On complete.</param>
	IEnumerator ReportChallengeScoreCoroutine(string userId, int challengeId, int score, System.Action<bool> onComplete)
	{
		string reportChallengeScoreUrl = URL + "ReportChallengeScore.php";
		
		// Form fields
		WWWForm form = new WWWForm ();
		form.AddField ("challengeId", challengeId);
		form.AddField ("userId", userId);
		form.AddField ("score", score);
		// challengeId is an int, so challengeId + userId is string concatenation, not addition.
		// challengeId 12 and userId "7" give "127", and then score and Secret are appended. The
		// hash order (challengeId, userId, score) differs from the order in which the form fields
		// are added.
		form.AddField ("hash", ComputeHash (challengeId + userId + score + Secret));
		
		WWW w = new WWW (reportChallengeScoreUrl, form);
		
		// Wait for response
		yield return w;
		
		AVDebug.Log(w.text);
		
		// w.error will contain http errors.
		if (w.error != null)
		{
			AVDebug.LogError(w.error);
			onComplete(false);
		}
		else
		{
			// we are passing a valid user ID, hence the db should return an integer
			int updateChallengeResult = -1;
			// Any integer body counts as success, and its value is not used.
			if(int.TryParse(w.text, out updateChallengeResult))
			{
				onComplete(true);
			}
			else
			{
				onComplete(false);
			}
		}
	}

	/// <summary>
	/// Load a challenge with the given challenge ID.
	/// </summary>
	/// <param name="challengeId">Challenge ID.</param>
	/// <param name="onComplete">On complete.</param>
	public void LoadChallenge(int challengeId, System.Action<bool, Challenge> onComplete)
	{
		StartCoroutine (LoadChallengeCoroutine(challengeId, onComplete));
	}

	/// <summary>
	/// Private coroutine for LoadChallenge
	/// </summary>
	/// <returns>The challenge coroutine.</returns>
	/// <param name="challengeId">Challenge ID.</param>
	/// <param name="onComplete">On complete.</param>
	IEnumerator LoadChallengeCoroutine(int challengeId, System.Action<bool, Challenge> onComplete)
	{
		string loadChallengeUrl = URL + "LoadChallenge.php";
		
		// Form fields
		WWWForm form = new WWWForm ();
		form.AddField ("challengeId", challengeId);
		
		WWW w = new WWW (loadChallengeUrl, form);
		
		yield return w;
		
		AVDebug.Log(w.text);

		// w.error will contain http errors.
		if (w.error != null)
		{
			AVDebug.LogError(w.error);
			onComplete(false, null);
		}
		else
		{
			try
			{
				Challenge challenge = JsonReader.Deserialize<Challenge>(w.text);
				onComplete(true, challenge);
			}
			catch(JsonDeserializationException ex)
			{
				AVDebug.LogError(ex.Message);
				onComplete(false, null);
			}
		}
	}

	/// <summary>
	/// Load a list of challenge results of the given user.
	/// </summary>
	/// <param name="userId">User ID.</param>
	/// <param name="limit">Limit.</param>
	/// <param name="onComplete">On complete.</param>
	public void LoadChallengeResults(string userId, int limit, System.Action<bool, ChallengeResult[]> onComplete)
	{
		StartCoroutine(LoadChallengeResultsCoroutine(userId, limit, onComplete));
	}

	/// <summary>
	/// Private coroutine for loading challenge results.
	/// </summary>
	/// <returns>The challenge results coroutine.</returns>
	/// <param name="userId">User ID.</param>
	/// <param name="limit">Limit.</param>
	/// <param name="onComplete">On complete.</param>
	IEnumerator LoadChallengeResultsCoroutine(string userId, int limit, System.Action<bool, ChallengeResult[]> onComplete)
	{
		string loadChallengeResultUrl = URL + "LoadChallengeResults.php";
		
		// Form fields
		WWWForm form = new WWWForm ();
		form.AddField ("userId", userId);
		// limit is sent as decimal text with no range check.
		form.AddField ("limit", limit);
		
		WWW w = new WWW (loadChallengeResultUrl, form);
		
		yield return w;
		
		AVDebug.Log(w.text);

		// w.error will contain http errors.
		if (w.error != null)
		{
			AVDebug.LogError(w.error);
			onComplete(false, null);
		}
		else
		{
			try
			{
				ChallengeResult[] challengeResults = JsonReader.Deserialize<ChallengeResult[]>(w.text);
				onComplete(true, challengeResults);
			}
			catch(JsonDeserializationException ex)
			{
				AVDebug.LogError(ex.Message);
				onComplete(false, null);
			}
		}
	}
#endregion

#region LEADERBOARD FUNCTIONS

	/// <summary>
	/// Reports a user's score for a certain leaderboard
	/// </summary>
	/// <param name="userId">The user id.</param>
	/// <param name="score">The score to report.</param>
	/// <param name="leaderboardName">The name of the leaderboard.</param>
	/// <param name="replayData">The data to be used for reproducing this score</param>
	/// <param name="onComplete">On complete.</param>
	public void ReportScore(string userId, int score, string leaderboardName, string replayData, System.Action<bool> onComplete)
	{
		StartCoroutine (ReportScoreCoroutine(userId, score, leaderboardName, replayData, onComplete));
	}

	/// <summary>
	/// Private coroutine for ReportScores.
	/// </summary>
	/// <returns>The score coroutine.</returns>
	/// <param name="userId">User identifier.</param>
	/// <param name="score">Score.</param>
	/// <param name="leaderboardName">Leaderboard name.</param>
	/// <param name="replayData">Replay data.</param>
	/// <param name="onComplete">On complete.</param>
	IEnumerator ReportScoreCoroutine(string userId, int score, string leaderboardName, string replayData, System.Action<bool> onComplete)
	{
		string reportScoreUrl = URL + "ReportScore.php";
		Debug.Log (reportScoreUrl);

		// Form fields
		WWWForm form = new WWWForm ();
		form.AddField ("userId", userId);
		form.AddField ("score", score);
		form.AddField ("leaderboardName", leaderboardName);
		// A null or empty replayData is never sent as an empty field; this placeholder string goes
		// in its place.
		form.AddField ("replayData", string.IsNullOrEmpty(replayData) ? "<EmptyReplayData>" : replayData);
		// This fixed version string goes with every score report and is not part of the hash.
		form.AddField ("version", "1.0");
		form.AddField ("hash", ComputeHash(userId + score + leaderboardName + replayData + Secret));
		
		WWW w = new WWW (reportScoreUrl, form);
		
		// Wait for response
		yield return w;
		
		AVDebug.Log(w.text);
		
		// w.error will contain http errors.
		if (w.error != null)
		{
			AVDebug.LogError(w.error);
			onComplete(false);
		}
		else
		{
			// we are passing a valid score value, hence the db should return an integer
			int result = -1;
			// Any integer body counts as success, and its value is not used.
			if(int.TryParse(w.text, out result))
			{
				onComplete(true);
			}
			else
			{
				onComplete(false);
			}
		}
	}

	/// <summary>
	/// Loads the score of the given user on the given leaderboard.
	/// </summary>
	/// <param name="userId">User ID.</param>
	/// <param name="leaderboardName">Leaderboard name.</param>
	/// <param name="onComplete">On complete.</param>
	public void LoadScore(string userId, string leaderboardName, System.Action<bool, Score> onComplete)
	{
		StartCoroutine (LoadScoreCoroutine(userId, leaderboardName, onComplete));
	}

	/// <summary>
	/// Private coroutine for LoadScore.
	/// </summary>
	/// <returns>The load score coroutine.</returns>
	/// <param name="userId">User ID.</param>
	/// <param name="leaderboardName">Leaderboard name.</param>
	/// <param name="onComplete">On complete.</param>
	IEnumerator LoadScoreCoroutine(string userId, string leaderboardName, System.Action<bool, Score> onComplete)
	{
		string loadScoreUrl = URL + "LoadScore.php";
		
		// Form fields
		WWWForm form = new WWWForm ();
		form.AddField ("userId", userId);
		form.AddField ("leaderboardName", leaderboardName);
		
		WWW w = new WWW (loadScoreUrl, form);
		
		yield return w;
		
		AVDebug.Log(w.text);

		// w.error will contain http errors.
		if (w.error != null)
		{
			AVDebug.LogError(w.error);
			onComplete(false, null);
		}
		else
		{
			try
			{
				Score score = JsonReader.Deserialize<Score>(w.text);
				onComplete(true, score);
			}
			catch(JsonDeserializationException ex)
			{
				AVDebug.LogError(ex.Message);
				onComplete(false, null);
			}
		}
	}

	/// <summary>
	/// Loads the global leaderboard of a specified size. Top ranks is a list containing the top players for this leaderboard.
	/// Then flanking ranks are the amount of users that rank just above and below a given user. Thus you'll be given a user and the 
	/// number of users above and below the given user on the leaderboard.
	/// </summary>
	/// <param name="userId">User ID.</param>
	/// <param name="leaderboardName">Leaderboard name.</param>
	/// <param name="topRanksLimit">Top ranks limit.</param>
	/// <param name="topFlankingRanksLimit">Flanking ranks limit above the user.</param>
	/// <param name="bottomFlankingRanksLimit">Flanking ranks limit below the user.</param>
	/// <param name="onComplete">On complete.</param>
	public void LoadScores(string userId, string leaderboardName, int topRanksLimit, int topFlankingRanksLimit, int bottomFlankingRanksLimit, System.Action<bool, Score[]> onComplete)
	{
		// Passing null for the friends ids selects the global leaderboard in the shared coroutine.
		StartCoroutine (LoadScoresCoroutine(userId, null, leaderboardName, topRanksLimit, topFlankingRanksLimit, bottomFlankingRanksLimit, onComplete));
	}

	/// <summary>
	/// Loads the friends leaderboard of a specified user. The user leaderboard has the same structure are the global leaderboard; however,
	/// only users from the given list of user IDs are shown.
	/// </summary>
	/// <param name="userId">User ID.</param>
	/// <param name="friendsIds">Friends ids.</param>
	/// <param name="leaderboardName">Leaderboard name.</param>
	/// <param name="topRanksLimit">Top ranks limit.</param>
	/// <param name="topFlankingRanksLimit">Flanking ranks limit above the user.</param>
	/// <param name="bottomFlankingRanksLimit">Flanking ranks limit below the user.</param>
	/// <param name="onComplete">On complete.</param>
	public void LoadScores(string userId, string[] friendsIds, string leaderboardName, int topRanksLimit, int topFlankingRanksLimit, int bottomFlankingRanksLimit, System.Action<bool, Score[]> onComplete)
	{
		StartCoroutine (LoadScoresCoroutine(userId, friendsIds, leaderboardName, topRanksLimit, topFlankingRanksLimit, bottomFlankingRanksLimit, onComplete));
	}
	
	/// <summary>
	/// Private coroutine for loading global and user leaderboards.
	/// </summary>
	/// <returns>The obtain leaderboard coroutine.</returns>
	/// <param name="userId">User ID.</param>
	/// <param name="friendsIds">Friends' User IDs.</param>
	/// <param name="leaderboardName">Leaderboard name.</param>
	/// <param name="topRanksLimit">Top ranks limit.</param>
	/// <param name="topFlankingRanksLimit">Flanking ranks limit above the user.</param>
	/// <param name="bottomFlankingRanksLimit">Flanking ranks limit below the user.</param>
	/// <param name="onComplete">On complete.</param>
	IEnumerator LoadScoresCoroutine(string userId, string[] friendsIds, string leaderboardName, int topRanksLimit, int topFlankingRanksLimit, int bottomFlankingRanksLimit, System.Action<bool, Score[]> onComplete)
	{
		
		// Form fields
		WWWForm form = new WWWForm ();
		form.AddField ("userId", userId);
		form.AddField ("leaderboardName", leaderboardName);
		form.AddField ("topRanksLimit", topRanksLimit);
		form.AddField ("topFlankingRanksLimit", topFlankingRanksLimit);
		form.AddField ("bottomFlankingRanksLimit", bottomFlankingRanksLimit);
		string loadScoresUrl;

		// A null or empty friends list falls back to the global leaderboard endpoint, so an empty
		// array never sends a friendsIds field.
		if(friendsIds != null && friendsIds.Length > 0)
		{
			// This will load a friends leaderboard; each user to be accounted for in the leaderboard must be counted for
			loadScoresUrl = URL + "LoadFriendsScores.php";
			// Ids are sent as one comma-separated string: {"1", "2", "3"} becomes "1,2,3".
			form.AddField ("friendsIds", string.Join(",", friendsIds));
			
			AVDebug.Log(string.Format("Loading scores of {0} friends - {1}", friendsIds.Length, string.Join(",", friendsIds)));
		}
		else
		{
			// This will load the global leaderboard
			loadScoresUrl = URL + "LoadScores.php";
		}
		
		WWW w = new WWW (loadScoresUrl, form);
		
		yield return w;
		
		AVDebug.Log(w.text);

		// w.error will contain http errors.
		if (w.error != null)
		{
			AVDebug.LogError(w.error);
			if(onComplete != null)
			{
				onComplete(false, null);
			}
		}
		else
		{
			try
			{
				// When onComplete is null, the response is logged but not deserialized. This is
				// the only coroutine here that tolerates a null callback; all the others call
				// onComplete unchecked.
				if(onComplete != null)
				{
					Score[] scores = JsonReader.Deserialize<Score[]>(w.text);
					onComplete(true, scores);
				}
			}
			catch(JsonDeserializationException ex)
			{
				AVDebug.LogError(ex.Message);
				if(onComplete != null)
				{
					onComplete(false, null);
				}
			}
		}
	}

	/// <summary>
	/// Loads the combined scores.
	/// </summary>
	/// <param name="userId">User ID.</param>
	/// <param name="leaderboardName">Leaderboard name.</param>
	/// <param name="topRanksLimit">Top ranks limit.</param>
	/// <param name="topFlankingRanksLimit">Flanking ranks limit above the user.</param>
	/// <param name="bottomFlankingRanksLimit">Flanking ranks limit below the user.</param>
	/// <param name="onComplete">On complete.</param>
	public void LoadCombinedScores(string userId, string leaderboardName, int topRanksLimit, int topFlankingRanksLimit, int bottomFlankingRanksLimit, System.Action<bool, CombinedScore[]> onComplete)
	{
		StartCoroutine (LoadCombinedScoresCoroutine(userId, leaderboardName, topRanksLimit, topFlankingRanksLimit, bottomFlankingRanksLimit, onComplete));
	}

	IEnumerator LoadCombinedScoresCoroutine(string userId, string leaderboardName, int topRanksLimit, int topFlankingRanksLimit, int bottomFlankingRanksLimit, System.Action<bool, CombinedScore[]> onComplete)
	{
		
		// Form fields
		WWWForm form = new WWWForm ();
		form.AddField ("userId", userId);
		form.AddField ("leaderboardName", leaderboardName);
		form.AddField ("topRanksLimit", topRanksLimit);
		form.AddField ("topFlankingRanksLimit", topFlankingRanksLimit);
		form.AddField ("bottomFlankingRanksLimit", bottomFlankingRanksLimit);
		string loadScoresUrl = URL + "LoadCombinedScores.php";
		
		WWW w = new WWW (loadScoresUrl, form);
		
		yield return w;
		
		AVDebug.Log(w.text);

		// w.error will contain http errors.
		if (w.error != null || string.IsNullOrEmpty(w.text.Trim()))
		{
			// This branch is also reached when the body is empty or whitespace only. In that case
			// w.error is null, so this log line carries no message.
			AVDebug.LogError(w.error);
			onComplete(false, null);
		}
	    else
		{
			try
			{
				AVDebug.Log("Combined scores JSON - " + w.text);
				CombinedScore[] combinedScores = JsonReader.Deserialize<CombinedScore[]>(w.text);
				onComplete(true, combinedScores);
			}
			catch(JsonDeserializationException ex)
			{
				AVDebug.LogError(ex.Message);
				onComplete(false, null);
			}
		}
	}

	/// <summary>
	/// Gets the leaderboards as an array of Leaderboard objects.
	/// </summary>
	/// <param name="onComplete">On complete.</param>
	public void LoadLeaderboards(System.Action<bool, Leaderboard[]> onComplete)
	{
		StartCoroutine (LoadLeaderboardsCoroutine(onComplete));
	}

	/// <summary>
	/// Private coroutine for loading leadeboards.
	/// </summary>
	/// <returns>The leaderboards coroutine.</returns>
	/// <param name="onComplete">On complete.</param>
	IEnumerator LoadLeaderboardsCoroutine(System.Action<bool, Leaderboard[]> onComplete)
	{
		string loadLeaderboardsUrl = URL + "LoadLeaderboards.php";
		
		// No form is passed, so this request is a GET. Every other request in this class posts a
		// form.
		WWW w = new WWW (loadLeaderboardsUrl);
		
		yield return w;
		
		AVDebug.Log(w.text);

		// w.error will contain http errors.
		if (w.error != null)
		{
			AVDebug.LogError(w.error);
			onComplete(false, null);
		}
		else
		{
			try
			{
				Leaderboard[] leaderboards = JsonReader.Deserialize<Leaderboard[]>(w.text);
				onComplete(true, leaderboards);
			}
			catch(JsonDeserializationException ex)
			{
				AVDebug.LogError(ex.Message);
				onComplete(false, null);
			}
		}
	}
	#endregion

	/// <summary>
	/// Computes the hash of the given message.
	/// </summary>
	/// <returns>The hash.</returns>
	/// <param name="message">Message.</param>
	private string ComputeHash(string message)
	{
		UTF8Encoding encoding = new UTF8Encoding ();
		// The message is hashed as UTF-8 bytes, so each non-ASCII character in a name contributes
		// more than one byte.
		byte[] messageBuffer = encoding.GetBytes (message);
		
		SHA1CryptoServiceProvider cryptoProvider = new SHA1CryptoServiceProvider ();
		byte[] hashBytes = cryptoProvider.ComputeHash (messageBuffer);
		cryptoProvider.Dispose ();
		
		string hash = string.Empty;
		
		// Build the final hex string of the hash
		for (int i = 0; i < hashBytes.Length; ++i) {
			// Convert.ToString(b, 16) gives lowercase hex with no leading zero, so PadLeft makes
			// every byte exactly two characters. 0x0A becomes "0a" and 0xFF stays "ff". SHA-1
			// yields 20 bytes, so this loop builds a 40-character string.
			hash += System.Convert.ToString (hashBytes [i], 16).PadLeft (2, '0');
		}
		
		// Padding
		return hash.PadLeft (32, '0');
	}
}
