/*
 * Drives the in-game HUD through data binding. Start registers this object as the source named by
 * BindName, and gameplay code reaches it through the static Instance to call the Show, Hide and
 * Update methods. MenuSwitcher picks which overlay is visible, and each overlay's Hide method
 * stops its particle and resets MenuSwitcher to None. The death, ready and alarm countdown setters
 * restart a particle only when the value changes, so sending the same second again does not replay
 * it. Pausing sets Time.timeScale to 0 and hides uiCamera; continuing or returning to the main
 * menu sets it back to 1. A banner ad is opened in Start and closed when the player leaves for the
 * main menu or reaches settlement.
 */
using Gravity.Common.MessageBox;
using Gravity.DataBinding;
using Gravity.FileSystem;
using Gravity.Platform;
using Gravity.Platform.Android;
using Gravity.ColorRoad;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameMenuViewModel : BindableMonoBehaviour
{
    const string BindName = "GameMenuViewModel";

    /// <summary>
    /// Pads minutes and seconds to at least two digits: minute 3, second 7 gives 03:07, while 125
    /// minutes stays 125.
    /// </summary>
    const string TimeFormat = "{0:00}:{1:00}";

    public GameObject uiCamera;
    int eatCount;

    string roundTime;

    int deathTime;

    string killerName;

    int readyTime;

    bool isReady;

    string alarmTime;

    MenuSwitch menuSwitcher;

    WBServiceProvider wbProvider;

    /// <summary>
    /// UpdateRoundTime reuses this builder on every call instead of creating a new one each tick.
    /// </summary>
    StringBuilder timerBuilder = new StringBuilder();

    public bool IsReady
    {
        get { return isReady; }
        set { SetProperty(ref isReady, value, "IsReady"); }
    }

    public MenuSwitch MenuSwitcher
    {
        get { return menuSwitcher; }
        set { SetProperty(ref menuSwitcher, value, "MenuSwitcher"); }
    }

    public int EatCount
    {
        get { return eatCount; }
        set { SetProperty(ref eatCount, value, "EatCount"); }
    }

    public string RoundTime
    {
        get { return roundTime; }
        set { SetProperty(ref roundTime, value, "RoundTime"); }
    }

    public int DeathTime
    {
        get { return deathTime; }
        set
        {
            // SetProperty's result gates the particle, so it restarts only when the second
            // actually changes; Stop before Play rewinds a burst that is still playing.
            if (SetProperty(ref deathTime, value, "DeathTime"))
            {
                deathParticle.Stop();
                deathParticle.Play();
            }
        }
    }

    public string KillerName
    {
        get { return killerName; }
        set { SetProperty(ref killerName, value, "KillerName"); }
    }

    [SerializeField]
    public ParticleSystem readyParticle;

    [SerializeField]
    public ParticleSystem deathParticle;

    [SerializeField]
    public ParticleSystem alarmParticle;

    public int ReadyTime
    {
        get { return readyTime; }
        set
        {
            // Uses the same change-only restart as DeathTime, here for the ready countdown
            // particle.
            if (SetProperty(ref readyTime, value, "ReadyTime"))
            {
                readyParticle.Stop();
                readyParticle.Play();
            }
        }
    }

    public string AlarmTime
    {
        get { return alarmTime; }
        set
        {
            // The whole text is compared, so calling ShowAlarmTimeMenu twice with the same second
            // restarts the particle once.
            if (SetProperty(ref alarmTime, value, "AlarmTime"))
            {
                alarmParticle.Stop();
                alarmParticle.Play();
            }
        }
    }

    public ICommand PauseGame
    {
        get;
        private set;
    }

    public ICommand Continue
    {
        get;
        private set;
    }

    public ICommand BackMainMenu
    {
        get;
        private set;
    }

    static GameMenuViewModel instance;
    public static GameMenuViewModel Instance
    {
        get
        {
            // Unity's overloaded bool test treats a destroyed object as missing, so a stale
            // reference is looked up again; if the scene has no instance, the getter logs and
            // returns null.
            if (!instance)
            {
                instance = FindObjectOfType(typeof(GameMenuViewModel)) as GameMenuViewModel;

                if (!instance)
                {
                    Debug.Log("Can not find GameMenuViewModel instance");
                }
            }

            return instance;
        }
    }

    void Awake()
    {
        // Setting this in Awake lets other objects find it in their Start without the scene
        // search.
        instance = this;
    }

    void Start()
    {
        wbProvider = WBServiceProvider.Instance;

        // Written to the field directly, so the reset to 0 raises no change notification.
        eatCount = 0;

        PauseGame = new RelayCommand(EnterPauseMenu);

        Continue = new RelayCommand(ContinueGame);

        BackMainMenu = new RelayCommand(ReturnHomeTown);

        // The commands are assigned before registration; OnDestroy removes the same source.
        BindingManager.Instance.AddSource(this, BindName);

        // OpenBanner needs wbProvider, which is assigned at the top of Start.
        OpenBanner();
    }

    void OnDisable()
    {
        // Clearing the static reference makes Instance search again rather than return a disabled
        // view model.
        instance = null;
    }

    void OnDestroy()
    {
        BindingManager.Instance.RemoveSource(this);
    }

    void EnterPauseMenu()
    {
        // Hides the HUD camera and freezes scaled time before opening the pause box; ContinueGame
        // undoes these steps in reverse order.
        uiCamera.SetActive(false);

        Time.timeScale = 0;

        MessageBoxManager.Instance.Open("PauseMessageBox", new MessageBoxManager.MessageBoxArgs());

        // The ad result is ignored; the pause box stays open whatever the ad returns.
        AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.PauseGame);
        AdvertisementManager.Instance.Show(adData.AdSceneID, adData.ItemAdsType, (result)=> 
        {
        });
    }

    void ContinueGame()
    {
        Time.timeScale = 1;

        uiCamera.SetActive(true);

        MessageBoxManager.Instance.CloseCurrentMessagebox(true);
    }

    void ReturnHomeTown()
    {
        // Called from the pause box too, so time is resumed or the next scene would stay frozen.
        Time.timeScale = 1;
        CloseBanner();
        SceneLoaderManager.LoadScene("MainMenu");
    }

    public void AddEatCount()
    {
        // Goes through the property so the increment raises a change notification, unlike the
        // reset in Start.
        EatCount = eatCount + 1;
    }

    public void UpdateRoundTime(int minute, int second)
    {
        // Clears the shared builder before formatting, so minute 2, second 5 produce 02:05 with no
        // leftover text.
        timerBuilder.Remove(0, timerBuilder.Length);

        timerBuilder.AppendFormat(TimeFormat, minute, second);

        RoundTime = timerBuilder.ToString();
    }

    public void ShowDeathMenu(string name)
    {
        MenuSwitcher = MenuSwitch.DeathMenu;
        // Wraps the killer's name in a red rich-text color tag ahead of the fixed message text.
        KillerName = string.Format("<color=red>{0}</color>吞食了你", name);
        // The HUD camera stays off while the death menu shows; HideDeathMenu turns it back on.
        uiCamera.SetActive(false);
    }

    public void UpdateDeathTime(int second)
    {
        DeathTime = second;
    }


    public void HideDeathMenu()
    {
        // Stops the countdown particle so it doesn't keep playing after the menu closes.
        deathParticle.Stop();
        MenuSwitcher = MenuSwitch.None;
        uiCamera.SetActive(true);
    }

    public void ShowGamingMenu()
    {
    }

    public void ShowReadyMenu()
    {
        MenuSwitcher = MenuSwitch.ReadyMenu;
    }

    public void UpdateReadyTime(int second)
    {
        ReadyTime = second;
    }

    public void HideReadyMenu()
    {
        readyParticle.Stop();
        MenuSwitcher = MenuSwitch.None;
    }

    public void ShowAlarmTimeMenu(int second)
    {
        // The text is set before the overlay switch, so the alarm menu opens already showing the
        // new count.
        AlarmTime = second.ToString() + "秒倒计时";
        MenuSwitcher = MenuSwitch.AlarmMenu;
    }

    public void HideAlarmTimeMenu()
    {
        alarmParticle.Stop();
        MenuSwitcher = MenuSwitch.None;
    }

    public void ShowSettlementMenu()
    {
        MenuSwitcher = MenuSwitch.GameOverMenu;
        CloseBanner();
        // The argument true selects the LevelFailed ad category here.
        OpenLevelAd(true);
    }

    public void ShowWinnerEffect()
    {
        MenuSwitcher = MenuSwitch.WinnerEffect;
    }

    void OpenBanner()
    {
        AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.MainMenuBanner);
        wbProvider.OpenAds(adData.AdSceneID);
    }

    void CloseBanner()
    {
        // wbProvider is assigned only in Start, so a close before Start skips the ad call.
        if (wbProvider != null)
        {
            AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.MainMenuBanner);
            wbProvider.CloseAds(adData.AdSceneID);
        }
    }

    void OpenBackGameAd()
    {
        WBServiceProvider wb = WBServiceProvider.Instance;
        AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(AdCategory.BackGame);

        wb.OpenAds(adData.AdSceneID);
    }

    void OpenLevelAd(bool isFail)
    {
        WBServiceProvider wb = WBServiceProvider.Instance;
        // isFail chooses between the LevelFailed and LevelComplete ad entries.
        AdvertisementItem adData = GameDataSet.Instance.GetAdvertisementItemData(isFail ? AdCategory.LevelFailed : AdCategory.LevelComplete);

        wb.OpenAds(adData.AdSceneID);
    }
}
