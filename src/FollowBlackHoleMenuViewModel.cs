/*
 * Holds the player's name, level, icon background name and icon index as bindable properties, and
 * each setter passes its property name to SetProperty. Awake sets the static instance, so Instance
 * works before Start registers the object with BindingManager; OnDestroy unregisters it, and
 * OnDisable clears the instance.
 */
using Gravity.DataBinding;
using UnityEngine;

/// <summary>
/// View model for the tag that follows the player's hole, registered with the binding manager under
/// "FollowBlackHoleMenuViewModel".
/// </summary>
public class FollowBlackHoleMenuViewModel : BindableMonoBehaviour
{
    const string BindName = "FollowBlackHoleMenuViewModel";

    string playerName;
    int level;
    string iconBgName;
    int iconIndex;

    public string PlayerName
    {
        get { return playerName; }
        set { SetProperty(ref playerName, value, "PlayerName"); }
    }

    public int Level
    {
        get { return level; }
        set { SetProperty(ref level, value, "Level"); }
    }

    public string IconBgName
    {
        get { return iconBgName; }
        set { SetProperty(ref iconBgName, value, "IconBgName"); }
    }

    public int IconIndex
    {
        get { return iconIndex; }
        set { SetProperty(ref iconIndex, value, "IconIndex"); }
    }

    static FollowBlackHoleMenuViewModel instance;
    public static FollowBlackHoleMenuViewModel Instance
    {
        get
        {
            // Falls back to searching the scene when Awake has not run or OnDisable has cleared
            // the field; it stays null, with a log, if no such object exists.
            if (!instance)
            {
                instance = FindObjectOfType(typeof(FollowBlackHoleMenuViewModel)) as FollowBlackHoleMenuViewModel;
                if (!instance)
                    Debug.Log("Can not find FollowBlackHoleMenuViewModel instance");
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    void OnDisable()
    {
        instance = null;
    }

    void Start()
    {
        BindingManager.Instance.AddSource(this, BindName);
    }

    void OnDestroy()
    {
        BindingManager.Instance.RemoveSource(this);
    }

    /// <summary>
    /// Sets all four properties in turn, so each one goes through its own SetProperty call.
    /// </summary>
    public void AddPlayerBlackHoleInfo(string name, int playerLevel, string iconBg, int icon)
    {
        PlayerName = name;
        Level = playerLevel;
        IconBgName = iconBg;
        IconIndex = icon;
    }
}
