// Stand-in for Steamworks.NET's SteamUser, SteamFriends, SteamUtils and SteamUserStats (no Steam client here): answers from the in-memory client of SteamAPI; when it is off, calls fail quietly.
using System;

namespace Steamworks
{
    public static class SteamUser
    {
        public static CSteamID GetSteamID() => SteamAPI.On ? SteamAPI.User : CSteamID.Nil;
    }

    public static class SteamFriends
    {
        public static string GetPersonaName() => SteamAPI.On ? SteamAPI.Persona : "";

        public static string GetFriendPersonaName(CSteamID steamIDFriend) =>
            !SteamAPI.On ? "" : SteamAPI.Personas.TryGetValue(steamIDFriend.m_SteamID, out var n) ? n : "[unknown]";

        // Every known user has the same blank avatar (image handle 1); 0 means no avatar.
        public static int GetLargeFriendAvatar(CSteamID steamIDFriend) =>
            SteamAPI.On && SteamAPI.Personas.ContainsKey(steamIDFriend.m_SteamID) ? 1 : 0;
    }

    public static class SteamUtils
    {
        /// <summary>
        /// Steam's large avatars are 184 by 184 pixels, but the single image here is 32 by 32, so
        /// any size must come from GetImageSize rather than be assumed.
        /// </summary>
        private const int AvatarSize = 32;

        public static bool GetImageSize(int iImage, out uint pnWidth, out uint pnHeight)
        {
            bool ok = SteamAPI.On && iImage == 1;
            pnWidth = pnHeight = ok ? AvatarSize : 0u;
            return ok;
        }

        // A blank avatar: opaque mid grey, RGBA.
        public static bool GetImageRGBA(int iImage, byte[] pubDest, int nDestBufferSize)
        {
            const int size = AvatarSize * AvatarSize * 4;
            if (!SteamAPI.On || iImage != 1 || pubDest == null || nDestBufferSize < size || pubDest.Length < size) return false;
            for (int i = 0; i < size; i++) pubDest[i] = (byte)(i % 4 == 3 ? 255 : 128);
            return true;
        }
    }

    public static class SteamUserStats
    {
        public static bool RequestCurrentStats() => SteamAPI.On;
        public static bool StoreStats() => SteamAPI.On;

        /// <summary>
        /// Here any non-null name counts as a defined achievement or stat, unset until it is first
        /// set, whereas Steam fails for names the app does not define or before stats are received.
        /// </summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = SteamAPI.On && pchName != null && SteamAPI.Achievements.TryGetValue(pchName, out var a) && a;
            return SteamAPI.On && pchName != null;
        }

        public static bool SetAchievement(string pchName)
        {
            if (!SteamAPI.On || pchName == null) return false;
            SteamAPI.Achievements[pchName] = true;
            return true;
        }

        public static bool GetStat(string pchName, out int pData)
        {
            pData = 0;
            if (!SteamAPI.On || pchName == null) return false;
            SteamAPI.Stats.TryGetValue(pchName, out pData);
            return true;
        }

        public static bool SetStat(string pchName, int nData)
        {
            if (!SteamAPI.On || pchName == null) return false;
            SteamAPI.Stats[pchName] = nData;
            return true;
        }

        public static bool ResetAllStats(bool bAchievementsToo)
        {
            if (!SteamAPI.On) return false;
            SteamAPI.Stats.Clear();
            if (bAchievementsToo) SteamAPI.Achievements.Clear();
            return true;
        }

        // The stand-in creates a board the first time it is asked for.
        public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
        {
            if (!SteamAPI.On) return SteamAPICall_t.Invalid;
            var result = new LeaderboardFindResult_t();
            if (!string.IsNullOrEmpty(pchLeaderboardName))
            {
                result.m_hSteamLeaderboard = new SteamLeaderboard_t(SteamAPI.GetBoard(pchLeaderboardName).Handle);
                result.m_bLeaderboardFound = 1;
            }
            return SteamAPI.Post(result);
        }

        /// <summary>
        /// Score details are ignored, unlike Steam, which keeps up to 64 of them with the score, so
        /// every downloaded entry here has m_cDetails 0.
        /// </summary>
        public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
        {
            var board = SteamAPI.On ? SteamAPI.BoardOf(hSteamLeaderboard) : null;
            if (board == null) return SteamAPICall_t.Invalid;
            int previousRank = SteamAPI.RankOf(board, SteamAPI.User);
            int? previous = previousRank > 0 ? board.Entries[previousRank - 1].Score : null;
            bool change = eLeaderboardUploadScoreMethod switch
            {
                ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest => previous == null || nScore > previous,
                ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodForceUpdate => previous != nScore,
                _ => false,
            };
            if (change) SteamAPI.SetScore(board, SteamAPI.User, nScore);
            return SteamAPI.Post(new LeaderboardScoreUploaded_t
            {
                m_bSuccess = 1,
                m_hSteamLeaderboard = hSteamLeaderboard,
                m_nScore = nScore,
                m_bScoreChanged = (byte)(change ? 1 : 0),
                m_nGlobalRankNew = SteamAPI.RankOf(board, SteamAPI.User),
                m_nGlobalRankPrevious = previousRank,
            });
        }

        // Global: ranks nRangeStart..nRangeEnd (1-based, inclusive), cut at the board's end. GlobalAroundUser: a sliding window of
        // offsets from the user's rank (e.g. -2..2), shifted to stay inside the board near its ends; nothing if the user has no
        // score. Friends: the user's own entry (no friends here).
        public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
        {
            var board = SteamAPI.On ? SteamAPI.BoardOf(hSteamLeaderboard) : null;
            if (board == null) return SteamAPICall_t.Invalid;
            int userRank = SteamAPI.RankOf(board, SteamAPI.User);
            (int from, int to) = eLeaderboardDataRequest switch
            {
                ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal => (nRangeStart, nRangeEnd),
                ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser when userRank > 0 => (userRank + nRangeStart, userRank + nRangeEnd),
                ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends when userRank > 0 => (userRank, userRank),
                _ => (1, 0),
            };
            int count = board.Entries.Count;
            if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser && from <= to)
            {
                if (from < 1) { to += 1 - from; from = 1; }
                if (to > count) { from -= to - count; to = count; }
            }
            from = Math.Max(from, 1); to = Math.Min(to, count);
            var entries = new LeaderboardEntry_t[Math.Max(0, to - from + 1)];
            for (int i = 0; i < entries.Length; i++)
            {
                var e = board.Entries[from - 1 + i];
                entries[i] = new LeaderboardEntry_t { m_steamIDUser = e.User, m_nGlobalRank = from + i, m_nScore = e.Score };
            }
            ulong handle = SteamAPI.NewHandle();
            SteamAPI.Downloads[handle] = entries;
            return SteamAPI.Post(new LeaderboardScoresDownloaded_t
            {
                m_hSteamLeaderboard = hSteamLeaderboard,
                m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(handle),
                m_cEntryCount = entries.Length,
            });
        }

        public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
        {
            pLeaderboardEntry = default;
            if (!SteamAPI.On || !SteamAPI.Downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out var entries) || index < 0 || index >= entries.Length) return false;
            pLeaderboardEntry = entries[index];
            return true;
        }
    }
}
