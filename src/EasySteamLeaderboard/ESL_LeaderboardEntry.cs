namespace EasySteamLeaderboard
{
	/////////////////////////////////////////////////
	//	LEADERBOARD: Structured data resulted by
	//	downloading a leaderboard
	//

	public class ESL_Leaderboard
	{
		public string ID;

		/// <summary>
		/// Global and friends scores are held in separate lists; the current user's own entry is
		/// kept apart in SteamUserEntry.
		/// </summary>
		public System.Collections.Generic.List<ESL_LeaderboardEntry>
			GlobalEntries;

		public System.Collections.Generic.List<ESL_LeaderboardEntry>
			FriendsEntries;

		public ESL_LeaderboardEntry SteamUserEntry;

		public ESL_ResultCode resultCode;
	};

	/////////////////////////////////////////////////
	//	RESULT: Containing the code and the resulted
	//	updated entry
	//

	public class ESL_UploadResult
	{
		public ESL_LeaderboardEntry updatedEntry;

		public ESL_ResultCode resultCode;
	};
};
