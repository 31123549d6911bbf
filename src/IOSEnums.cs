/// <summary>
/// Integer-backed values for leaderboard spans and scopes, dialog outcomes and ad placement;
/// GCCollectionType numbers FRIENDS as 0.
/// </summary>
public enum GCBoardTimeSpan {
	ALL_TIME = 2,
	WEEK = 1,
	TODAY = 0
}

public enum GCCollectionType {
	GLOBAL = 1,
	FRIENDS = 0
}

public enum IOSDialogResult {
	YES = 0,
	NO = 1,
	RATED = 2,
	REMIND = 3,
	DECLINED = 4
}

public enum iAdGravity {
	TOP = 0,
	BOTTOM = 1
}
