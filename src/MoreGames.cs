/*
 * Opens the store page built from the base URL and account, logging an analytics event per click.
 */
using UnityEngine;
using UnityEngine.Analytics;

public class MoreGames : MonoBehaviour
{

    [Header("ACCOUNT NAME")]
    public string account;
    [Header("MARKET URL")]
    public string url = "https://play.google.com/store/apps/developer?id=";

    void Awake()
    {
        // Spaces become plus signs, so "My Studio" gives "My+Studio".
        this.account = this.account.Replace(" ", "+");
    }

    public void MoreGames_Show()
    {
        Analytics.CustomEvent("MoreGames_Click", null);
        Application.OpenURL(this.url + this.account);
    }

}
