/*
 * Fills in and shows one leaderboard row, and shows userImage only when the name is the local
 * user's.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardUIContainer : MonoBehaviour
{
    public Text username;
    public RawImage userAvatar;
    public TextMeshProUGUI rank;
    public TextMeshProUGUI score;

    [SerializeField] public Image userImage;

    public void SetContainer(LeaderboardData leaderboardData)
    {
        gameObject.SetActive(true);

        username.text = leaderboardData.username;

        userImage.enabled = Singleton<GameLeaderboardManager>.Instance.IsUserAccount(leaderboardData.username);

        userAvatar.texture = leaderboardData.userAvatar;
        // For example, rank 3 and score 1200 display as "3." and "1200 pts.".
        rank.text = leaderboardData.rank.ToString() + ".";
        score.text = leaderboardData.score.ToString() + " pts.";
    }
}
