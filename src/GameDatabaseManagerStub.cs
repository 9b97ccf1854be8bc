/*
 * An on-screen test panel that drives the shared GameDatabaseManager.Instance through buttons
 * drawn in OnGUI, logging through AVDebug whether each request succeeded and, for loads, the
 * returned objects. Only one of two button groups shows at a time: user and leaderboard calls, or
 * challenge calls. The public fields, editable in the inspector, supply the user details,
 * leaderboard name and challenge ID. The Register Challenge callback stores the returned ID in
 * _challengeId, and the buttons that register participants, load the challenge or report challenge
 * scores send that stored value, so Register Challenge should succeed first.
 */
using UnityEngine;

public class GameDatabaseManagerStub : MonoBehaviour {

#region PROPERTIES

	/// <summary>
	/// Selects which button group OnGUI draws; only the Show More button flips it.
	/// </summary>
	private bool _isPartOne = true;

	public string _userId = string.Empty;
	public string _firstName = string.Empty;
	public string _lastName = string.Empty;
	public string _username = string.Empty;
	public string _leaderboardName = "Endless Mode Leaderboard";
	/// <summary>
	/// Stays -1 until a Register Challenge callback stores a real ID; RegisterChallenge itself
	/// reports -1 on failure, so -1 here means no challenge is registered yet.
	/// </summary>
	public int _challengeId = -1;
	public int _challengeResultsLimit = 5;
	/// <summary>
	/// Fixed test users: Register Participants registers all four as users, Load Friends Scores
	/// sends the first three ids, and the challenge participant and score buttons use all four.
	/// </summary>
	public User[] _challengeParticipants = new User[]{new User{id = "999981", name = "User1", surname= "Surname1", username = "Username1"}, 
		new User{id = "999982", name = "User2", surname= "Surname2", username = "Username2"}, 
		new User{id = "999983", name = "User3", surname= "Surname3", username = "Username3"}, 
		new User{id = "999984", name = "User4", surname= "Surname4", username = "Username4"}};

	#endregion

	void OnGUI ()
	{
		// The area is 200 pixels wide against the right screen edge and spans the full height,
		// matching the 200-pixel width given to every button.
		GUILayout.BeginArea (new Rect (Screen.width - 200, 0, 200, Screen.height));

		if(_isPartOne)
		{
			GameDatabaseManagerUIPartOne();
		}
		else
		{
			GameDatabaseManagerUIPartTwo();
		}

		// Drawn after either group so it stays at the bottom; the flipped flag takes effect from
		// the next OnGUI call.
		if (GUILayout.Button ("Show More", GUILayout.Width(200), GUILayout.Height(80))) 
		{
			_isPartOne = !_isPartOne;
		}

		GUILayout.EndArea ();
	}

	void GameDatabaseManagerUIPartOne()
	{
		if (GUILayout.Button ("Register User", GUILayout.Width(200), GUILayout.Height(80))) 
		{
			GameDatabaseManager.Instance.RegisterUser(_userId, _firstName, _lastName, _username,  
			                                          delegate(bool success, string errorReason) 
			                                          {
				AVDebug.Log(success == true ? "Successful" : "Failed");
			});
		}

		if (GUILayout.Button ("Register Participants", GUILayout.Width(200), GUILayout.Height(80))) 
		{
			foreach (User user in _challengeParticipants) 
			{
				// Starts one independent request per user, so the four results can be logged in
				// any order.
				GameDatabaseManager.Instance.RegisterUser(user.id, user.name, user.surname, user.username,  
				                                          delegate(bool success, string errorReason) 
				                                          {
					AVDebug.Log(success == true ? "Successful" : "Failed");
				});
			}
		}

		if (GUILayout.Button ("Load User", GUILayout.Width(200), GUILayout.Height(80))) 
		{
			GameDatabaseManager.Instance.LoadUser(_userId, 
			                                   delegate(bool success, User user) 
			                                   {
				AVDebug.Log(success == true ? "Successful" : "Failed");
				if(success)
				{
					AVDebug.Log(user.ToString());
				}
			});
		}
		
		if (GUILayout.Button ("Report Score W Replay Data", GUILayout.Width(200), GUILayout.Height(80))) 
		{
			// The int overload of Random.Range excludes its maximum, so the score lies between 100
			// and 4999.
			GameDatabaseManager.Instance.ReportScore(_userId, Random.Range(100, 5000), _leaderboardName, "<ReplayData>", 
			                                             delegate(bool success) 
			                                             {
				AVDebug.Log(success == true ? "Successful" : "Failed");
			});
		}

		if (GUILayout.Button ("Report Score W/O Replay Data", GUILayout.Width(200), GUILayout.Height(80))) 
		{
			// With an empty string the manager sends a placeholder in the replay field but hashes
			// the original empty value.
			GameDatabaseManager.Instance.ReportScore(_userId, Random.Range(100, 5000), _leaderboardName, string.Empty, 
			                                             delegate(bool success) 
			                                             {
				AVDebug.Log(success == true ? "Successful" : "Failed");
			});
		}

		if (GUILayout.Button ("Load Score", GUILayout.Width(200), GUILayout.Height(80))) 
		{
			GameDatabaseManager.Instance.LoadScore(_userId, _leaderboardName, 
			                                           delegate(bool success, Score score) 
			                                           {
				AVDebug.Log(success == true ? "Successful" : "Failed");
				if(success)
				{
					AVDebug.Log(score.ToString());
				}
			});
		}
		
		if (GUILayout.Button ("Load Scores", GUILayout.Width(200), GUILayout.Height(80))) 
		{
			// Asks for the top 5 ranks plus 2 ranks above and 2 below this user on the global
			// board.
			GameDatabaseManager.Instance.LoadScores(_userId, _leaderboardName, 5, 2, 2, 
			                                           delegate(bool success, Score[] scores) 
			                                           {
				AVDebug.Log(success == true ? "Successful" : "Failed");
				if(success)
				{
					foreach(Score score in scores)
					{
						AVDebug.Log(score.ToString());
					}
				}
			});
		}

		if (GUILayout.Button ("Load Friends Scores", GUILayout.Width(200), GUILayout.Height(80))) 
		{
			// A non-empty id array makes the manager call the friends endpoint, sending the ids
			// joined with commas.
			GameDatabaseManager.Instance.LoadScores(_userId, new string[]{_challengeParticipants[0].id, _challengeParticipants[1].id, _challengeParticipants[2].id}, _leaderboardName, 5, 2, 2, 
			                                       delegate(bool success, Score[] scores) 
			                                       {
				AVDebug.Log(success == true ? "Successful" : "Failed");
				if(success)
				{
					foreach(Score score in scores)
					{
						AVDebug.Log(score.ToString());
					}
				}
			});
		}
	}

	void GameDatabaseManagerUIPartTwo()
	{
		if (GUILayout.Button ("Register Challenge", GUILayout.Width(200), GUILayout.Height(80))) 
		{
			GameDatabaseManager.Instance.RegisterChallenge(_userId, Random.Range(100, 5000), "<GameData>",
			                                               delegate(bool success, int challengeId) 
			                                               {
				AVDebug.Log(success == true ? "Successful" : "Failed");
				if(success)
				{
					AVDebug.Log("Received new challenge ID - " + challengeId);
					// The callback runs only once the request finishes, possibly several frames
					// after the click; until then the other challenge buttons still send the old
					// ID.
					_challengeId = challengeId;
				}
			});
		}

		if (GUILayout.Button ("Register Challenge Participant", GUILayout.Width(200), GUILayout.Height(80))) 
		{
			// Wraps these fields in a one-element User array and posts to the same endpoint as the
			// multi-participant button.
			GameDatabaseManager.Instance.RegisterChallengeParticipant(_userId, _firstName, _lastName, _username, _challengeId, 
			                                            delegate(bool success) 
			                                            {
				AVDebug.Log(success ? "Successfully registered challenge participant " + _userId : "Failed");
			});
		}

		if (GUILayout.Button ("Register Challenge Participants", GUILayout.Width(200), GUILayout.Height(80))) 
		{
			GameDatabaseManager.Instance.RegisterChallengeParticipants(_challengeParticipants, _challengeId, 
			                                                           delegate(bool success) 
			                                                           {
				AVDebug.Log(success ? "Successfully registered " + _challengeParticipants.Length + " challenge participants" : "Failed");
			});
		}
		
		if (GUILayout.Button ("Load Challenge", GUILayout.Width(200), GUILayout.Height(80))) 
		{
			GameDatabaseManager.Instance.LoadChallenge(_challengeId, 
			                                              delegate(bool success, Challenge challenge) 
			                                              {
				AVDebug.Log(success == true ? "Successful" : "Failed");
				if(success)
				{
					AVDebug.Log(challenge.ToString());
				}
			});
		}
		
		if (GUILayout.Button ("Report Challenge Scores", GUILayout.Width(200), GUILayout.Height(80))) 
		{
			foreach(User user in _challengeParticipants)
			{
				// Each participant gets a separate request and its own random score between 100
				// and 5999, the maximum being exclusive.
				GameDatabaseManager.Instance.ReportChallengeScore(user.id, _challengeId, Random.Range(100, 6000),
				                                                  delegate(bool success) 
				                                                  {
					AVDebug.Log(success == true ? "Successful" : "Failed");
				});
			}
		}
		
		if (GUILayout.Button ("Load Challenge Results", GUILayout.Width(200), GUILayout.Height(80))) 
		{
			// Results are looked up by the current user, not by _challengeId, and capped at
			// _challengeResultsLimit entries.
			GameDatabaseManager.Instance.LoadChallengeResults(_userId, _challengeResultsLimit, 
			                                               delegate(bool success, ChallengeResult[] challengeResults) 
			                                               {
				AVDebug.Log(success == true ? "Successful" : "Failed");
				if(success)
				{
					foreach(ChallengeResult challengeResult in challengeResults)
					{
						AVDebug.Log(challengeResult.ToString());
					}
				}
			});
		}

		if (GUILayout.Button ("Load Leaderboards", GUILayout.Width(200), GUILayout.Height(80))) 
		{
			// The only request here that sends no form, so the manager issues it as a plain GET.
			GameDatabaseManager.Instance.LoadLeaderboards(
				delegate(bool success, Leaderboard[] leaderboards) 
				{
					AVDebug.Log(success == true ? "Successful" : "Failed");
					if(success)
					{
						foreach(Leaderboard leaderboard in leaderboards)
						{
							AVDebug.Log(leaderboard.ToString());
						}
					}
				});
		}
	}
}
