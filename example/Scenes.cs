/*
 * Builds every scene's objects in code and registers each builder with Engine under the scene's
 * name, so Register must run before a scene is loaded by that name. The main menu gets its view
 * model, flag list and reward effects, then pushes the MainMenu screen state. Each level gets its
 * managers, view models and round timer, a kill zone, a grid of items, a road with pedestrians,
 * and a hole spawner whose enemies depend on the mode. The helpers create named objects, parented
 * when a parent is given, and dress items and hole prefabs with the children their scripts expect.
 */
using System.Collections.Generic;
using Gravity.ColorRoad;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The content of the game's scenes, built in code as the scenes would hold it (the scenes are not
/// written; art is blank placeholders), registered with the engine stand-in under their names.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Flag icon names handed to the main menu's flag list.
    /// </summary>
    public static readonly string[] Flags = { "Flag_CN", "Flag_US", "Flag_JP", "Flag_KR", "Flag_FR" };

    public static void Register()
    {
        Engine.RegisterScene("MainMenu", MainMenu);
        // City, SoloMode and BattleRoyale share one builder; its two flags decide the solo view
        // model, the battle royale view model and the enemy set.
        Engine.RegisterScene("City", () => Level(false, false));
        Engine.RegisterScene("SoloMode", () => Level(true, false));
        Engine.RegisterScene("BattleRoyale", () => Level(false, true));
    }

    /// <summary>
    /// A null parent leaves the new object at the root; otherwise it goes under the parent's
    /// transform.
    /// </summary>
    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        if (parent != null) child.transform.SetParent(parent.transform);
        return child;
    }

    public static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        return Child(parent, name).AddComponent<T>();
    }

    static void MainMenu()
    {
        MainMenuViewModel menu = Add<MainMenuViewModel>("MainMenuViewModel");
        menu.flags = Flags;
        ParticleController particles = Add<ParticleController>("ParticleController");
        particles.goldFx = Add<ParticleSystem>("GoldFx", particles.gameObject);
        particles.expFx = Add<ParticleSystem>("ExpFx", particles.gameObject);
        // Sets the screen manager to the MainMenu state once the menu's objects exist.
        ScreenManagerEx.Instance.PushState("MainMenu");
    }

    public static void Level(bool solo, bool royale)
    {
        LevelItemManager manager = Add<LevelItemManager>("LevelItemManager");
        manager.medal = Child(manager.gameObject, "Medal");
        if (solo) manager.soloGameVM = Add<SoloGameViewModel>("SoloGameViewModel");
        if (royale) manager.royaleGameVM = Add<BattleRoyaleViewModel>("BattleRoyaleViewModel");
        manager.royaleReviveCount = 3;

        GameMenuViewModel menu = Add<GameMenuViewModel>("GameMenuViewModel");
        menu.uiCamera = Child(null, "UICamera");
        menu.readyParticle = Add<ParticleSystem>("ReadyFx", menu.gameObject);
        menu.deathParticle = Add<ParticleSystem>("DeathFx", menu.gameObject);
        menu.alarmParticle = Add<ParticleSystem>("AlarmFx", menu.gameObject);
        Add<InGameManager>("InGameManager");
        Add<ItemsDataInfoGetter>("ItemsDataInfoGetter");
        Add<EnemyPositionMonitor>("EnemyPositionMonitor");
        Add<ScoreViewModel>("ScoreViewModel");
        Add<FollowBlackHoleMenuViewModel>("FollowBlackHoleMenuViewModel");
        RoundTimer timer = Add<RoundTimer>("RoundTimer");
        // Only the round length is set here; the ready time keeps the value RoundTimer starts
        // with.
        timer.roundTime = 60;
        // Under the whole arena, where swallowed items fall.
        Zone<KillZone>("KillZone", new Vector3(0, -10, 0), new Vector3(300, 10, 300));

        // Items on a grid; every third is low-poly until the player reaches level 3, every fourth
        // comes back in battle royale, and the bigger ones need bigger holes and are worth more.
        for (int i = 0; i < 40; i++)
        {
            // Eight columns 30 apart (x from -105 to 105) and five rows 50 apart (z from -100 to
            // 100). For example, i = 10 gives (-45, 0, -50), eatLevel 2, score 20 and lowPolyLevel
            // 0, and the item does not come back in battle royale because 10 % 4 is 2.
            ItemInfo item = Item<ItemInfo>(Child(null, "Item" + i), new Vector3(i % 8 * 30 - 105, 0, i / 8 * 50 - 100));
            // robotRequireSize gets the same value as eatLevel, which cycles through 1, 2 and 3 as
            // i grows.
            item.robotRequireSize = item.eatLevel = 1 + i % 3;
            item.score = item.eatLevel * 10;
            item.lowPolyLevel = i % 3 == 0 ? 3 : 0;
            item.reviveInRoyaleMode = royale && i % 4 == 0;
        }

        GameObject road = Child(null, "HumanRoad");
        for (int i = 0; i < 4; i++)
            Child(road, "RoadPoint" + i).transform.position = new Vector3(i * 20 - 30, 0, 120);
        // Runs after the four road points exist, so GetPositions has them to collect; pedestrians
        // walk these positions in order.
        Engine.RunContextMenu(road.AddComponent<HumanRoadPositions>(), "GetPositions");
        // Pedestrians seen through where the road passes between the buildings.
        Zone<ItemTransparent>("SeeThroughZone", new Vector3(0, 0, 120), new Vector3(20, 4, 10));
        HumanRevive humans = road.AddComponent<HumanRevive>();
        humans.itemPrefabs = new[] { Pedestrian() };
        humans.reviveTime = 5;
        humans.maxCountOfHuman = 3;

        BlackHoleCreater creater = Add<BlackHoleCreater>("BlackHoleCreater");
        creater.solo = solo;
        creater.roundTimer = timer;
        // Solo mode has no enemies, so its spawn config below gets an empty enemy array.
        creater.enemyCount = solo ? 0 : 7;
        creater.positionYRaise = 0.1f;
        creater.tornadoSpawnTime = 20;
        creater.tornadoPrefab = Engine.Prefab("Tornado");
        creater.tornadoPrefab.AddComponent<Tornado>();
        creater.playerPrefab = Hole<PlayerController>("Player");
        // Eight spawn points in two rows, with x at -90, -30, 30 and 90 and z at -60 or 60; for
        // example, i = 5 gives (-30, 0, 60).
        creater.createPositions = new Transform[8];
        for (int i = 0; i < creater.createPositions.Length; i++)
        {
            creater.createPositions[i] = Child(creater.gameObject, "SpawnPoint" + i).transform;
            creater.createPositions[i].position = new Vector3(i % 4 * 60 - 90, 0, i / 4 * 120 - 60);
        }

        List<BlackHoleCreater.EnemyConfig> enemies = new List<BlackHoleCreater.EnemyConfig>();
        if (royale)
        {
            // Hole returns the prefab, so the robot component is fetched back to set its ranges.
            BattleRoyaleRobot robot = Hole<BattleRoyaleRobot>("BattleRoyaleRobot").GetComponent<BattleRoyaleRobot>();
            robot.targetLockRange = new Vector2(2, 4);
            robot.attackLockRange = new Vector2(3, 6);
            robot.changeTargetRange = new Vector2(3, 6);
            enemies.Add(new BlackHoleCreater.EnemyConfig { prefab = robot.gameObject, weight = 1 });
        }
        else if (!solo)
        {
            // A calm robot and a greedy one, three times as likely.
            enemies.Add(new BlackHoleCreater.EnemyConfig { prefab = Hole<NormalRobot>("CalmRobot"), weight = 1 });
            // Setting attackWeight to 1 is the only thing that sets the greedy robot apart; the
            // calm one keeps its default.
            GameObject greedy = Hole<NormalRobot>("GreedyRobot");
            greedy.GetComponent<NormalRobot>().attackWeight = 1;
            enemies.Add(new BlackHoleCreater.EnemyConfig { prefab = greedy, weight = 3 });
        }
        // A single band for levels 1 to 15, holding whichever enemies the mode added.
        creater.enemySpawnConfig = new List<BlackHoleCreater.SpawnWeightConfig>
        {
            new BlackHoleCreater.SpawnWeightConfig { levelMin = 1, levelMax = 15, enemyConfig = enemies.ToArray() },
        };
    }

    /// <summary>
    /// An item as the scenes hold it: a body tagged "Item" with its collider and renderer under the
    /// object that carries the item's scripts and rigid body.
    /// </summary>
    public static T Item<T>(GameObject go, Vector3 position) where T : ItemInfo
    {
        go.AddComponent<Rigidbody>();
        GameObject body = Child(go, "Body");
        // The root moves after Body is parented, so Body moves with it.
        go.transform.position = position;
        body.tag = "Item";
        body.AddComponent<Collider>();
        body.AddComponent<Renderer>().sharedMaterial = new Material("LowPoly");
        go.AddComponent<SetMaterial>().specialMaterial = new Material("SeeThrough");
        T item = go.AddComponent<T>();
        item.lowpassMaterial = new Material("Normal");
        return item;
    }

    static void Zone<T>(string name, Vector3 position, Vector3 size) where T : Component
    {
        // The box and T share one object; the box is centred at position and spans the full size
        // given.
        BoxCollider box = Add<T>(name).gameObject.AddComponent<BoxCollider>();
        box.transform.position = position;
        box.size = size;
        box.isTrigger = true;
    }

    public static GameObject Pedestrian()
    {
        GameObject prefab = Engine.Prefab("Pedestrian");
        RevivableItemInfo pedestrian = Item<RevivableItemInfo>(prefab, Vector3.zero);
        pedestrian.isRevivable = true;
        pedestrian.eatLevel = 1;
        pedestrian.score = 10;
        pedestrian.walkSpeed = 2;
        // The Animator goes on the Body child, which holds the collider, where RevivableItemInfo
        // finds it with GetComponentInChildren.
        prefab.GetComponentInChildren<Collider>().gameObject.AddComponent<Animator>();
        return prefab;
    }

    /// <summary>
    /// A hole prefab with every child the holes and robots use.
    /// </summary>
    public static GameObject Hole<T>(string name) where T : PlayerController
    {
        GameObject prefab = Engine.Prefab(name);
        T hole = prefab.AddComponent<T>();
        // As a trigger, the collider reports touching items and holes to OnTriggerEnter instead of
        // pushing them; its radius is set from the hole table on start.
        hole.holeCollider = prefab.AddComponent<SphereCollider>();
        hole.holeCollider.isTrigger = true;
        hole.blackHolePic = Child(prefab, "BlackHolePic");
        hole.pipe = Child(prefab, "Pipe");
        hole.directionFlag = Child(prefab, "DirectionFlag");
        hole.avatarObj = Child(prefab, "Avatar");
        hole.uiCamera = Child(prefab, "UICamera");
        GameObject canvas = Child(prefab, "Canvas");
        hole.expImage = Add<Image>("ExpImage", canvas);
        hole.levelUpEffect = Add<ParticleSystem>("LevelUpFx", prefab);
        // Only robot types get the canvas, the name text and the icon rows.
        BaseRobot robot = hole as BaseRobot;
        if (robot != null)
        {
            robot.canvas = canvas.AddComponent<Canvas>();
            robot.enemyNameText = Add<Text>("Name", canvas);
            robot.iconBg = Icons(canvas, "IconBg", 5);
            robot.iconStar = Icons(canvas, "IconStar", 3);
        }
        return prefab;
    }

    static GameObject[] Icons(GameObject canvas, string name, int count)
    {
        GameObject[] icons = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            icons[i] = Child(canvas, name + i);
            // Icons start hidden; robots get five backgrounds and three stars to show.
            icons[i].SetActive(false);
        }
        return icons;
    }
}
