/*
 * Tracks every live item and hole in the level and drives the level-wide reactions to them. Items
 * register from ItemInfo.OnStart and unregister from Kill. These calls update solo progress, the
 * low-poly groups and the animator list, and in battle royale they queue dead items for revival.
 * Holes register by player name, which feeds the battle royale hole count and the medal for the
 * top hole. Awake chooses the mode from whichever view model is assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class LevelItemManager : MonoBehaviour {
    private const int MaxPlayerLevel = 10;
    public GameObject medal;
    public SoloGameViewModel soloGameVM;
    public BattleRoyaleViewModel royaleGameVM;

    /// <summary>
    /// Number of dead revivable items that wait before the oldest is revived; 0 or 1 revives each
    /// one at once.
    /// </summary>
    public int royaleReviveCount = 0;

    internal List<ItemInfo> elementContainer;
    internal List<PlayerController> holesContainer;
    internal List<int> removedIndex;

    private PlayerController topHole;
    private string topHoleName;
    private Dictionary<string, PlayerController> holeDictionary;
    /// <summary>
    /// Items grouped by nonzero lowPolyLevel, waiting for the player to reach that level.
    /// </summary>
    private Dictionary<int, List<ItemInfo>> optimizeContainer;
    private List<IAnimatedItem> manAnimators;
    /// <summary>
    /// Floats, so the progress division does not truncate.
    /// </summary>
    private float totalCount = 0.0f;
    private float eatenCount = 0.0f;

    private Queue<ItemInfo> royaleFreeQueue;

    private LevelMode levelMode;

    public LevelMode LevelMode { get { return levelMode; } }

    private static LevelItemManager instance;

    public static LevelItemManager Instance {
        get {
            if (!instance) {
                instance = FindObjectOfType(typeof(LevelItemManager)) as LevelItemManager;
                if (!instance)
                    Debug.Log("Can not find LevelItemManager instance");
            }
            return instance;
        }
    }

    void Awake() {
        instance = this;
        removedIndex = new List<int>();

        // Solo wins if both view models are set, and royaleFreeQueue exists only in battle royale.
        if (soloGameVM != null) {
            levelMode = LevelMode.Solo;
        } else if (royaleGameVM != null) {
            levelMode = LevelMode.BattleRoyale;
            royaleFreeQueue = new Queue<ItemInfo>();
        }
    }

    void OnDisable() {
        instance = null;
    }

    void UpdateProgress() {
        if (levelMode != LevelMode.Solo)
            return;

        // For example, 4 eaten of 10 registered gives 0.4; revived items register again and raise
        // totalCount too.
        float progress = eatenCount / totalCount;
        soloGameVM.UpdateProgress(progress);
    }

    public void RegisterElement(ItemInfo target) {
        totalCount++;

        // Containers are created on the first registration, so unregistering and level changes
        // need at least one item registered first.
        if (elementContainer == null) {
            manAnimators = new List<IAnimatedItem>();
            optimizeContainer = new Dictionary<int, List<ItemInfo>>();
            elementContainer = new List<ItemInfo>();
        }
        elementContainer.Add(target);

        if (target.lowPolyLevel != 0) {
            if (optimizeContainer.ContainsKey(target.lowPolyLevel)) {
                optimizeContainer[target.lowPolyLevel].Add(target);
            } else {
                optimizeContainer.Add(target.lowPolyLevel, new List<ItemInfo>() { target });
            }
        }

        if (target is IAnimatedItem animatedItem) {
            manAnimators.Add(animatedItem);
        }

        UpdateProgress();
    }

	public void UnregisterElement(ItemInfo target, Animator animator = null) {
		// Counted as eaten even for battle royale items that are revived below.
		eatenCount++;
		elementContainer.Remove (target);

		if (target is IAnimatedItem animatedItem) {
			manAnimators.Remove(animatedItem);
		}

        if (target.lowPolyLevel != 0 && optimizeContainer.ContainsKey(target.lowPolyLevel)) {
            optimizeContainer[target.lowPolyLevel].Remove(target);
            if (optimizeContainer[target.lowPolyLevel].Count == 0)
                optimizeContainer.Remove(target.lowPolyLevel);
        }

        UpdateProgress();

        if (levelMode == LevelMode.BattleRoyale && target.reviveInRoyaleMode) {
            royaleFreeQueue.Enqueue(target);

            // For example, with royaleReviveCount 3 the first two dead items wait, and the third
            // death revives the first, leaving two queued; the revived item can be the one being
            // killed.
            if (royaleFreeQueue.Count >= royaleReviveCount) {
                ItemInfo itemInfo = royaleFreeQueue.Dequeue();
                itemInfo.gameObject.SetActive(true);
                // OnStart re-registers the item, refreezes its physics and returns it to its start
                // pose.
                itemInfo.OnStart();
            }
        }
    }

    public void RegisterHole(PlayerController target) {
        // A name that UpdateTopHoleMedal stored before any hole existed is checked only here,
        // against the first hole to register.
        if (holesContainer == null) {
            holesContainer = new List<PlayerController>();
            holeDictionary = new Dictionary<string, PlayerController>();

            // 布置MedalItem之前，可能会有人的体积超过了方块的体积，在布置之前进行检查
            if (!string.IsNullOrEmpty(topHoleName) && target.playerName == topHoleName) {
                topHole = target;
                topHoleName = null;
                topHole.AttachMedal(medal);
            }
        }

        holesContainer.Add(target);
        // Add throws on a repeated playerName, so hole names must be unique.
        holeDictionary.Add(target.playerName, target);

        if (levelMode == LevelMode.BattleRoyale)
            royaleGameVM.HoleCount = holesContainer.Count;
    }

    public void UnregisterHole(PlayerController target) {
        holesContainer.Remove(target);
        holeDictionary.Remove(target.playerName);

        if (levelMode == LevelMode.BattleRoyale)
            royaleGameVM.HoleCount = holesContainer.Count;
    }

    public void RemoveUnusedItem() {
		// Indices are removed from the last down, so no removal shifts the ones still to come; the
		// list must be ordered for this.
		for(int j = removedIndex.Count - 1; j >= 0; j--){
			elementContainer.RemoveAt(removedIndex[j]);
		}
	}

    public void OnPlayerLevelChange(int level) {
        // At MaxPlayerLevel every tracked animator is switched off and the list is emptied; items
        // registered later are still added.
        if (level == MaxPlayerLevel) {
            foreach (var obj in manAnimators) {
                if (obj == null || obj.CurrentAnimator == null)
                    continue;

                obj.CurrentAnimator.enabled = false;
            }
            manAnimators.Clear();
        }

        // Each level's group is converted once and then removed, so a repeated level does nothing.
        if (!optimizeContainer.ContainsKey(level))
            return;

        var list = optimizeContainer[level];
        for (int i = 0; i < list.Count; i++) {
            var target = list[i];
            target.Change2NormalMaterial();
        }
        list.Clear();
        optimizeContainer.Remove(level);
    }

    public void UpdateTopHoleMedal(string playerName) {
        if (levelMode == LevelMode.Solo)
            return;

        // No hole has registered yet, so the name is kept for RegisterHole to apply.
        if (holeDictionary == null) {
            topHoleName = playerName;
            return;
        }

        // The name must already be registered, or the lookup throws.
        var newHole = holeDictionary[playerName];
        // Returning early avoids reattaching the medal to the hole that already holds it.
        if (newHole == topHole)
            return;

        topHole = newHole;
        topHole.AttachMedal(medal);
    }

    public void DetachMedal(PlayerController hole) {
        if (topHole != hole)
            return;

        // The medal stays under the manager until UpdateTopHoleMedal picks a new top hole.
        medal.transform.SetParent(transform);
        topHole = null;
    }
}
