using System;
using UnityEngine;

/// <summary>
/// Counts the round down and shows it; at zero the round is over and the settlement menu shows.
/// </summary>
public class RoundTimer : MonoBehaviour
{
    public float roundTime = 180;
    public bool isGameOver;
    public GameObject uiCamera;

    private float remainTime;

    void Start()
    {
        remainTime = roundTime;
    }

    void Update()
    {
        if (isGameOver)
            return;

        remainTime = Mathf.Max(remainTime - Time.deltaTime, 0);
        int seconds = (int)Math.Ceiling(remainTime);
        GameMenuViewModel.Instance.UpdateRoundTime(seconds / 60, seconds % 60);

        if (remainTime == 0)
        {
            isGameOver = true;
            GameMenuViewModel.Instance.ShowSettlementMenu();
        }
    }
}
