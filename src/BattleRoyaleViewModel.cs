/*
 * Holds the battle royale screen state as bindable properties whose setters go through
 * SetProperty, registered with BindingManager in Start under the name BattleRoyaleViewModel. A
 * scene-wide instance is kept in a static field. Robots read GetCurrentAttackWeight, which rises
 * from 0 to 1 over battleRoyaleTime seconds counted from Awake. ShowKillInfo shows a kill notice
 * that hides itself after killInfoDuration seconds. OnEnterRoyaleStatistic fills in rank, notice
 * and rewards, reports the rank to the server and opens the statistics menu, where DoubleReward
 * can grant a one-time ad reward.
 */
using System.Collections;
using System.Collections.Generic;
using Gravity.ColorRoad;
using Gravity.DataBinding;
using UnityEngine;
using UnityEngine.UI;

public class BattleRoyaleViewModel : BindableMonoBehaviour
{
    /// <summary>
    /// First-place hints, drawn at random by GetRandomTopHint.
    /// </summary>
    public static string[] RankTopHint = new string[]
    {
        "只问一句,还有谁?",
        "天天吃鸡,天天开心!",
    };
    //游戏平均时间
    public float battleRoyaleTime = 150;
    //死亡提示保持的时间
    public float killInfoDuration = 2;

    private bool enableKillInfo;
    /// <summary>
    /// The running hide coroutine, kept so that a new notice can stop it and restart the countdown.
    /// </summary>
    private Coroutine viewTask;
    /// <summary>
    /// Set in Awake; the attack weight counts from this moment.
    /// </summary>
    private float startTime;


    #region Properties
    //控制奖励翻倍按钮
    [Bindable]
    public bool DoubleRewardClaim
    {
        get { return doubleRewardClaim; }
        set { SetProperty(ref doubleRewardClaim, value); }
    }

    [Bindable]
    public int Rank
    {
        get { return rank; }
        set { SetProperty(ref rank, value); }
    }

    [Bindable]
    public string RankInfo
    {
        // Read-only and derived from rank, so it raises no change of its own;
        // OnEnterRoyaleStatistic notifies it by name after setting Rank. First place is shown in
        // green, other ranks in white.
        get
        {
            if (rank == 1)
            {
                return string.Format("<color=#00FF00>{0}</color>", rank);
            }
            return string.Format("<color=#FFFFFF>{0}</color>", rank);
        }
    }

    [Bindable]
    public string KillInfo
    {
        get { return killInfo; }
        set { SetProperty(ref killInfo, value); }
    }

    [Bindable]
    public int GoldCount
    {
        get { return goldCount; }
        set { SetProperty(ref goldCount, value); }
    }

    [Bindable]
    public int ExpCount
    {
        get { return expCount; }
        set { SetProperty(ref expCount, value); }
    }

    //显示死亡提示
    [Bindable]
    public string BattleKillInfo
    {
        get { return battleKillInfo; }
        set { SetProperty(ref battleKillInfo, value); }
    }
    //是否允许显示死亡提示 用来开关 死亡提示
    [Bindable]
    public bool EnableBattleKill
    {
        get { return enableBattleKill; }
        set { SetProperty(ref enableBattleKill, value); }
    }

    //排名结束 动画切换所需的触发器
    [Bindable]
    public BooleanEvent FlyTrigger
    {
        get { return flyTrigger; }
        set
        {
            SetProperty(ref flyTrigger, value);
        }
    }

    [Bindable]
    public int HoleCount { get { return holeCount; } set { SetProperty(ref holeCount, value); } }
    #endregion

    #region Commands
    [Command]
    public ICommand DoubleReward { get; private set; }
    [Command]
    public ICommand ExitGame { get; private set; }
    #endregion

    private static BattleRoyaleViewModel instance;
    public static BattleRoyaleViewModel Instance
    {
        get
        {
            // Awake normally fills the field. This lookup covers access before Awake or after
            // OnDisable has cleared it, and it logs and returns null when no instance is in the
            // scene.
            if (!instance)
            {
                instance = FindObjectOfType(typeof(BattleRoyaleViewModel)) as BattleRoyaleViewModel;
                if (!instance)
                    Debug.Log("Can not find BattleRoyaleViewModel instance");
            }
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
        startTime = Time.time;
    }
    private void OnDisable()
    {
        instance = null;
    }

    void Start()
    {
        // The commands are created before AddSource registers this object.
        DoubleReward = new RelayCommand(DoubleRewardAction);
        ExitGame = new RelayCommand(() => SceneLoaderManager.LoadScene("MainMenu"));
        BindingManager.Instance.AddSource(this, "BattleRoyaleViewModel");
    }

    void OnDestroy()
    {
        BindingManager.Instance.RemoveSource(this);
    }
    private void DoubleRewardAction()
    {
        // Allows one claim: once the flag is set, either by a claim or because no video was
        // available, this does nothing.
        if (doubleRewardClaim) return;
        var ad = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.Revive);
        AdvertisementManager.Instance.Show(ad.AdSceneID, ad.ItemAdsType, (result) =>
        {
            // Only a finished ad grants the reward; any other result leaves the button claimable.
            if (result == AdsResult.Finish)
            {
                AnalyticsManager.Instance.SendEvent("DoubleRewardAD");
                LocalServerService.Instance.objectiveManager.PostEvent(KPIType.ViewRewardVideo, 1);
                ConfirmDoubleReward();
                DoubleRewardClaim = true;
            }
        });
    }

    private void ConfirmDoubleReward()
    {
        FlyTrigger.Invoke(true);
        // Sends the rank to the server again, after OnEnterRoyaleStatistic's own report.
        ClientService.Instance.ServerService.BattleRoyaleStatistic(rank);
    }
    IEnumerator DelayCloseKillInfo()
    {
        yield return new WaitForSeconds(killInfoDuration);
        EnableBattleKill = false;
    }

    //取出随机提示，用于吃掉其他玩家但没有自己排名时显示
    public static string GetRandomTopHint()
    {
        int index = Random.Range(0, RankTopHint.Length);
        return RankTopHint[index];
    }

    #region Public Methods
    /// <summary>
    /// 返回0-1
    /// </summary>
    public float GetCurrentAttackWeight()
    {
        // Elapsed time divided by battleRoyaleTime, capped at 1: 75 seconds into a 150-second game
        // gives 0.5.
        float elapsedTime = Time.time - startTime;
        return Mathf.Min(1, elapsedTime / battleRoyaleTime);
    }

    public void ShowKillInfo(string killer, string killed)
    {
        // Stopping the previous hide coroutine makes each new notice stay for the full
        // killInfoDuration.
        if (viewTask != null)
        {
            StopCoroutine(viewTask);
        }
        // The text is the killer's name, a fixed phrase in white, then the victim's name.
        BattleKillInfo = string.Format("{0}<color=white>吞食了</color>{1}", killer, killed);
        EnableBattleKill = true;
        viewTask = StartCoroutine(DelayCloseKillInfo());
    }

    public void OnEnterRoyaleStatistic(string killInfo, int overrideRank = 0)
    {
        var ad = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.Revive);
        // The double-reward button starts out as claimed when no reward video is available.
        DoubleRewardClaim = !AdvertisementManager.Instance.IsRewardVideoAvailable(ad.AdSceneID);
        // A nonzero overrideRank is used as given. Only first place replaces KillInfo, with a
        // random hint, and the killInfo argument is not used on this path.
        if (overrideRank != 0)
        {
            Rank = overrideRank;
            if (rank == 1)
            {
                //如果是第一名，突出显示
                KillInfo = GetRandomTopHint();
            }
        }
        else
        {
            // Otherwise the rank is the number of holes still in holesContainer: with four holes
            // left, the player ranks 4.
            Rank = LevelItemManager.Instance.holesContainer.Count;
            //游戏中吸收掉的玩家
            KillInfo = killInfo;
        }
        NotifyPropertyChanged("RankInfo");
        Dictionary<int, GameRewardData> rewardData = GameDataSet.Instance.royaleRewardDataDictionary;

        // A rank without reward data keeps the previous GoldCount and ExpCount.
        if (rewardData.ContainsKey(rank))
        {
            GameRewardData data = rewardData[rank];
            GoldCount = data.CurrencyReward;
            ExpCount = data.ExperienceReward;
        }
        // The rewards go to RewardGetter, the rank to the server, and then the statistics menu is
        // pushed.
        RewardGetter.Instance.SetRankRewardInfo(1, ExpCount, GoldCount);
        ClientService.Instance.ServerService.BattleRoyaleStatistic(rank);

        ScreenManagerEx.Instance.PushState("RoyaleStatisticMenu");
    }
    #endregion

    #region Private Fields
    bool doubleRewardClaim;
    private int rank;

    private int goldCount;
    private int expCount;

    private string killInfo;
    private string battleKillInfo;
    private bool enableBattleKill;
    private int holeCount;

    BooleanEvent flyTrigger = new BooleanEvent();
    #endregion
}
