using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A hole: registers with the level on start, takes the size and speed of its current level from
/// the hole table, and can die, revive and carry the medal.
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
        InitilizeLevelInfo();
    }

    protected virtual void OnUpdate()
    {
    }

    /// <summary>
    /// Picture, pipe and collider follow the current level's hole scale, e.g. scale 2 gives
    /// holeSize originalHoleSize * 2.
    /// </summary>
    protected virtual void InitilizeLevelInfo()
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
        LevelItemManager.Instance.DettachMedal(this);
    }

    public void ItemRevive()
    {
        isDead = false;
        InitilizeLevelInfo();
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
