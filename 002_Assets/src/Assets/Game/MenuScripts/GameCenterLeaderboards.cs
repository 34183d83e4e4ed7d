/*
 * Button that opens the Game Center leaderboards screen when clicked.
 */
using UnityEngine;

public class GameCenterLeaderboards : ButtonCallback {
    public override void click()
    {
        GameCenterSingleton.Instance.ShowLeaderboardUI();
    }
}
