/*
 * Collects the string keys used to look up translated text, grouped by screen. Each value must
 * match a key entry in the language XML files exactly, since TransLanguageManager stores them in a
 * dictionary with the default case-sensitive comparer. The class holds only constants and one
 * static array, so callers reach them through the type name without any instance.
 */
using UnityEngine;

public class TranslateKey : MonoBehaviour {

	#region Common
	/// <summary>
	/// Shared labels for gold, purchase and confirm or cancel buttons; the _2 keys are separate
	/// entries from the unnumbered ones.
	/// </summary>
	public const string Translate_GOLD = "GOLD";
	public const string Translate_RECHARGE_GOLD = "RECHARGE_GOLD";
	public const string Translate_COMMON_BUY = "COMMON_BUY";
	public const string Translate_COMMON_OK = "COMMON_OK";
	public const string Translate_COMMON_OK_2 = "COMMON_OK_2";
	public const string Translate_COMMON_CANCEL = "COMMON_CANCEL";
	public const string Translate_COMMON_CANCEL_2 = "COMMON_CANCEL_2";
	#endregion

	#region Ending
	/// <summary>
	/// Ending screen keys; Translate_EndingBack points at the shared COMMON_BACK entry rather than
	/// an ENDING_ one.
	/// </summary>
	public const string Translate_EndingAlert = "ENDING_ALERT";
	public const string Translate_EndingOutside = "ENDING_OUTSIDE";
	public const string Translate_EndingBack = "COMMON_BACK";
	public const string Translate_RoomTitle = "BOY-ROOM";
	public const string Translate_Lock_1 = "BOY-ROOM_LOCK_1";
	public const string Translate_Lock_2 = "BOY-ROOM_LOCK_2";
	public const string Translate_Alert_1 = "BOY-ROOM_ALERT_1";
	public const string Translate_Alert_2 = "BOY-ROOM_ALERT_2";
	public const string videoTranslateKey = "RECHARD_GOLD_VALUE";
	#endregion

	#region Common
	/// <summary>
	/// A second Common group covering attraction, gold rewards, special dates and ending titles.
	/// </summary>
	public const string Translate_charisma = "FULL_ATTRACTION";
	public const string Translate_ATTRACTION_VALUE = "ATTRACTION_VALUE";
	public const string Translate_getGold = "COMMON_GETGOLD";
	public const string Translate_celebrate = "COMMON_CELEBRATE";
	public const string Translate_SpdateOpen = "SPECIAL-DATE_OPEN";
	public const string Translate_SpdateAlert = "SPECIAL-DATE_ALERT_1";
	public const string Translate_NmEndingTitle = "ENDING_NORMAL-END";
	public const string Translate_HpEndingTitleFormat = "ENDING_HAPPY-END";
	public const string Translate_EndingSelect = "SELECT_ENDING";
	public const string Translate_EndingTitle = "ENDING_TITLE";
	#endregion

	/// <summary>
	/// One key per entry, numbered from 1, so index 0 maps to BOY_FRIENDLY-NAME_1 and index 4 to
	/// BOY_FRIENDLY-NAME_5; readonly fixes the array reference, but its elements can still be
	/// reassigned.
	/// </summary>
	public static readonly string[] BoyFriendlyNamesKey =
	{
		"BOY_FRIENDLY-NAME_1",
		"BOY_FRIENDLY-NAME_2",
		"BOY_FRIENDLY-NAME_3",
		"BOY_FRIENDLY-NAME_4",
		"BOY_FRIENDLY-NAME_5"
	};

	#region Lobby
	/// <summary>
	/// Lobby keys, including the resource apply, complete and alert messages.
	/// </summary>
	public const string Translate_Attendance = "MY-ROOM_ATTENDANCE";
	public const string Translate_Record = "MY-ROOM_GO_RECORD";
	public const string Translate_ResourceApply = "RESOURCE_APPLY";
	public const string Translate_ResourceComplete = "RESOURCE_COMPLETE";
	public const string Translate_ResourceAlert_1 = "RESOURCE_ALERT_1";
	public const string Translate_ResourceAlert_2 = "RESOURCE_ALERT_2";
	#endregion

	#region Coupon
	public const string Translate_CouponInput = "COUPON_INPUT";
	#endregion

	#region Network
	/// <summary>
	/// Two separate network error messages.
	/// </summary>
	public const string Translate_NETWORK_ERROR_1 = "NETWORK_ERROR_1";
	public const string Translate_NETWORK_ERROR_2 = "NETWORK_ERROR_2";
	#endregion

	public const string Translate_EVENT_REWARD = "EVENT_REWARD";

	public const string Translate_RESERVATION_GIFT = "RESERVATION_GIFT";

	/// <summary>
	/// Keys for share messages numbered 1 to 4.
	/// </summary>
	public const string Translate_SHARE_MENT_1 = "SHARE-MENT_1";

	public const string Translate_SHARE_MENT_2 = "SHARE-MENT_2";

	public const string Translate_SHARE_MENT_3 = "SHARE-MENT_3";

	public const string Translate_SHARE_MENT_4 = "SHARE-MENT_4";

	public const string Translate_TWITTER_SHARE_1 = "TWITTER_SHARE_1";

	public const string Translate_TWITTER_AUTH_ERROR_IOS = "TWITTER_AUTH_ERROR_IOS";

	public const string Translate_MY_ITEM_SHARE_MENT_1 = "MY-ITEM_SHARE-MENT_1";

	public const string Translate_MY_ITEM_SHARE_MENT_2 = "MY-ITEM_SHARE-MENT_2";

	public const string Translate_MY_ITEM_SHARE_MENT_3 = "MY-ITEM_SHARE-MENT_3";

	#region Change Character Name
	/// <summary>
	/// Three alerts for character renaming.
	/// </summary>
	public const string Translate_NAME_ALERT_1 = "NAME_ALERT_1";
	public const string Translate_NAME_ALERT_2 = "NAME_ALERT_2";
	public const string Translate_NAME_ALERT_3 = "NAME_ALERT_3";
	#endregion

	#region Boy Gift
	public const string Translate_BOY_PRESENT = "BOY_PRESENT";
	public const string Translate_BOY_GIFT_DESC = "BOY_GIFT_DESC";
	#endregion

	#region Like Value Up
	public const string Translate_LIKE_VALUE_UP = "LIKE-VALUE_UP";
	#endregion

	/// <summary>
	/// Story screen keys: back alert, prologue, SNS alert and send, and selection purchase.
	/// </summary>
	public const string Translate_STORY_BACK_ALERT = "STORY_BACK_ALERT";
	public const string Translate_PROLOGUE = "PROLOGUE";
	public const string Translate_STORY_SNS_ALERT = "STORY_SNS-ALERT";
	public const string Translate_STORY_SNS_SEND = "STORY_SNS-SEND";
	public const string Translate_SELECTION_BUY = "SELECTION_BUY";

	#region Like value check
	public const string Translate_LIKE_VALUE_CHECK = "LIKE-VALUE_CHECK";
	#endregion
	/// <summary>
	/// New keys can go in any region, since lookups use only the string value.
	/// </summary>
	public const string Translate_ILLUST_OPEN = "ILLUST_OPEN";

}
