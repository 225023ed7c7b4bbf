using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A hole: registers with the level on start, takes the size and speed of its current level from
/// the hole table, swallows the items and smaller holes it touches, gains their experience and
/// grows, and can die, revive and carry the medal. The player's hole follows the input axes.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public string playerName;
    public bool isPlayer;
    public bool isDead;
    public int currentLevel = 1;
    public float holeSize;
    public float originalHoleSize = 1;
    public float moveSpeed;
    public HoleData holeItemData;
    //玩家被吞食后复活的倒计时
    public int reviveTime = 4;
    //本局得到的经验
    public int score;
    //升到下一级已有的经验
    protected int experience;
    //本局吞食的黑洞
    private List<string> killNames = new List<string>();
    private bool royaleStatisticShown;

    public Image expImage;
    public ParticleSystem levelUpEffect;
    public GameObject blackHolePic;
    public GameObject pipe;
    public GameObject directionFlag;
    public GameObject avatarObj;
    public GameObject uiCamera;
    public SphereCollider holeCollider;

    public bool IsDead
    {
        get { return isDead; }
    }

    public float HoleSize
    {
        get { return holeSize; }
    }

    void Start()
    {
        OnStart();
    }

    void Update()
    {
        OnUpdate();
    }

    protected virtual void OnStart()
    {
        LevelItemManager.Instance.RegisterHole(this);
        InitializeLevelInfo();
    }

    /// <summary>
    /// The player's hole, while alive, moves by the axes at moveSpeed within the arena, facing
    /// where it goes.
    /// </summary>
    protected virtual void OnUpdate()
    {
        if (!isPlayer || isDead)
            return;

        Vector3 dir = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        if (dir.sqrMagnitude == 0)
            return;

        Vector3 targetPos = transform.position + dir * (moveSpeed * Time.deltaTime);
        targetPos.x = Mathf.Clamp(targetPos.x, -142, 142);
        targetPos.z = Mathf.Clamp(targetPos.z, -142, 142);
        transform.position = targetPos;
        transform.forward = dir;
    }

    /// <summary>
    /// An item at or below this level that starts falling is swallowed; a smaller live hole is
    /// swallowed and dies.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (isDead)
            return;

        IItemsDataInfo item;
        if (ItemsDataInfoGetter.Instance.itemsDataInfoDictionary.TryGetValue(other, out item))
        {
            if (item.GetItemLevel() <= currentLevel && item.StartFallDown(gameObject.layer))
            {
                AddExperience(item.GetRewardExp());
                if (isPlayer)
                    GameMenuViewModel.Instance.AddEatCount();
            }
            return;
        }

        PlayerController prey = other.GetComponent<PlayerController>();
        if (prey == null || prey.isDead || prey.HoleSize >= holeSize)
            return;

        AddExperience(GameDataSet.Instance.GetHoleData(prey.currentLevel).Experience);
        killNames.Add(prey.playerName);
        prey.ItemDie();

        LevelItemManager levelItemManager = LevelItemManager.Instance;
        if (levelItemManager.LevelMode != LevelMode.BattleRoyale)
        {
            if (prey.isPlayer)
                prey.StartCoroutine(prey.DeathCountDown(playerName));
            return;
        }

        BattleRoyaleViewModel.Instance.ShowKillInfo(playerName, prey.playerName);
        if (prey.isPlayer)
        {
            // 玩家不再复活，排名是还剩下的黑洞数
            prey.EnterRoyaleStatistic();
            levelItemManager.UnregisterHole(prey);
        }
        ScoreViewModel.Instance.RemoveBlackHoleInfo(prey.playerName);

        PlayerController player = ScoreViewModel.Instance.player;
        if (levelItemManager.holesContainer.Count == 1 && levelItemManager.holesContainer[0] == player)
        {
            GameMenuViewModel.Instance.ShowWinnerEffect();
            player.EnterRoyaleStatistic(1);
        }
    }

    void OnTriggerExit(Collider other)
    {
        IItemsDataInfo item;
        if (ItemsDataInfoGetter.Instance.itemsDataInfoDictionary.TryGetValue(other, out item))
            item.StopFallDown(gameObject.layer);
    }

    /// <summary>
    /// Experience fills the level's need (HoleData.Experience) and levels the hole up, to the top
    /// level at most; the score board then ranks the holes.
    /// </summary>
    void AddExperience(int exp)
    {
        score += exp;
        experience += exp;
        while (experience >= holeItemData.Experience && GameDataSet.Instance.holeDataDictionary.ContainsKey(currentLevel + 1))
        {
            experience -= holeItemData.Experience;
            LevelUp();
        }
        expImage.fillAmount = (float)experience / holeItemData.Experience;
        ScoreViewModel.Instance.UpdateBlackHoleInfo(playerName, currentLevel, score);
    }

    /// <summary>
    /// Picture, pipe and collider grow by the new level's hole scale over the old one, so a robot
    /// keeps its 0.67.
    /// </summary>
    void LevelUp()
    {
        currentLevel++;
        HoleData nextData = GameDataSet.Instance.GetHoleData(currentLevel);
        float grow = nextData.HoleScale / holeItemData.HoleScale;
        holeItemData = nextData;
        blackHolePic.transform.localScale = blackHolePic.transform.localScale * grow;
        pipe.transform.localScale = pipe.transform.localScale * grow;
        holeSize *= grow;
        holeCollider.radius = holeSize;
        moveSpeed = holeItemData.MoveSpeed;
        levelUpEffect.Play();

        if (isPlayer)
            LevelItemManager.Instance.OnPlayerLevelChange(currentLevel);
    }

    /// <summary>
    /// The player swallowed in the city or solo mode: the death menu counts reviveTime seconds
    /// down, then the hole comes back.
    /// </summary>
    IEnumerator DeathCountDown(string killerName)
    {
        GameMenuViewModel.Instance.ShowDeathMenu(killerName);
        for (int second = reviveTime; second > 0; second--)
        {
            GameMenuViewModel.Instance.UpdateDeathTime(second);
            yield return new WaitForSeconds(1);
        }
        GameMenuViewModel.Instance.HideDeathMenu();
        ItemRevive();
    }

    /// <summary>
    /// The player's battle royale result, once a match: the holes it swallowed, and the rank
    /// (0: the holes left).
    /// </summary>
    public void EnterRoyaleStatistic(int rank = 0)
    {
        if (royaleStatisticShown)
            return;
        royaleStatisticShown = true;
        BattleRoyaleViewModel.Instance.OnEnterRoyaleStatistic(string.Join(", ", killNames), rank);
    }

    /// <summary>
    /// Picture, pipe and collider follow the current level's hole scale, e.g. scale 2 gives
    /// holeSize originalHoleSize * 2.
    /// </summary>
    protected virtual void InitializeLevelInfo()
    {
        holeItemData = GameDataSet.Instance.GetHoleData(currentLevel);
        blackHolePic.transform.localScale = holeItemData.HoleScale * Vector3.one;
        pipe.transform.localScale = blackHolePic.transform.localScale;
        holeSize = originalHoleSize * holeItemData.HoleScale;
        holeCollider.radius = holeSize;
        moveSpeed = holeItemData.MoveSpeed;
    }

    public int GetItemLevel()
    {
        return currentLevel;
    }

    public virtual void ItemDie()
    {
        isDead = true;
        LevelItemManager.Instance.DetachMedal(this);
    }

    public void ItemRevive()
    {
        isDead = false;
        InitializeLevelInfo();
    }

    public void AttachMedal(GameObject medal)
    {
        medal.transform.SetParent(transform);
        medal.transform.localPosition = Vector3.zero;
    }

    public void InstantiateBlackHoleAvatar(AvatarData avatarData)
    {
        InstantiateBlackHoleAvatar(avatarData.InGameAssetName);
    }

    public void InstantiateBlackHoleAvatar(string assetName)
    {
        var avatarPrefabs = Resources.Load<GameObject>("BlackHoles/BlackHole/" + assetName);
        GameObject avatarPrefab = Instantiate(avatarPrefabs);
        avatarPrefab.transform.SetParent(avatarObj.transform);
        avatarPrefab.transform.localPosition = Vector3.zero;
        avatarPrefab.transform.localScale = Vector3.one;
    }
}
