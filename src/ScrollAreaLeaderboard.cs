using UnityEngine;

/// <summary>
/// Leaderboard rows. Rows added with bgDefault false hide their background, which stripes the list.
/// </summary>
public class ScrollAreaLeaderboard : ScrollAreaBase<PanelLeaderboardInfo> {
	public PanelLeaderboardInfo EntryAdd(int rank, PlayerInfo info, bool bgDefault) {
		PanelLeaderboardInfo entry = EntryCreate();
		entry.InfoSet(rank, info);
		entry.showRow = bgDefault;
		return entry;
	}
}
