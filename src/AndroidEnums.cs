/// <summary>
/// Declares integer-backed enums for activity and dialog results, banner sizes, purchase,
/// achievement, connection and room states, leaderboard spans and log levels. Every member has an
/// explicit value, so casting an int to one of these types maps by number, not by declaration
/// order.
/// </summary>
public enum AdroidActivityResultCodes {
	/// <summary>
	/// RESULT_OK is -1 and RESULT_CANCELED is 0, as with Android activity results, so a zero result
	/// means cancelled rather than success.
	/// </summary>
	RESULT_OK = -1,
	RESULT_CANCELED = 0,
	RESULT_FIRST_USER = 1
}

public enum AndroidDialogResult {
	YES = 0,
	NO = 1,
	RATED = 2,
	REMIND = 3,
	DECLINED = 4,
	CLOSED = 5
}

public enum GADBannerSize {
	BANNER = 1,
	SMART_BANNER = 2,
	FULL_BANNER = 3,
	LEADERBOARD = 4,
	MEDIUM_RECTANGLE = 5
}

public enum GADInAppResolution {
	RESOLUTION_SUCCESS = 0,
	RESOLUTION_FAILURE = 1,
	RESOLUTION_INVALID_PRODUCT = 2,
	RESOLUTION_CANCELLED = 3
}

public enum GPAchievementState {
	STATE_UNLOCKED = 0,
	STATE_REVEALED = 1,
	STATE_HIDDEN = 2
}

public enum GPAchievementType {
	TYPE_STANDARD = 0,
	TYPE_INCREMENTAL = 1
}

public enum GPBoardTimeSpan {
	/// <summary>
	/// Listed longest span first, yet the values rise from TODAY = 0 to ALL_TIME = 2.
	/// </summary>
	ALL_TIME = 2,
	WEEK = 1,
	TODAY = 0
}

public enum GPCollectionType {
	GLOBAL = 0,
	FRIENDS = 1
}

public enum GPConnectionState {
	STATE_UNCONFIGURED = 0,
	STATE_DISCONNECTED = 1,
	STATE_CONNECTING = 2,
	STATE_CONNECTED = 3
}

public enum GPGameRequestType {
	TYPE_GIFT = 1,
	TYPE_WISH = 2
}

public enum GPLogLevel {
	VERBOSE = 0,
	INFO = 1,
	WARNING = 2,
	ERROR = 3
}

public enum GP_AppStateStatusCodes {
	STATUS_OK = 0,
	STATUS_INTERNAL_ERROR = 1,
	STATUS_CLIENT_RECONNECT_REQUIRED = 2,
	STATUS_NETWORK_ERROR_STALE_DATA = 3,
	STATUS_NETWORK_ERROR_NO_DATA = 4,
	STATUS_NETWORK_ERROR_OPERATION_DEFERRED = 5,
	STATUS_NETWORK_ERROR_OPERATION_FAILED = 6,
	STATUS_DEVELOPER_ERROR = 7,
	/// <summary>
	/// Codes skip from 7 to 14 and then to the 2000 range; an unlisted int still casts to a value
	/// that has no named member.
	/// </summary>
	STATUS_INTERRUPTED = 14,
	STATUS_TIMEOUT = 15,
	STATUS_WRITE_OUT_OF_DATE_VERSION = 2000,
	STATUS_WRITE_SIZE_EXCEEDED = 2001,
	STATUS_STATE_KEY_NOT_FOUND = 2002,
	STATUS_STATE_KEY_LIMIT_EXCEEDED = 2003
}

public enum GP_GamesActivityResultCodes {
	RESULT_OK = -1,
	RESULT_CANCELED = 0,
	RESULT_FIRST_USER = 1,
	RESULT_RECONNECT_REQUIRED = 10001,
	RESULT_SIGN_IN_FAILED = 10002,
	RESULT_LICENSE_FAILED = 10003,
	RESULT_APP_MISCONFIGURED = 10004,
	RESULT_LEFT_ROOM = 10005,
	RESULT_NETWORK_FAILURE = 10006,
	RESULT_SEND_REQUEST_FAILED = 10007,
	RESULT_INVALID_ROOM = 10008
}

public enum GP_RTM_MessageType {
	Reliable = 0,
	Unreliable = 1
}

public enum GP_RTM_PackageType {
	RELIABLE = 0,
	UNRELIABLE = 1
}

public enum GP_RTM_ParticipantStatus {
	STATUS_NOT_INVITED_YET = 0,
	STATUS_INVITED = 1,
	STATUS_JOINED = 2,
	STATUS_DECLINED = 3,
	STATUS_LEFT = 4,
	STATUS_FINISHED = 5,
	STATUS_UNRESPONSIVE = 6
}

public enum GP_RTM_RoomStatus {
	/// <summary>
	/// At -1 this sits below every ROOM_STATUS value.
	/// </summary>
	ROOM_VARIANT_DEFAULT = -1,
	ROOM_STATUS_INVITING = 0,
	ROOM_STATUS_AUTO_MATCHING = 1,
	ROOM_STATUS_CONNECTING = 2,
	ROOM_STATUS_ACTIVE = 3
}

public enum GoogleGenger {
	/// <summary>
	/// Female is 0, so an unassigned field of this type reads as Female, not Unknown.
	/// </summary>
	Unknown = 2,
	Male = 1,
	Female = 0
}

public enum GooglePurchaseState {
	PURCHASED = 0,
	CANCELED = 1,
	REFUNDED = 2
}
