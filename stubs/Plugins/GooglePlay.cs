// Stand-in for the Android native plugin's Google Play Games services (sign-in, leaderboards, achievements): only the local player, with the scores submitted this run.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sign-in of the local player. Starts disconnected; connect signs in at once.
/// </summary>
public class GooglePlayConnection : SA_Singleton<GooglePlayConnection> {
	private GPConnectionState _state = GPConnectionState.STATE_DISCONNECTED;

	public static GPConnectionState state {
		get { return instance._state; }
	}

	public void connect() {
		_state = GPConnectionState.STATE_CONNECTED;
		Debug.Log("GooglePlay: local player signed in (" + GooglePlayManager.LocalPlayerName + ")");
	}

	public void disconnect() {
		_state = GPConnectionState.STATE_DISCONNECTED;
		Debug.Log("GooglePlay: local player signed out");
	}
}

/// <summary>
/// Leaderboards and achievements. Every id asked for is a board; the only entry on a board is the
/// local player's best score, once one was submitted signed in. Loads answer at once.
/// </summary>
public class GooglePlayManager : SA_Singleton<GooglePlayManager> {
	internal const string LocalPlayerId = "local_player";
	internal const string LocalPlayerName = "Player";

	private readonly Dictionary<string, GPLeaderBoard> _boards = new Dictionary<string, GPLeaderBoard>();

	public void submitScoreById(string leaderboardId, int score) {
		GPLeaderBoard board = GetLeaderBoard(leaderboardId);
		if (board == null) {
			Debug.Log("GooglePlay: score " + score + " submitted with no leaderboard id, ignored");
			return;
		}
		if (GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED) {
			Debug.Log("GooglePlay: score " + score + " refused, the player is signed out");
			return;
		}
		board.Submit(score);
		Debug.Log("GooglePlay: score " + score + " submitted to " + leaderboardId + ", best " + board.best);
	}

	public void loadLeaderBoards() {
		Debug.Log("GooglePlay: leaderboards loaded");
		GooglePlayResult result = new GooglePlayResult();
		result.isSuccess = true;
		dispatch("leaderboards_loeaded", result);
	}

	public GPLeaderBoard GetLeaderBoard(string leaderboardId) {
		if (leaderboardId == null) {
			return null;
		}
		GPLeaderBoard board;
		if (!_boards.TryGetValue(leaderboardId, out board)) {
			board = new GPLeaderBoard(leaderboardId);
			_boards[leaderboardId] = board;
		}
		return board;
	}

	public void loadPlayerCenteredScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int maxResults) {
		Debug.Log("GooglePlay: " + maxResults + " scores around the player loaded from " + leaderboardId + " (" + span + ", " + collection + ")");
		dispatch("score_request_received");
	}

	public GooglePlayerTemplate GetPlayerById(string playerId) {
		if (playerId == LocalPlayerId) {
			GooglePlayerTemplate player = new GooglePlayerTemplate();
			player.name = LocalPlayerName;
			return player;
		}
		return null;
	}

	public void reportAchievement(string achievementId) {
		Debug.Log("GooglePlay: achievement unlocked: " + achievementId);
	}

	public void showLeaderBoardsUI() {
		if (_boards.Count == 0) {
			Debug.Log("GooglePlay: showing all leaderboards: no board used yet");
			return;
		}
		foreach (GPLeaderBoard board in _boards.Values) {
			Debug.Log("GooglePlay: showing all leaderboards: " + board.Describe());
		}
	}

	public void showLeaderBoardById(string leaderboardId) {
		GPLeaderBoard board = GetLeaderBoard(leaderboardId);
		Debug.Log("GooglePlay: showing leaderboard " + (board == null ? "with no id" : board.Describe()));
	}
}

/// <summary>
/// One board: the local player's best score, -1 while none was submitted. Time span and collection
/// change nothing, since every score is from this run and the player is in both collections.
/// </summary>
public class GPLeaderBoard {
	private readonly string _id;
	internal int best = -1;

	internal GPLeaderBoard(string id) {
		_id = id;
	}

	internal void Submit(int score) {
		if (score > best) {
			best = score;
		}
	}

	internal string Describe() {
		return _id + ": " + (best < 0 ? "no score yet" : "1. " + GooglePlayManager.LocalPlayerName + " " + best);
	}

	/// <summary>
	/// Never null. Without a submitted score, score and rank are -1.
	/// </summary>
	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan span, GPCollectionType collection) {
		GPScore entry = new GPScore();
		entry.playerId = GooglePlayManager.LocalPlayerId;
		entry.score = best;
		entry.rank = best < 0 ? -1 : 1;
		return entry;
	}

	public GPScore GetScore(int rank, GPBoardTimeSpan span, GPCollectionType collection) {
		if (rank == 1 && best >= 0) {
			return GetCurrentPlayerScore(span, collection);
		}
		return null;
	}
}

public class GPScore {
	public int score;
	public int rank;
	public string playerId;
}

public class GooglePlayResult {
	public bool isSuccess;
}

public class GooglePlayerTemplate {
	public string name;
}

