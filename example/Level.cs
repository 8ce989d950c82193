/*
 * Builds the level's scene in code, and does so each time the scene loads, because Engine runs
 * Build from the registered scene list. Enemy, projectile and turret templates are made as
 * inactive objects. The spawners, the base, the building nodes, the interface and the camera are
 * made live and tuned through their public fields. The static fields keep the parts that Program
 * reads or drives. Build sets them afresh because a scene switch destroys every object before
 * running Build again, and they stay null until the first Step after the level is loaded.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

//the level, built from the game's scripts as a scene holds them; effects, art and sound are blank placeholders
public static class Level
{
    public const string Name = "Level";

    //what the host shows, found again at each build
    public static BuildingNode[] nodes;
    public static GameObject panel;
    public static Text panelText;
    public static Image panelHolder;
    public static GameObject winScreen;
    public static GameObject gameOverScreen;
    public static Text healthText;
    public static Text moneyText;
    public static Text enemyText;
    public static Transform view;
    public static ButtonAction buttons;

    public static void Build()
    {
        //prefabs are kept inactive; their copies are active
        GameObject effect = Prefab("Effect");
        // The projectile template gets a Rigidbody, which Engine moves by its velocity each frame,
        // and a sphere of radius 0.2; Engine's Collide reports a hit when the centres lie no
        // farther apart than the sum of both radii.
        GameObject projectile = Prefab("Projectile");
        projectile.tag = "Projectile";
        projectile.AddComponent<SeekTarget>();
        projectile.AddComponent<Rigidbody>();
        projectile.AddComponent<SphereCollider>().radius = 0.2f;

        // Arguments run health, money reward, damage to the base and agent speed: the Runner has
        // the least health and the most speed, and the Brute the reverse among the three types.
        GameObject[] types = { Enemy("Grunt", 2, 25, 1, 3.5f, effect), Enemy("Runner", 1, 15, 1, 5f, effect), Enemy("Brute", 4, 50, 2, 2.5f, effect) };
        GameObject boss = Enemy("Boss", 8, 150, 5, 2f, effect);

        //the base the enemies walk to
        GameObject destination = new GameObject("Base");
        // The base's sphere is a trigger of radius 1.5, so any sphere collider that comes within
        // 1.5 plus its own radius of the base's centre gets OnTriggerEnter rather than
        // OnCollisionEnter, once until the two part again.
        destination.tag = "Destination";
        destination.AddComponent<DestinationPlayer>();
        destination.AddComponent<AudioSource>();
        SphereCollider baseArea = destination.AddComponent<SphereCollider>();
        baseArea.radius = 1.5f;
        baseArea.isTrigger = true;

        NPCSpawner scripted = Spawner("ScriptedSpawner", new Vector3(-4, 0, 30), types, effect);
        // The second wave's special fields add one boss, the only use of the boss template.
        scripted.waveCreatorArray = new[]
        {
            new WaveCreator { Type1Enemy = 2, Type2Enemy = 1 },
            new WaveCreator { Type1Enemy = 1, Type2Enemy = 1, Type3Enemy = 1, SpecialEnemy = boss, SpecialAmount = 1 }
        };
        // A mirror of the first spawner at x 4, set to random waves instead of a wave list.
        NPCSpawner random = Spawner("RandomSpawner", new Vector3(4, 0, 30), types, effect);
        random.usingRandomWaves = true;
        random.randomWaves = 2;
        random.enemiesPerRandomWave = 3;

        BuildingManager buildingManager = new GameObject("BuildingManager").AddComponent<BuildingManager>();
        // Each list pairs a turret with its upgrade, which keeps the fire points and raises range
        // and rate: small 5 to 7, large 6 to 8, and rate 1 to 2 in both.
        buildingManager.turretListS = new[] { Turret("SmallTurret", projectile, 1, 5, 1f), Turret("SmallTurretUpgrade", projectile, 1, 7, 2f) };
        buildingManager.turretListL = new[] { Turret("LargeTurret", projectile, 2, 6, 1f), Turret("LargeTurretUpgrade", projectile, 2, 8, 2f) };
        // The nodes sit between the spawners at z 30 and the base at the origin; the small one is
        // typed Small with price 100 and increase 50, the large one Large with 200 and 100.
        nodes = new[] { Node("SmallNode", "Small", new Vector3(-4, 0, 14), 100, 50, effect), Node("LargeNode", "Large", new Vector3(4, 0, 8), 200, 100, effect) };

        //the panel above a hovered node
        GameObject nodeUI = new GameObject("NodeInformationUI");
        NodeInformationUI information = nodeUI.AddComponent<NodeInformationUI>();
        information.standardColor = new Color(0.2f, 0.2f, 0.2f, 0.8f);
        information.errorColor = new Color(0.8f, 0.1f, 0.1f, 0.8f);
        // The Canvas starts hidden; Show prints the panel only while it is active, reading the
        // Image on Holder just below it and the Text on InfoText three levels down.
        panel = Child("Canvas", nodeUI, new Vector3());
        panel.SetActive(false);
        GameObject holder = Child("Holder", panel, new Vector3());
        panelHolder = holder.AddComponent<Image>();
        panelText = Child("InfoText", Child("InformationPanel", holder, new Vector3()), new Vector3()).AddComponent<Text>();

        //the game ui that holds the displays, and the game manager with its screens and music
        GameObject gameUI = new GameObject("GameUI");
        GameObject health = Child("HealthDisplay", gameUI, new Vector3());
        // Each chained assignment stores the one Text both in the display script's field and in
        // Level's static field, so Show prints the same Text the display holds.
        healthText = health.AddComponent<HealthDisplay>().healthText = health.AddComponent<Text>();
        GameObject money = Child("MoneyDisplay", gameUI, new Vector3());
        moneyText = money.AddComponent<MoneyDisplay>().moneyText = money.AddComponent<Text>();
        GameObject enemies = Child("EnemyTotalDisplay", gameUI, new Vector3());
        enemyText = enemies.AddComponent<EnemyTotalDisplay>().enemyText = enemies.AddComponent<Text>();
        GameObject managerObject = new GameObject("GameManager");
        managerObject.AddComponent<AudioSource>();
        GameManager gameManager = managerObject.AddComponent<GameManager>();
        gameManager.playMusic = new AudioClip("PlayMusic");
        gameManager.lostMusic = new AudioClip("LostMusic");
        gameManager.winMusic = new AudioClip("WinMusic");
        gameManager.gameUI = gameUI;
        // Both screens start hidden; Show reports each as up only while its activeSelf is true.
        gameOverScreen = gameManager.gameOverScreen = new GameObject("GameOverScreen");
        winScreen = gameManager.gameWinScreen = new GameObject("WinScreen");
        gameOverScreen.SetActive(false);
        winScreen.SetActive(false);

        GameObject camera = new GameObject("Main Camera");
        // The camera starts at height 15, halfway between its height limits of 10 and 20, and
        // inside the x range -10 to 10 and the z range -10 to 30.
        camera.transform.position = new Vector3(0, 15, -5);
        CameraController controller = camera.AddComponent<CameraController>();
        controller.cameraSpeed = 15;
        controller.zoomSpeed = 10;
        controller.borderMoveSensitivity = 20;
        controller.minimumHeight = 10;
        controller.maximumHeight = 20;
        controller.minimumX = -10;
        controller.maximumX = 10;
        controller.minimumZ = -10;
        controller.maximumZ = 30;
        view = camera.transform;

        // Program sends its load, reload and quit commands through this component.
        buttons = new GameObject("Buttons").AddComponent<ButtonAction>();
    }

    /// <summary>
    /// Inactive objects are skipped by FindObjectsOfType, by tag searches and by Engine's message
    /// sending, so a template gets no Awake, Start or Update and is never found by tag; Instantiate
    /// makes its copies active.
    /// </summary>
    static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        prefab.SetActive(false);
        return prefab;
    }

    /// <summary>
    /// SetParent with false leaves the local values untouched, so the localPosition set next is
    /// measured from the parent.
    /// </summary>
    static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        child.transform.localPosition = localPosition;
        return child;
    }

    static GameObject Enemy(string name, int health, int reward, int damage, float speed, GameObject effect)
    {
        GameObject enemy = Prefab(name);
        // Instantiate copies the NPCInactive tag to every clone.
        enemy.tag = "NPCInactive";
        NPCStats stats = enemy.AddComponent<NPCStats>();
        stats.totalHealth = health;
        stats.moneyWorth = reward;
        stats.damageToBase = damage;
        stats.deathEffect = effect;
        stats.damageEffect = effect;
        enemy.AddComponent<NPCMove>();
        // Engine calls Walk on every active NavMeshAgent each frame, passing the frame's length.
        enemy.AddComponent<NavMeshAgent>().speed = speed;
        enemy.AddComponent<SphereCollider>();
        return enemy;
    }

    static NPCSpawner Spawner(string name, Vector3 position, GameObject[] types, GameObject effect)
    {
        GameObject spawner = new GameObject(name);
        spawner.tag = "Spawner";
        spawner.transform.position = position;
        NPCSpawner npcSpawner = spawner.AddComponent<NPCSpawner>();
        npcSpawner.NPCTypes = types;
        npcSpawner.waveEffect = effect;
        return npcSpawner;
    }

    //fire points sit on the barrel, one on a small turret and two on a large one
    static GameObject Turret(string name, GameObject projectile, int firePoints, int range, float firerate)
    {
        GameObject turret = Prefab(name);
        turret.AddComponent<AimAtTarget>().turretRange = range;
        BulletFire fire = turret.AddComponent<BulletFire>();
        fire.projectile = projectile;
        fire.firerate = firerate;
        Child("CannonBase", turret, new Vector3(0, 0.5f, 0));
        GameObject barrel = Child("BarrelHolder", turret, new Vector3(0, 1, 0));
        for (int i = 0; i < firePoints; i++)
        {
            // With one fire point it sits at x 0; with two, i of 0 and 1 give x -0.5 and 0.5, both
            // 0.6 ahead of the barrel holder.
            Child("FirePoint", barrel, new Vector3(firePoints == 1 ? 0 : i - 0.5f, 0, 0.6f)).tag = "FirePoint";
        }
        return turret;
    }

    static BuildingNode Node(string name, string type, Vector3 position, int price, int increase, GameObject effect)
    {
        GameObject node = new GameObject(name);
        node.transform.position = position;
        // Show prints this material colour, which starts grey; the node has no collider, so its
        // mouse messages come only from Program's SendMessage calls.
        node.AddComponent<Renderer>().material.color = new Color(0.5f, 0.5f, 0.5f);
        node.AddComponent<AudioSource>();
        BuildingNode buildingNode = node.AddComponent<BuildingNode>();
        buildingNode.typeOfTurret = type;
        buildingNode.startingPrice = price;
        buildingNode.priceIncrease = increase;
        buildingNode.offset = new Vector3(0, 0.5f, 0);
        buildingNode.buildEffect = effect;
        buildingNode.mouseHoverColor = new Color(0.6f, 0.9f, 0.6f);
        buildingNode.mouseTurretFirstColor = new Color(0.4f, 0.6f, 1f);
        buildingNode.mouseTurretCompleteColor = new Color(1f, 0.8f, 0.2f);
        buildingNode.errorColor = Color.red;
        return buildingNode;
    }
}
