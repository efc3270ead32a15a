using UnityEngine;

/// <summary>
/// Opens the store, community and newsletter pages from the menu buttons.
/// </summary>
public class GoToURL : Singleton<GoToURL>
{
    public void GoToUrl(string url)
    {
        Application.OpenURL(url);
    }
}
