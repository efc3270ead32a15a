// Stand-in for Steamworks.NET's SteamManager script (no Steam client here): Initialized is false, as when Steam is not running, unless a test calls Steamworks.SteamAPI.TurnOnForTest.
public class SteamManager : UnityEngine.MonoBehaviour
{
    public static bool Initialized { get; internal set; }
}
