/*
 * Sets up a round in Start. It loads names and the enemy table for the player's level, turns enemy
 * weights into cumulative probabilities, and spawns the player's hole followed by enemyCount robot
 * holes, each on a different spawn point. When a tornado prefab is set, it also drops batches of
 * tornadoes on a timer until roundTimer reports game over. Spawn points, names and avatars are
 * drawn without repetition: spawn points by swapping the pick to the shrinking tail of
 * createPositions, and names and avatars by removal from working lists. The player is created
 * first, so its name and avatar are removed before the robots draw theirs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Gravity.ColorRoad;
using Newtonsoft.Json;
using UnityEngine;

public class BlackHoleCreater : MonoBehaviour
{
    /// <summary>
    /// Tornadoes spawned in each batch.
    /// </summary>
    const int TornadoCount = 3;
    /// <summary>
    /// Radius around the origin, on x and z, within which tornadoes appear.
    /// </summary>
    const float TornadoSpawnRange = 130;
    public float tornadoSpawnTime;
    /// <summary>
    /// Height used for every spawned hole in place of the spawn point's own y.
    /// </summary>
    public float positionYRaise;
    public int enemyCount;
    public GameObject playerPrefab;
    public GameObject tornadoPrefab;

    public List<SpawnWeightConfig> enemySpawnConfig;
    public Transform[] createPositions;
    public RoundTimer roundTimer;
    public bool solo;

    private List<string> nameDataList;
    /// <summary>
    /// Spawn point chosen by the last GetRandomIndex call; both create methods read it.
    /// </summary>
    private Transform createPosition;
    private int Id;
    /// <summary>
    /// Last index of createPositions not yet used; entries after it have already been handed out.
    /// </summary>
    private int endIndex;

    private List<EnemyConfig> enemyPrefabs;

    //Avatar Spawn
    private List<string> validAvatarContainer;
    /// <summary>
    /// Working avatar pool that shrinks as avatars are drawn; validAvatarContainer keeps the full
    /// set minus the player's avatar for refills.
    /// </summary>
    private List<string> randomAvatarContainer;

    private void Start()
    {
        // Init runs before nameDataList is read; the names go into a new list, so drawing them
        // leaves GameDataSet's list as it was.
        GameDataSet.Instance.Init();
        var temp = GameDataSet.Instance.nameDataList;
        nameDataList = new List<string>();
        if (temp != null)
        {
            nameDataList.AddRange(temp);
        }

        // createPositions needs at least enemyCount + 1 entries, one for the player and one for
        // each robot.
        endIndex = createPositions.Length - 1;
        Id = 1;
        // Level 1 is used when there is no player message.
        var level = PlayerCharacter.Instance.PlayerMsg != null ? PlayerCharacter.Instance.PlayerMsg.Level : 1;
        // The first config whose inclusive range holds the level is used, so the configs need to
        // cover every level that can occur.
        var enemyConfig = enemySpawnConfig.Find(x => level >= x.levelMin && level <= x.levelMax).enemyConfig;
        enemyPrefabs = new List<EnemyConfig>();
        var wholeWeight = 0f;
        foreach (var config in enemyConfig)
        {
            enemyPrefabs.Add(config);
            wholeWeight += config.weight;
        }

        var lastProbability = 0f;
        foreach (var prefab in enemyPrefabs)
        {
            // Cumulative values: weights 1 and 3 give 0.25 and 1.0. CreateEnemies takes the first
            // entry whose value is at least its roll, so a roll of 0.6 picks the second.
            prefab.probability = lastProbability + prefab.weight / wholeWeight;
            lastProbability = prefab.probability;
        }
        validAvatarContainer = new List<string>();
        randomAvatarContainer = new List<string>();
        // Both lists start with every avatar; CreatePlayerBlackHole removes the player's.
        foreach (var avatar in GameDataSet.Instance.avatarDataDictionary)
        {
            validAvatarContainer.Add(avatar.Value.InGameAssetName);
            randomAvatarContainer.Add(avatar.Value.InGameAssetName);
        }
        CreatePlayerBlackHole(GetRandomIndex());
        CreateEnemies();

        if (tornadoPrefab != null)
        {
            StartCoroutine(SpawnTornado());
        }
    }

    private IEnumerator SpawnTornado()
    {
        while (true)
        {
            // Game over is checked before each wait.
            if (roundTimer.isGameOver)
                yield break;
            yield return new WaitForSeconds(tornadoSpawnTime);
            for (var i = 0; i < TornadoCount; i++)
            {
                // Tornadoes land at random points within 130 units of the origin on x and z, at
                // the first spawn point's height; startLevel is an integer from 1 to 9.
                var height = createPositions[0].position.y;
                var spawnPosition = UnityEngine.Random.insideUnitSphere * TornadoSpawnRange;
                spawnPosition.y = height;
                var instance = Instantiate(tornadoPrefab, spawnPosition, Quaternion.identity);
                var tornado = instance.GetComponent<Tornado>();
                tornado.startLevel = UnityEngine.Random.Range(1, 10);
            }

        }

    }

    string GetRandomAvatar()
    {
        // When the pool is empty it refills from the valid list, so an avatar repeats only after
        // all of them have been handed out.
        if (randomAvatarContainer.Count == 0)
        {
            randomAvatarContainer.AddRange(validAvatarContainer);
        }
        int randomIndex = UnityEngine.Random.Range(0, randomAvatarContainer.Count);
        string resultAvatar = randomAvatarContainer[randomIndex];
        randomAvatarContainer.RemoveAt(randomIndex);
        return resultAvatar;
    }

    public void CreateEnemies()
    {
        for (int i = 0; i < enemyCount; i++)
        {
            string playerName =
                GetRandomName();

            // The prefab is chosen by comparing this roll with the cumulative probabilities built
            // in Start.
            var probability = UnityEngine.Random.Range(0f, 1f);
            var prefab = enemyPrefabs.Find(x => probability <= x.probability).prefab;
            CreateEnemyBlackHole(GetRandomIndex(), prefab, playerName);
            // Each robot gets a score entry with the same starting values as the player.
            ScoreViewModel.Instance.AddBlackHoleInfo(playerName, 1, 0, 1);
        }
    }

    void CreatePlayerBlackHole(int index)
    {
        // The position comes from the createPosition just set by GetRandomIndex, at height
        // positionYRaise.
        var temp = createPosition.position;
        Vector3 pos = new Vector3(temp.x, positionYRaise, temp.z);
        var obj = Instantiate(playerPrefab, pos, Quaternion.identity);
        var player = obj.GetComponent<PlayerController>();
        player.playerName = PlayerCharacter.Instance.PlayerName;
        var avatarData = GameDataSet.Instance.GetAvatarData(PlayerCharacter.Instance.CurrentAvatar);
        // Removing the player's avatar from both pools keeps robots from wearing it.
        validAvatarContainer.Remove(avatarData.InGameAssetName);
        randomAvatarContainer.Remove(avatarData.InGameAssetName);
        player.InstantiateBlackHoleAvatar(avatarData);
        player.isPlayer = true;
        roundTimer.uiCamera = player.uiCamera;
        GameMenuViewModel.Instance.uiCamera = player.uiCamera;
        if (!solo)
        {
            // In solo mode the enemy position monitor gets no center target.
            EnemyPositionMonitor.Instance.centerTarget = player.transform;
        }
        // The starting facing is random, in 90-degree steps.
        int quarterTurns = UnityEngine.Random.Range(0, 4);
        player.transform.rotation = Quaternion.Euler(0f, quarterTurns * 90, 0);
        ScoreViewModel.Instance.SetPlayerInfo(PlayerCharacter.Instance.PlayerName, 1, 0);
        ScoreViewModel.Instance.AddBlackHoleInfo(
            PlayerCharacter.Instance.PlayerName, 1, 0, 1);
        FollowBlackHoleMenuViewModel.Instance.AddPlayerBlackHoleInfo(
            PlayerCharacter.Instance.PlayerName,
            PlayerCharacter.Instance.Level,
            GetIconBgName(), GetIconIndex());
        // Removes the player's name so that no robot shares it.
        var removeIndex = nameDataList.IndexOf(player.playerName);
        if (removeIndex != -1)
        {
            nameDataList.RemoveAt(removeIndex);
        }
        ScoreViewModel.Instance.player = player;
    }

    private string GetIconBgName(bool isPlayer = true)
    {
        if (!isPlayer)
        {
            return null;
        }
        // Levels fall into bands of three: 1-3 give 01 and 4-6 give 02, up to 13-15 giving 05.
        // Level 8 gives (8-1)/3 = 2, which is ICON_dengji_03; higher levels get null.
        switch ((PlayerCharacter.Instance.Level - 1) / 3)
        {
            case 0:
                return "ICON_dengji_01";
            case 1:
                return "ICON_dengji_02";
            case 2:
                return "ICON_dengji_03";
            case 3:
                return "ICON_dengji_04";
            case 4:
                return "ICON_dengji_05";
        }
        return null;
    }
    private int GetIconIndex(bool isPlayer = true)
    {
        if (!isPlayer)
            return -1;
        // Position within the band of three: level 8 gives 1.
        return (PlayerCharacter.Instance.Level - 1) % 3;
    }

    void CreateEnemyBlackHole(int index, GameObject prefab, string enemyName)
    {
        var temp = createPosition.position;
        Vector3 pos = new Vector3(temp.x, positionYRaise, temp.z);
        var obj = Instantiate(prefab, pos, Quaternion.identity);
        // The prefab needs a BaseRobot component.
        var enemy = obj.GetComponent<BaseRobot>();
        enemy.playerName = enemyName;
        enemy.InstantiateBlackHoleAvatar(GetRandomAvatar());
    }

    int GetRandomIndex()
    {
        // Swap-to-tail draw: with 5 points and endIndex 4, picking 1 swaps entries 1 and 4, stores
        // the picked point in createPosition, and leaves entries 0 to 3 for the next draw. This
        // reorders createPositions.
        int index = UnityEngine.Random.Range(0, endIndex + 1);
        var temp = createPositions[index];
        createPositions[index] = createPositions[endIndex];
        createPositions[endIndex] = temp;
        createPosition = temp;
        endIndex--;
        return index;
    }

    string GetRandomName()
    {
        // With no names left, every further robot is named Debug Name.
        if (nameDataList == null || nameDataList.Count == 0)
        {
            return "Debug Name";
        }
        var index = UnityEngine.Random.Range(0, nameDataList.Count);
        var result = nameDataList[index];
        nameDataList.RemoveAt(index);
        return result;
    }


    private void setAvatar()
    {

    }

    [Serializable]
    public class EnemyConfig
    {
        public GameObject prefab;
        public float weight;
        /// <summary>
        /// Cumulative probability computed in Start; being internal, it is not serialized by Unity.
        /// </summary>
        internal float probability;
    }

    [Serializable]
    public class SpawnWeightConfig
    {
        /// <summary>
        /// Inclusive level range.
        /// </summary>
        public int levelMin;
        public int levelMax;
        public EnemyConfig[] enemyConfig;
    }
}
