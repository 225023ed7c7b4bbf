/*
 * Backs the main menu screen through data binding under BindName. Start loads the scene list and
 * player level data, builds the menu commands, registers the binding source and hooks the exit and
 * reward-claim events; LoadData then builds the flag list and the rewarded-ad state. The rewarded
 * ad moves from Valid, to None while it plays, to CountDown for five minutes after a claim; during
 * the countdown Update drains AdProgress and the DoTimeTick coroutine refreshes the remaining-time
 * text once per real second. When a rank reward record exists, the experience bar starts lower and
 * Update animates it up to the real progress. The banner ad is tied to the MainMenu screen state's
 * callbacks and is closed when a game starts.
 */
using Gravity;
using Gravity.Common.MessageBox;
using Gravity.DataBinding;
using Gravity.FileSystem;
using Gravity.Platform;
using Gravity.Platform.Android;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Gravity.ColorRoad;
using System;

public class MainMenuViewModel : BindableMonoBehaviour
{
    /// <summary>
    /// 广告显示状态
    /// </summary>
    public enum AdState
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,

        /// <summary>
        /// 可播放的
        /// </summary>
        Valid = 1, 

        /// <summary>
        /// 倒数计时
        /// </summary>
        CountDown = 2,

        /// <summary>
        /// 无效 荒芜
        /// </summary>
        Invalid = 3,
    }

    public const string BindName = "MainMenuViewModel";

    public const string PlayerDefaultName = "游客";

    /// <summary>
    /// Amount passed to ClaimNormalReward once a rewarded video finishes.
    /// </summary>
    public int viewAdReward = 20;

    /// <summary>
    /// Icon names offered in the flag window; LoadData builds one FlagItemModel per entry, in list
    /// order.
    /// </summary>
    public string[] flags;

    public float waitTime = 0.2f;

    bool clickSettingButton = false;
    

    /// <summary>
    /// Set once the experience animation reaches its target, which stops further ExpAscendEffect
    /// work.
    /// </summary>
    bool isLastTimeAscendExp;

    LevelState currentLevelState;


    float expProgress;

    /// <summary>
    /// First holds the reward's share of the next level, then the progress the animation should
    /// reach (see LoadPlayerData).
    /// </summary>
    float aimAscend;

    string playerName;

    string playerIcon;

    string musicToggle;

    string musicEffectToggle;

    /// <summary>
    /// 按过返回键
    /// </summary>
    bool pressEscapeKey = false;

    /// <summary>
    /// 禁止改名
    /// </summary>
    bool disableChangeName = false;
    
    /// <summary>
    /// banner是否打开
    /// </summary>
    bool bannerOpen;

    WBServiceProvider wbProvider;

    #region watch ad

    /// <summary>
    /// 广告进度
    /// </summary>
    float adProgress;

    /// <summary>
    /// 广告任务倒计时
    /// </summary>
    string adRemainTime;

    /// <summary>
    /// 当前广告状态
    /// </summary>
    AdState currentAdState = AdState.Invalid;

    /// <summary>
    /// Length in seconds of the countdown bar, matching the five-minute rewardGotSpan; AdProgress
    /// falls from 1 to 0 over this time.
    /// </summary>
    float maxTime = 300;

    Coroutine timeTickTask;

    /// <summary>
    /// Minimum gap since the last reward claim before another rewarded ad is offered; LoadData sets
    /// it to five minutes.
    /// </summary>
    TimeSpan rewardGotSpan;

    /// <summary>
    /// Seconds into the current countdown, advanced with unscaled time so the bar keeps moving
    /// while the game is paused.
    /// </summary>
    float timer = 0;

    #endregion


    string currentFlagIcon;

    ObservableList<FlagItemModel> flagItemList;

    /// <summary>
    /// Fired with true after a rewarded video finishes.
    /// </summary>
    BooleanEvent flyTrigger = new BooleanEvent();

    public bool OpenFlagWindow
    {
        get
        {
            return openFlagWindow;
        }
        set
        {
            SetProperty(ref openFlagWindow, value, "OpenFlagWindow");
        }
    }

    public string CurrentFlagIcon
    {
        get
        {
            return currentFlagIcon;
        }
        set
        {
            SetProperty(ref currentFlagIcon, value, "CurrentFlagIcon");
        }
    }
    public ObservableList<FlagItemModel> FlagItemList
    {
        get
        {
            return flagItemList;
        }
        set
        {
            SetProperty(ref flagItemList, value, "FlagItemList");
        }
    }

    public BooleanEvent FlyTrigger
    {
        get
        {
            return flyTrigger;
        }
        set
        {
            SetProperty(ref flyTrigger, value, "FlyTrigger");
        }
    }

    public float AdProgress
    {
        get
        {
            return adProgress;
        }
        set
        {
            SetProperty(ref adProgress, value, "AdProgress");
        }
    }

    public string AdRemainTime
    {
        get
        {
            return adRemainTime;
        }
        set
        {
            SetProperty(ref adRemainTime, value, "AdRemainTime");
        }
    }

    public AdState CurrentAdState
    {
        get
        {
            return currentAdState;
        }
        set
        {
            SetProperty(ref currentAdState, value, "CurrentAdState");
        }
    }

    ObservableList<GameSceneItemModel> gameSceneList;
    bool openFlagWindow;
    FlagItemModel currentFlagModel;

    public ObservableList<GameSceneItemModel> GameSceneList
    {
        get
        {
            return gameSceneList;
        }
        set
        {
            SetProperty(ref gameSceneList, value, "GameSceneList");
        }
    }

    public LevelState CurrentLevelState
    {
        get
        {
            return currentLevelState;
        }
        set
        {
            SetProperty(ref currentLevelState, value, "CurrentLevelState");
        }
    }

    public string CurrentExp
    {
        get
        {
            // Concatenating with an empty string turns the experience value into text for binding.
            return PlayerCharacter.Instance.PlayerMsg.CurrentLevelExp + string.Empty;
        }
    }

    public float ExpProgress
    {
        get
        {
            return expProgress;
        }
        set
        {
            SetProperty(ref expProgress, value, "ExpProgress");
        }
    }

    public string NextLevelExp
    {
        get
        {
            return PlayerCharacter.Instance.NextLevelExp + string.Empty;
        }
        
    }

    public bool DisableChangeName
    {
        get
        {
            return false;
        }
    }

    public string PlayerName
    {
        get
        {
            return playerName;
        }
        set
        {
            // Empty names and names over five characters are dropped silently: the old name stays
            // and nothing is sent to the server.
            if (string.IsNullOrEmpty(value) || value.Length > 5)
            {
                return;
            }

            // Only an actual change is sent to the server and re-announces DisableChangeName.
            if (SetProperty(ref playerName, value, "PlayerName"))
            {
                ClientService.Instance.ServerService.SetUsername(PlayerName);

                NotifyPropertyChanged("DisableChangeName");
            }
        }
    }

    public string PlayerIcon
    {
        get
        {
            return playerIcon;
        }
        set
        {
            SetProperty(ref playerIcon, value, "PlayerIcon");
        }
    }

    public bool ClickSettingButton 
    {  
        get  
        {  
            return clickSettingButton;
        }  

        set  
        {  
            SetProperty(ref clickSettingButton, value, "ClickSettingButton");  
        }  
    }

    public ICommand EnterAvatarPanel
    {
        get; set;
    }

    public ICommand EnterGame
    {
        get; set;
    }

    public ICommand EnterSoloGame
    {
        get; set;
    }

    public ICommand EnterBattleGame
    {
        get; set;
    }



    public ICommand EnterAssetsPanel
    {
        get; set;
    }

    public ICommand OnClickSetting
    {
        get; set;
    }

    public ICommand OnCloseSetting
    {
        get; set;
    }

    public ICommand OnClickElse
    {
        get; set;
    }

    public ICommand RandomNameButton
    {
        get; set;
    }

    public ICommand ChooseCurrentAvatar
    {
        get; set;
    }

    public ICommand ViewAd
    {
        get;
        private set;
    }

    public ICommand EnterFlagPanel
    {
        get;
        private set;
    }

    void Start()
    {
        // Must be set before OpenBanner below, which calls into it without a null check.
        wbProvider = WBServiceProvider.Instance;
          
        // Fills the field directly rather than through GameSceneList, before the source is
        // registered later in Start.
        LoadGameSceneData();

        LoadPlayerData();

        EnterAvatarPanel = new RelayCommand(() =>
        {
            ScreenManagerEx.Instance.PushState("SkinMenu");
        });

        EnterGame = new RelayCommand(() =>
        {
            // Hands the gameplay scene and SceneEditor to the loader together, then closes the
            // banner as the menu is left.
            LevelLoaderManager.LoadScene(new string[] { "City", "SceneEditor" });
            AnalyticsManager.Instance.SendEvent("StartGame");
            CloseBanner();
        });

        EnterSoloGame = new RelayCommand(() =>
        {
            LevelLoaderManager.LoadScene(new string[] { "SoloMode", "SceneEditor" });
            AnalyticsManager.Instance.SendEvent("StartSoloGame");
            CloseBanner();
        });

        EnterBattleGame = new RelayCommand(() =>
        {
            LevelLoaderManager.LoadScene(new string[] { "BattleRoyale", "SceneEditor" });

            AnalyticsManager.Instance.SendEvent("StartBattleRoyale");
            CloseBanner();
        });

        

        EnterAssetsPanel = new RelayCommand(() => 
        {
            ScreenManagerEx.Instance.PushState("GameAssetsMenu");
        });


        OnClickSetting = new RelayCommand(OnClickSettingButton);
        OnCloseSetting = new RelayCommand(OnCloseSettingButton);
        // Tapping outside the panel closes the settings panel, just like the close button.
        OnClickElse = new RelayCommand(OnCloseSettingButton);

        RandomNameButton = new RelayCommand(() => 
        {
            // The random name still passes through the PlayerName setter, so the five-character
            // limit applies to it too.
            PlayerName = PlayerCharacter.Instance.GetRandomName();
        }, CanChangeName);

        ViewAd = new RelayCommand(ViewRewardAd);

        EnterFlagPanel = new RelayCommand(OnOpenFlags);

        // Registration follows command creation; OnDestroy removes this source and every
        // subscription made below.
        BindingManager.Instance.AddSource(this, BindName);

        ServiceProviderManager ins = ServiceProviderManager.Instance;
        // The exit events are hooked only when the service provider manager exists; OnDestroy
        // repeats the same null check before unhooking.
        if (ins != null)
        {
            ins.OnGameExitComplete += OnGameExitComplete;
            ins.OnShowGameExitComplete += OnShowGameExitComplete;
        }

        ClientService.Instance.ReplyClaimNormalRewardEvent += Instance_ReplyClaimNormalRewardEvent;

        OpenBanner();

        // Registers OpenBanner and CloseBanner as the MainMenu state's callbacks; bannerOpen turns
        // repeated calls into no-ops.
        ScreenManagerEx.Instance.RegisterStateEvent("MainMenu", OpenBanner, CloseBanner);

        // Runs last because it may start the countdown coroutine and needs the player message
        // loaded.
        LoadData();
    }

    bool CanChangeName()
    {
        return true;
    }

    void Update()
    {
        // pressEscapeKey blocks further exit requests until a platform callback clears it.
        if (Input.GetKeyUp(KeyCode.Escape) && !pressEscapeKey)
        {
            GameExit();
        }

        if(currentAdState == AdState.CountDown)
        {
            // Unscaled time keeps the countdown running even when Time.timeScale is 0. Example: 75
            // seconds elapsed gives 1 - 75/300 = 0.75, and the value is clamped at 0 once the
            // timer passes 300.
            timer += Time.unscaledDeltaTime;

            AdProgress = Mathf.Max(1 - timer / maxTime, 0);
        }

        // The experience animation runs only while a rank reward record with a nonzero currency
        // reward exists.
        if (RewardGetter.Instance.rankInfoRecord == null)
        {
            return;
        }


        if (RewardGetter.Instance.rankInfoRecord.rankCurrencyReward == 0)
        {
            return;
        }

        ExpAscendEffect();
    }

    void OnDestroy()
    {
        BindingManager.Instance.RemoveSource(this);
        // Clearing the record sends the next LoadPlayerData down the plain branch, so the reward
        // animation isn't replayed.
        RewardGetter.Instance.rankInfoRecord = null;

        ClientService.Instance.ReplyClaimNormalRewardEvent -= Instance_ReplyClaimNormalRewardEvent;

        ServiceProviderManager ins = ServiceProviderManager.Instance;
        if (ins != null)
        {
            ins.OnGameExitComplete -= OnGameExitComplete;
            ins.OnShowGameExitComplete -= OnShowGameExitComplete;
        }
    }

    void CheckAdState()
    {
        // Acts only from Invalid, and becomes Valid once a reward video is ready; other states are
        // left alone.
        if(currentAdState != AdState.Invalid)
        {
            return;
        }

        AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.Reward);
        if (!AdvertisementManager.Instance.IsRewardVideoAvailable(adData.AdSceneID))
        {
            CurrentAdState = AdState.Invalid;
            return;
        }

        CurrentAdState = AdState.Valid;
    }

    /// <summary>
    /// 从本地数据加载
    /// </summary>
    void LoadData()
    {
        // Without player data, the flag list stays unbuilt and the ad state keeps its starting
        // Invalid value.
        if (PlayerCharacter.Instance.PlayerMsg == null)
        {
            return;
        }

        FlagItemList = new ObservableList<FlagItemModel>();
        CurrentFlagIcon = PlayerCharacter.Instance.PlayerMsg.FlagName;

        // A repeated flag name marks every copy selected, and the last copy is kept as
        // currentFlagModel.
        foreach (string flagName in flags)
        {
            FlagItemModel itemModel = new FlagItemModel();
            itemModel.IconName = flagName;
            itemModel.Selected = flagName == currentFlagIcon;
            // itemModel is declared inside the loop, so each command captures its own model.
            itemModel.SelectCommand = new RelayCommand(() => 
            {
                OnSelectedFlag(itemModel);
            });
            flagItemList.Add(itemModel);

            if (itemModel.Selected)
            {
                currentFlagModel = itemModel;
            }
        }

        rewardGotSpan = new TimeSpan(0, 5, 0);

        // Time elapsed since the last claim decides the starting ad state. Example: with 3:20
        // elapsed, 1:40 remains and is shown as 01:40, and timer starts at 200 seconds so the bar
        // reads 1 - 200/300.
        var spendSpan = TimeUtility.Now() - PlayerCharacter.Instance.PlayerMsg.LastRewardTime;

        if (spendSpan >= rewardGotSpan)
        {
            AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.Reward);
            if (!AdvertisementManager.Instance.IsRewardVideoAvailable(adData.AdSceneID))
            {
                CurrentAdState = AdState.Invalid;
                return;
            }

            CurrentAdState = AdState.Valid;
        }
        else
        {
            CurrentAdState = AdState.CountDown;
            timer = (float)spendSpan.TotalSeconds;

            TimeSpan remainSpan = rewardGotSpan - spendSpan;
            AdRemainTime = string.Format("{0:00}:{1:00}", remainSpan.Minutes, remainSpan.Seconds);

            // The coroutine handle is kept so a later claim or the finished countdown can stop it.
            timeTickTask = StartCoroutine(DoTimeTick());
        }
    }

    void OnOpenFlags()
    {
        // Toggles the window; only opening it also shows the pause-game category ad, whose result
        // is ignored.
        if (OpenFlagWindow)
        {
            OpenFlagWindow = false;
        }
        else
        {
            OpenFlagWindow = true;

            AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.PauseGame);
            AdvertisementManager.Instance.Show(adData.AdSceneID, adData.ItemAdsType, (result) =>
            {
            });
        }
    }

    void OnSelectedFlag(FlagItemModel model)
    {
        CurrentFlagIcon = model.IconName;
        ClientService.Instance.ServerService.ChangePlayerFlag(model.IconName);

        // Deselects the previous model so the old item no longer shows as selected.
        if(currentFlagModel != null)
        {
            currentFlagModel.Selected = false;
        }

        currentFlagModel = model;
        model.Selected = true;

        AnalyticsManager.Instance.SendEvent("ChangeFlag");

        AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.ChangeFlag);
        // The ChangeFlag ad shows only when its reward video is available; the flag change stands
        // either way.
        if (!AdvertisementManager.Instance.IsRewardVideoAvailable(adData.AdSceneID))
        {
            return;
        }

        AdvertisementManager.Instance.Show(adData.AdSceneID, adData.ItemAdsType, (result) =>
        {
        });
    }

    /// <summary>
    /// 开始计时
    /// </summary>
    /// <returns></returns>
    IEnumerator DoTimeTick()
    {
        while (true)
        {
            // Realtime waiting ticks once a second even with Time.timeScale at 0.
            yield return new WaitForSecondsRealtime(1);

            // Recomputed from the stored claim time on each tick rather than counted down, so a
            // late tick doesn't make the display drift.
            var spendSpan = TimeUtility.Now() - PlayerCharacter.Instance.PlayerMsg.LastRewardTime;
            if (spendSpan >= rewardGotSpan)
            {
                // The coroutine stops itself once the five minutes have passed.
                StopCoroutine(timeTickTask);

                AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.Reward);
                if (!AdvertisementManager.Instance.IsRewardVideoAvailable(adData.AdSceneID))
                {
                    CurrentAdState = AdState.Invalid;
                    yield return null;
                }

                CurrentAdState = AdState.Valid;
            }
            else
            {
                CurrentAdState = AdState.CountDown;

                TimeSpan remainSpan = rewardGotSpan - spendSpan;
                AdRemainTime = string.Format("{0:00}:{1:00}", remainSpan.Minutes, remainSpan.Seconds);
            }
        }
    }

    void Instance_ReplyClaimNormalRewardEvent(int args, InventoryResult result)
    {
        // A successful claim starts a fresh five-minute countdown; any running tick coroutine is
        // stopped first so only one updates the text.
        if (result == InventoryResult.Success)
        {
            CurrentAdState = AdState.CountDown;
            if (timeTickTask != null)
            {
                StopCoroutine(timeTickTask);
                timeTickTask = null;
            }
            timeTickTask = StartCoroutine(DoTimeTick());

            timer = 0;
            // Matches rewardGotSpan until the first tick recomputes it.
            AdRemainTime = "05:00";
        }
    }

    void ViewRewardAd()
    {
        // Only a Valid state may start the ad; setting None right after blocks repeated taps while
        // it plays, and an ad that can't be shown or isn't finished gives Valid back.
        if(currentAdState != AdState.Valid)
        {
            return;
        }

        timer = 0;
        CurrentAdState = AdState.None;

        AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.Reward);
        if (!AdvertisementManager.Instance.IsRewardVideoAvailable(adData.AdSceneID))
        {
            CurrentAdState = AdState.Valid;
            return;
        }

        AdvertisementManager.Instance.Show(adData.AdSceneID, adData.ItemAdsType, (result) =>
        {
            // A finished ad leaves the state at None, and Instance_ReplyClaimNormalRewardEvent
            // moves it to CountDown when the server confirms the claim; any other result makes the
            // ad available again.
            switch (result)
            {
                case AdsResult.ADS_FINISHED:
                    AnalyticsManager.Instance.SendEvent("MainMenuRewardAD");

                    FlyTrigger.Invoke(true);
                    {
                        ClientService.Instance.ServerService.ClaimNormalReward(viewAdReward);
                        LocalServerService.Instance.objectiveManager.PostEvent(KPIType.ViewRewardVideo, 1);
                    }
                    break;

                default:
                    CurrentAdState = AdState.Valid;
                    break;
            }
        });
    }

    void LoadGameSceneData()
    {
        gameSceneList = new ObservableList<GameSceneItemModel>();
        // Builds one model per entry in the game data's scene dictionary.
        foreach(var sceneInfo in GameDataSet.Instance.gameSceneDataDictionary)
        {
            GameSceneItemModel model = new GameSceneItemModel(sceneInfo.Value);

            gameSceneList.Add(model);
        }
    }


    void LoadPlayerData()
    {
        isLastTimeAscendExp = false;

        float levelExp = 0;

        Dictionary<int, PlayerLevelData> playerLevelList = GameDataSet.Instance.playerLevelDataDictionary;


        // Walks the level table in the dictionary's enumeration order, subtracting each level's
        // requirement until one exceeds what is left. Example: with levels 1 and 2 needing 100 and
        // 200 and a total of 250, level 1 leaves 150, then 150 < 200 stops at level 2 with
        // progress 150/200 = 0.75.
        float remainExp = PlayerCharacter.Instance.TotalExp;

        // If the total covers every level, level ends as the last key and levelExp stays 0; an
        // empty table leaves level at 0.
        int level = 0;
        foreach (var info in playerLevelList)
        {
            int currentLevelExp = info.Value.Experience;

            level = info.Key;
            if (remainExp < currentLevelExp)
            {
                levelExp = currentLevelExp;
                break;
            }
            else
            {
                remainExp -= info.Value.Experience;
            }
        }

        PlayerRankInfoRecord record = RewardGetter.Instance.rankInfoRecord;
        if (record == null)
        {
            // Experience past the last level in the table shows a full bar.
            ExpProgress = levelExp > 0 ? remainExp / levelExp : 1;
        }
        else
        {
            // With a reward record, the bar is rebuilt from the player's current level values
            // instead of from the walk above.
            ParticleController.Instance.PlayGoldFx();

            ExpProgress = PlayerCharacter.Instance.PlayerMsg.CurrentLevelExp / PlayerCharacter.Instance.NextLevelExp;

            // Experience reward converted into a fraction of the next level's requirement.
            aimAscend = RewardGetter.Instance.rankInfoRecord.rankExpReward / PlayerCharacter.Instance.NextLevelExp;

            // Swaps the values so the bar starts lowered by the reward and aimAscend holds the
            // real progress. Example: progress 0.6 with a reward worth 0.2 starts the bar at 0.4
            // with a target of 0.6.
            float targetProgress = ExpProgress;
            ExpProgress -= aimAscend;
            aimAscend = targetProgress;
        }

        UpdatePlayerIcon(level);

        if (PlayerCharacter.Instance.PlayerName != null)
        {
            // Assigned to the field, so an existing name is neither length-checked nor sent to the
            // server.
            playerName = PlayerCharacter.Instance.PlayerName;
        }
        else
        {
            PlayerName = PlayerCharacter.Instance.GetRandomName();
            ClientService.Instance.ServerService.SetUsername(PlayerName);
        }
    }

    /// <summary>
    /// 更新玩家图标
    /// </summary>
    /// <param name="figureLevel"></param>
    void UpdatePlayerIcon(int figureLevel)
    {
        // Level 4 gives 4 % 3 = 1 and (4 - 1) / 3 = 1, so one star with ICON_dengji_02; level 3
        // gives three stars with ICON_dengji_01. For level 0, C# truncates -1 / 3 to 0. Tiers
        // above 4, from level 16 up, match no case and keep the previous icon.
        int levelStar = figureLevel % 3;

        int figureTier = (figureLevel - 1) / 3;

        switch (levelStar)
        {
            case 0:
                CurrentLevelState = LevelState.ThreeStar;
                break;
            case 1:
                CurrentLevelState = LevelState.OneStar;
                break;
            case 2:
                CurrentLevelState = LevelState.TwoStar;
                break;
        }

        switch (figureTier)
        {
            case 0:
                PlayerIcon = "ICON_dengji_01";
                break;
            case 1:
                PlayerIcon = "ICON_dengji_02";
                break;
            case 2:
                PlayerIcon = "ICON_dengji_03";
                break;
            case 3:
                PlayerIcon = "ICON_dengji_04";
                break;
            case 4:
                PlayerIcon = "ICON_dengji_05";
                break;
        }
    }

    void OnClickSettingButton()
    {
        ScreenManagerEx.Instance.OpenPanel("SettingMessageBox");
    }

    void OnCloseSettingButton()
    {
        ScreenManagerEx.Instance.ClosePanel("SettingMessageBox");
    }

    private void SetGameAssetsCollectionView(Gravity.DataBinding.ICollectionView value)
    {
    }

    void ExpAscendEffect()
    {
        if (isLastTimeAscendExp)
        {
            return;
        }

        // Stops once within 0.01 of the target and plays the experience effect a single time.
        if (aimAscend - ExpProgress < 0.01f)
        {
            ParticleController.Instance.PlayExpFx();
            isLastTimeAscendExp = true;
            return;
        }

        // Each frame covers a share of the remaining gap, scaled by deltaTime times 4, so the bar
        // slows as it nears the target.
        ExpProgress = Mathf.Lerp(ExpProgress, aimAscend,Time.deltaTime * 4);
    }

    void GameExit()
    {
        // Set before the platform is asked, so its answer can clear it.
        pressEscapeKey = true;
        OpenExitGameAd();
        ServiceProviderManager.Instance.ExitGame();
    }

    void OnGameExitComplete(bool isExit)
    {
        if (isExit)
        {
            Application.Quit();
        }

        // When the player stays, the flag is cleared so Escape works again.
        pressEscapeKey = false;
    }

    void OnShowGameExitComplete()
    {
        pressEscapeKey = false;
        // Here the platform asks for the in-game confirmation instead, and only a Yes result
        // quits.
        MessageBoxManager.MessageBoxArgs messageArgs = new MessageBoxManager.MessageBoxArgs();
        messageArgs.resultCallback = (result) =>
        {
            if (result == MessageBoxResult.Yes)
            {
                Application.Quit();
            }
        };

        MessageBoxManager.Instance.Open("ExitMessagebox", messageArgs);
    }

    void OpenExitGameAd()
    {
        WBServiceProvider wb = WBServiceProvider.Instance;
        AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.ExitGame);

        // Called before GameExit requests the exit, so this ad is opened first.
        wb.OpenAds(adData.AdSceneID);
    }

    void OpenBanner()
    {
        // bannerOpen makes repeated OpenBanner and CloseBanner calls no-ops, since both Start and
        // the state callbacks call them.
        if (bannerOpen)
        {
            return;
        }

        bannerOpen = true;

        AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.MainMenuBanner);
        wbProvider.OpenAds(adData.AdSceneID);
    }

    void CloseBanner()
    {
        if (!bannerOpen)
        {
            return;
        }

        bannerOpen = false;

        // wbProvider is null until Start runs; the flag is cleared even then.
        if (wbProvider != null)
        {
            AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.MainMenuBanner);
            wbProvider.CloseAds(adData.AdSceneID);
        }
    }
}
