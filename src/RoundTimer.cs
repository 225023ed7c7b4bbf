/*
 * Start fills the remaining time and runs a coroutine that counts the ready menu down one second
 * at a time and then sets IsReady on the game menu view model. Update waits for that flag and
 * stops for good once isGameOver is set. Each frame it takes the frame's time off the remaining
 * time, no lower than zero, and sends the whole minutes and seconds, rounded up, to the same view
 * model.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Counts the ready time down first, then the round, with the alarm in its last seconds; at zero
/// the round is over, the settlement menu shows and the player's UI camera goes off.
/// </summary>
public class RoundTimer : MonoBehaviour
{
    public float roundTime = 180;
    public int readyTime = 3;
    public int alarmTime = 10;
    public bool isGameOver;
    public GameObject uiCamera;

    private float remainTime;

    void Start()
    {
        remainTime = roundTime;
        StartCoroutine(ReadyCountDown());
    }

    IEnumerator ReadyCountDown()
    {
        GameMenuViewModel.Instance.ShowReadyMenu();
        // With readyTime 3 the menu shows 3, 2 and 1, a second each; a value of 0 or less hides it
        // at once.
        for (int second = readyTime; second > 0; second--)
        {
            GameMenuViewModel.Instance.UpdateReadyTime(second);
            yield return new WaitForSeconds(1);
        }
        GameMenuViewModel.Instance.HideReadyMenu();
        GameMenuViewModel.Instance.IsReady = true;
    }

    void Update()
    {
        if (isGameOver || !GameMenuViewModel.Instance.IsReady)
            return;

        // Rounding up keeps the display at 1 until time truly runs out; 61.4 seconds left shows
        // 1:02.
        int lastSeconds = (int)Math.Ceiling(remainTime);
        remainTime = Mathf.Max(remainTime - Time.deltaTime, 0);
        int seconds = (int)Math.Ceiling(remainTime);
        GameMenuViewModel.Instance.UpdateRoundTime(seconds / 60, seconds % 60);

        // 最后几秒每秒报一次
        if (seconds < lastSeconds && seconds > 0 && seconds <= alarmTime)
            GameMenuViewModel.Instance.ShowAlarmTimeMenu(seconds);

        // The clamp above makes this exact test reach zero, and isGameOver keeps the ending to a
        // single run.
        if (remainTime == 0)
        {
            GameMenuViewModel.Instance.HideAlarmTimeMenu();
            isGameOver = true;
            GameMenuViewModel.Instance.ShowSettlementMenu();
            uiCamera.SetActive(false);

            // 大逃杀里活到最后的玩家按计分板排名结算
            PlayerController player = ScoreViewModel.Instance.player;
            // A player who is still alive in battle royale takes their score board rank.
            if (LevelItemManager.Instance.LevelMode == LevelMode.BattleRoyale && !player.IsDead)
                player.EnterRoyaleStatistic(ScoreViewModel.Instance.GetRank(player.playerName));
        }
    }
}
