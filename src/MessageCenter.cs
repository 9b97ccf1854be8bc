/*
 * Collects incoming social requests from SocialManager and sorts them into three dictionaries
 * keyed by request ID, using the "type" value parsed from each request's comma-separated data.
 * After each batch, copies of all stored requests go to every registered listener. Challenges are
 * sent through a chain of asynchronous calls: register the challenge in the game database, send
 * the user-to-user request, load the recipients' infos, then register them as participants.
 * Accepting a challenge first deletes its request and then loads the challenge by the ID carried
 * in the request data. The remaining classes are serializable data holders for users, challenges,
 * leaderboards and scores.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Its lists are new copies made from the dictionaries at broadcast time, so later additions or
/// removals in MessageCenter do not change lists a listener already holds.
/// </summary>
public class ReceivedRequestsArgs
{
	public List<RequestInfo> lifeRequests;
	public List<RequestInfo> lifeDemandRequests;
	public List<RequestInfo> challengeRequests;

	public ReceivedRequestsArgs(List<RequestInfo> lifeRequests, List<RequestInfo> lifeDemandRequests, List<RequestInfo> challengeRequests)
	{
		this.lifeRequests = lifeRequests;
		this.lifeDemandRequests = lifeDemandRequests;
		this.challengeRequests = challengeRequests;
	}
}

public class MessageCenter : MonoBehaviour
{
	//Create an event to broadcast to all listeners.
	private Action<ReceivedRequestsArgs> OnReceivedRequests;

	private static MessageCenter _instance;
	/// <summary>
	/// Counts only requests whose type was life, lifedemand or challenge, since requests of any
	/// other type or with no type are never stored.
	/// </summary>
	public int PendingRequests
	{
		get
		{
			return challengeRequestsDict.Values.Count + lifeRequestsDict.Values.Count + lifeDemandRequestsDict.Values.Count; 
		}
	}

	/// <summary>
	/// Keyed by request ID, so a request that comes back in repeated fetches is stored only once.
	/// </summary>
	Dictionary<string, RequestInfo> challengeRequestsDict = new Dictionary<string, RequestInfo>();
	Dictionary<string, RequestInfo> lifeRequestsDict = new Dictionary<string, RequestInfo>();
	Dictionary<string, RequestInfo> lifeDemandRequestsDict = new Dictionary<string, RequestInfo>();

	//This is to be called by classes that would like to register with the event
	public static void AddReceivedRequestsListener(Action<ReceivedRequestsArgs> listener)
	{
		// Goes through Instance, so a MessageCenter must exist in the scene; if none is found,
		// Instance returns null and this line throws.
		Instance.OnReceivedRequests += listener;
	}

	public static void RemoveReceivedRequestsListener(Action<ReceivedRequestsArgs> listener)
	{
		// Uses the field rather than Instance so that removing a listener during teardown neither
		// searches the scene nor logs an error when no instance is left.
		if(_instance != null)
		{
			_instance.OnReceivedRequests -= listener;
		}
	}

	public static MessageCenter Instance
	{
		get
		{
			// Lazy lookup: FindObjectOfType returns null when no such component exists, in which
			// case the error is logged and null is returned.
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(MessageCenter)) as MessageCenter;
				
				if(_instance == null)
				{
					AVDebug.LogError(string.Format("No gameObject with {0} component exists. Make sure to create a gameObject with {0} component", new System.Diagnostics.StackFrame().GetMethod().DeclaringType));
				}
			}
			return _instance;
		}
	}

	void Awake()
	{
		//If another instance already exists on another gameobject, we delete this
		//This protects us in case the user started the app without passing through the 
		//Splashscreen or skipped the splashscreen by pressing the continue button
		//before the loading of assetbundles was complete
		if(_instance != null && _instance != this)
		{
			AVDebug.LogWarning(string.Format("{0} Instance already exists on another gameObject. Destroying this gameObject {1}", GetType().Name, gameObject.name));
			Destroy(gameObject);
			return;
		}
		
		_instance = this;
		
		//Tell Unity not to destroy this gameobject when loading new scene
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Clears every listener so this object holds no delegate references after it is destroyed.
	/// </summary>
	void OnDestroy()
	{
		OnReceivedRequests = null;
	}

	// Use this for initialization
	void Start () 
	{
		// In Start rather than Awake, so a duplicate destroyed in Awake never subscribes; every
		// batch SocialManager raises arrives at HandleSocialReceivedRequest.
		SocialManager.Instance.ReceivedRequest += HandleSocialReceivedRequest;
	}


	/// <summary>
	/// Merges a batch into the stored requests and then broadcasts the whole accumulated set, not
	/// only the new ones. For example, data "type=Challenge,challengeid=7" parses to type
	/// "Challenge", which is lowercased to "challenge" and stored under its request ID unless that
	/// ID is already present.
	/// </summary>
	private void HandleSocialReceivedRequest (RequestInfo[] requestInfos)
	{
		foreach(RequestInfo requestInfo in requestInfos)
		{
			var parsedDataDictionary = ParseRequestData(requestInfo.data);
			if(parsedDataDictionary.ContainsKey("type"))
			{
				string requestType = (string)parsedDataDictionary["type"];
				// Lowercasing makes the type match case-insensitive; the keys themselves, such as
				// "type", must still match exactly.
				switch(requestType.ToLower())
				{
					case "life":
						if(!lifeRequestsDict.ContainsKey(requestInfo.requestID))
						{
							lifeRequestsDict.Add(requestInfo.requestID, requestInfo);
						}
						break;
					case "lifedemand":
						if(!lifeDemandRequestsDict.ContainsKey(requestInfo.requestID))
						{
							lifeDemandRequestsDict.Add(requestInfo.requestID, requestInfo);
						}
						break;
					case "challenge":
						if(!challengeRequestsDict.ContainsKey(requestInfo.requestID))
						{
							challengeRequestsDict.Add(requestInfo.requestID, requestInfo);
						}
						break;
				}
			}
		}

		List<RequestInfo> lifeRequestsList = new List<RequestInfo>(lifeRequestsDict.Values);
		List<RequestInfo> lifeDemandRequestsList = new List<RequestInfo>(lifeDemandRequestsDict.Values);
		List<RequestInfo> challengeRequestsList = new List<RequestInfo>(challengeRequestsDict.Values);
		ReceivedRequestsArgs args = new ReceivedRequestsArgs(lifeRequestsList, lifeDemandRequestsList, challengeRequestsList);

		//If Any module is listening to our event pass it on along with any data
		if(OnReceivedRequests != null)
		{
			OnReceivedRequests(args);
		}
	}

	#region Challenge

	/// <summary>
	/// onComplete is called exactly once, with false at whichever step first fails, or with true
	/// after participants are registered. It is invoked without a null check, so callers must pass
	/// one.
	/// </summary>
	public void SendChallenge(int levelId, int score, string challengeData, string title, string message, Action<bool> onComplete)
	{
		GameDatabaseManager.Instance.RegisterChallenge(SocialManager.Instance.userID, score, challengeData,
			delegate(bool isRegisterChallengeSuccessful, int challengeId)
			{
				if(isRegisterChallengeSuccessful)
				{
					//Send Request
					string data = "type=challenge,challengeid=" + challengeId + ",score=" + score + ",levelid=" + levelId;
					SocialManager.Instance.SendUserToUserRequest(title, message, data,
						delegate(bool isRequestSuccessful, RequestInfo request)
						{
							if(isRequestSuccessful)
							{
								SocialManager.Instance.LoadUserInfos(request.recipientIDs,
									delegate(bool isLoadUserInfosSuccessful, UserInfo[] userInfos) 
									{
										if(isLoadUserInfosSuccessful)
										{
											// Maps each UserInfo to a User, with first_name
											// becoming name and last_name becoming surname.
											User[] users = new User[userInfos.Length];
											for(int i = 0; i < userInfos.Length; i++)
											{
												User user = new User();
												user.id = userInfos[i].id;
												user.name = userInfos[i].first_name;
												user.surname = userInfos[i].last_name;
												user.username = userInfos[i].username;
												users[i] = user;
											}
											GameDatabaseManager.Instance.RegisterChallengeParticipants(users, challengeId,
												delegate(bool isRegisterChallengeParticipantsSuccessful)
												{
													if(isRegisterChallengeParticipantsSuccessful)
													{
														AVDebug.Log("Registered all participants");
														onComplete(true);
													}
													else
													{
														AVDebug.LogError("Failed to register participants");
														onComplete(false);
													}
												});
										}
										else
										{
											AVDebug.LogError("Failed to load user infos");
											onComplete(false);
										}
									});
							}
							else
							{
								AVDebug.LogError("Facebook challenge request failed");
								onComplete(false);
							}
						});
				}
				else
				{
					AVDebug.LogError("Failed Registering Challenge");
					onComplete(false);
				}
			});
	}

	/// <summary>
	/// The request data must hold a numeric challengeid. If the key is missing, the null lookup
	/// result throws on ToString, and a non-numeric value makes int.Parse throw, both before
	/// anything is deleted.
	/// </summary>
	public void AcceptChallenge(RequestInfo challengeRequest, Action<bool, Challenge> onComplete)
	{
		var parsedDataDictionary = ParseRequestData(challengeRequest.data);
		AVDebug.Log("Request ID - " + challengeRequest.requestID);
		string requestID = challengeRequest.requestID;
		int challengeID = int.Parse(parsedDataDictionary["challengeid"].ToString());

		// The challenge is loaded only after the request is deleted, so a failed delete reports
		// false and loads nothing.
		DeleteRequest(requestID,
			delegate(bool isDeleteRequestSuccessful)
			{
				if(isDeleteRequestSuccessful)
				{
					GameDatabaseManager.Instance.LoadChallenge(challengeID,
						delegate(bool isLoadChallengeSuccessful, Challenge challenge)
						{
							if(isLoadChallengeSuccessful)
							{
								AVDebug.Log(string.Format("Loaded challenge {0} with game data {1}", challenge.id, challenge.gameData));
								if(onComplete != null)
								{
									onComplete(true, challenge);
								}
							}
							else
							{
								if(onComplete != null)
								{
									onComplete(false, null);
								}
							}
						});
				}
				else
				{
					if(onComplete != null)
					{
						onComplete(false, null);
					}
				}
			});
	}

	#endregion

	#region Lives

	/// <summary>
	/// Sends the fixed data "type=life", which the receiving side stores in lifeRequestsDict;
	/// onComplete is invoked without a null check.
	/// </summary>
	public void SendLife (string title, string message, Action<bool> onComplete)
	{
		SocialManager.Instance.SendUserToUserRequest(title, message, "type=life", 
			delegate(bool isSuccessful, RequestInfo request) 
			{
				onComplete(isSuccessful);
			});
	}

	#endregion

	#region Helper

	/// <summary>
	/// Splits on commas, then each piece on '='; only pieces with exactly two parts are kept, as
	/// strings. For example, "type=life,foo,a=b=c" yields only {type: life}. A repeated key, as in
	/// "type=life,type=challenge", makes Hashtable.Add throw. Null or empty data returns an empty
	/// table.
	/// </summary>
	public static Hashtable ParseRequestData(string data)
	{
		Hashtable parsedDict = new Hashtable();
		if(string.IsNullOrEmpty(data)) return parsedDict;
		string[] keyValuePairsStr = data.Split(',');
		foreach(string keyValuePair in keyValuePairsStr)
		{
			string[] keyValueStr = keyValuePair.Split('=');
			if (keyValueStr.Length == 2) {
				parsedDict.Add (keyValueStr [0], keyValueStr [1]);
			}
		}
		return parsedDict;
	}

	/// <summary>
	/// onComplete reports only the delete result. It runs before the refetch below finishes. After
	/// a successful delete, the ID is removed and the refetch, less that ID in case it still
	/// contained it, rebroadcasts through HandleSocialReceivedRequest.
	/// </summary>
	public void DeleteRequest(string requestID, Action<bool> onComplete)
	{
		SocialManager.Instance.DeleteRequest(
			requestID,
			delegate(bool isDeleteRequestSuccessful) 
			{
				if(isDeleteRequestSuccessful)
				{
					SocialManager.Instance.GetRequests(
						delegate(bool isGetRequestsSuccessful, RequestInfo[] requests)
						{
							if(isGetRequestsSuccessful)
							{
								// The ID is removed locally because HandleSocialReceivedRequest
								// only ever adds entries, so the rebroadcast alone would keep a
								// deleted request.
								if(challengeRequestsDict.ContainsKey(requestID))
								{
									challengeRequestsDict.Remove(requestID);
								}
								if(lifeRequestsDict.ContainsKey(requestID))
								{
									lifeRequestsDict.Remove(requestID);
								}
								if(lifeDemandRequestsDict.ContainsKey(requestID))
								{
									lifeDemandRequestsDict.Remove(requestID);
								}
								HandleSocialReceivedRequest(Array.FindAll(requests, r => r.requestID != requestID));
							}
						});
				}
				// Runs on both success and failure; when the delete fails, nothing is refetched
				// and the stored requests stay as they were.
				if(onComplete != null)
				{
					onComplete(isDeleteRequestSuccessful);
				}
			});
	}

	#endregion

}

/// <summary>
/// Filled in SendChallenge from the recipients' UserInfo records before they are registered as
/// challenge participants.
/// </summary>
[Serializable]
public class User 
{
	public string id = string.Empty;
	public string name = string.Empty;
	public string surname = string.Empty;
	public string username = string.Empty;

	override public string ToString()
	{
		return string.Format("{0}, {1}, {2}, {3}", id, name, surname, username);
	}
	
}

[Serializable]
public class Challenge
{
	public int id;
	public User user;
	public string gameData;
	public short isOpen;

	override public string ToString()
	{
		return string.Format("{0}, {1}, {2}, {3}", id, user.ToString(), gameData, isOpen);
	}
}

[Serializable]
public class ScoreType
{
	public int id = -1;
	public string name = string.Empty;

	override public string ToString()
	{
		return string.Format("{0}, {1}", id, name);
	}
}

[Serializable]
public class Leaderboard
{
	public int id = -1;
	public string name = string.Empty;
	public string description = string.Empty;
	public ScoreType scoreType = new ScoreType();
	public int requiresReplayData;
	public int isClosed;

	override public string ToString()
	{
		return string.Format("{0}, {1}, {2}, {3}, {4}, {5}", id, name, description, scoreType, requiresReplayData, isClosed);
	}
}

[Serializable]
public class Score : IComparable
{
	public User user;
	public Leaderboard leaderboard;
	public int score;
	public int rank;
	public string replayData;

	public Score()
	{
		score = -1;
		rank = -1;
	}

	override public string ToString()
	{
		return string.Format("{0}, {1}, {2}, {3}", user.ToString(), leaderboard.ToString(), score, rank);
	}
	
	#region IComparable implementation
	
	/// <summary>
	/// Subtracting this score from the other's puts higher scores first: comparing 500 with 300
	/// gives -200, so 500 sorts ahead. A non-Score argument makes the cast throw.
	/// </summary>
	public int CompareTo (object obj)
	{
		Score otherScore = (Score)obj;
		return otherScore.score - score;
	}

	#endregion
}

[Serializable]
public class CombinedScore : IComparable
{
	public User user;
	public int overallScore;
	public int overallRank;
	public Score[] scores;

	public CombinedScore()
	{
		overallRank = -1;
		overallScore = -1;
	}

	override public string ToString()
	{
		System.Text.StringBuilder scoresTextBuilder = new System.Text.StringBuilder();
		if(scores != null)
		{
			foreach(Score score in scores)
			{
				scoresTextBuilder.Append(score.ToString());
				scoresTextBuilder.Append(", ");
			}
		}

		return string.Format("{0}, {1}, {2}, [{3}]", "+++", overallScore, overallRank, scoresTextBuilder.ToString());
	}
	
	#region IComparable implementation
	
	/// <summary>
	/// Same descending order as Score.CompareTo, but by overallScore.
	/// </summary>
	public int CompareTo (object obj)
	{
		CombinedScore otherScore = (CombinedScore)obj;
		return otherScore.overallScore - overallScore;
	}
	
	#endregion
}

[Serializable]
public class ChallengeResult
{
	public Challenge challenge;
	public Score[] scores;

	override public string ToString()
	{
		System.Text.StringBuilder scoresTextBuilder = new System.Text.StringBuilder();
		foreach(Score score in scores)
		{
			scoresTextBuilder.AppendLine(score.ToString());
		}
		return string.Format("{0}, {1}", challenge, scoresTextBuilder.ToString());
	}

	/// <summary>
	/// Returns true as soon as any participant's score is exactly 0, for example scores {350, 0}
	/// give true, while {350, 120} give false. An empty scores array gives false.
	/// </summary>
	public bool WasChallengeDeclined()
	{
		foreach(Score score in scores)
		{
			if(score.score == 0)
			{
				return true;
			}
		}
		return false;
	}
	
}
