/*
 * Plays the level through the stub engine and checks what a player would see. The constructor
 * registers the level, loads it afresh, resets the static input and steps one frame, so every test
 * starts from the same state. Tests then act as the host would: they send mouse messages to nodes,
 * set keys, scroll and mouse position, or call the managers directly. They advance time with Run
 * and read the result back from money, turrets, enemies, effects, HUD text, camera position and
 * end screens. The small helpers find components by type, effects by clone name, nodes by name and
 * spawners by tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

//the engine's state is static, so the tests run one at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

//each test loads the level of the start afresh and drives it as the host does
public class LevelTests
{
    /// <summary>
    /// One simulated frame at 60 frames per second; every step below advances by exactly this much.
    /// </summary>
    const float frame = 1f / 60;

    public LevelTests()
    {
        Engine.AddScene(Level.Name, Level.Build);
        SceneManager.LoadScene(Level.Name);
        Input.keysHeld.Clear();
        Input.scrollWheel = 0;
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2);
        // One frame runs before any test acts, so the freshly loaded level has already been
        // stepped once.
        Run(frame);
    }

    static void Run(float seconds, Func<bool> until = null)
    {
        // The frame count is seconds divided by the frame length, rounded: Run(1.1f) gives 66
        // steps and Run(frame) gives 1. The condition is checked before each step, so a condition
        // that is already true steps nothing.
        for (int i = 0; i < Math.Round(seconds / frame) && (until == null || !until()); i++)
        {
            Engine.Step(frame);
        }
    }

    static GameManager Game { get { return GameManager.GetManager(); } }
    static int Money { get { return BuildingManager.GetManager().GetMoney(); } }
    static T[] All<T>() where T : Component { return UnityEngine.Object.FindObjectsOfType<T>(); }
    /// <summary>
    /// Effects are found as instantiated copies named "Effect(Clone)", so counting them before and
    /// after an action shows how many that action spawned.
    /// </summary>
    static GameObject[] Effects() { return All<Transform>().Select(t => t.gameObject).Where(o => o.name == "Effect(Clone)").ToArray(); }
    /// <summary>
    /// Single throws when no node, or more than one node, has the name.
    /// </summary>
    static GameObject Node(string name) { return Level.nodes.Single(n => n.gameObject.name == name).gameObject; }
    static NPCSpawner[] Spawners() { return GameObject.FindGameObjectsWithTag("Spawner").Select(s => s.GetComponent<NPCSpawner>()).ToArray(); }

    static GameObject Place(GameObject prefab, Vector3 position, float speed)
    {
        GameObject copy = UnityEngine.Object.Instantiate(prefab, position, Quaternion.identity);
        // A speed of 0 keeps an enemy fixed in place, because the stub agent moves speed times
        // seconds per frame.
        copy.GetComponent<NavMeshAgent>().speed = speed;
        return copy;
    }

    [Fact]
    public void ClickingANodeBuildsThenUpgradesItsTurret()
    {
        BuildingNode node = Node("SmallNode").GetComponent<BuildingNode>();
        int effects = Effects().Length;
        // SendMessage calls the node's mouse handler directly, standing in for a real click.
        node.gameObject.SendMessage("OnMouseDown");
        Run(frame);
        AimAtTarget first = All<AimAtTarget>().Single();
        Assert.Equal("SmallTurret(Clone)", first.gameObject.name);
        Assert.Equal(new Vector3(-4, 0.5f, 14), first.transform.position);
        // Starting money of 500 minus the small node's first price of 100 leaves 400. The next
        // price, 150, is the upgrade's, so the second click leaves 250.
        Assert.Equal(400, Money);
        Assert.Equal(150, node.GetCurrentPrice());
        Assert.True(node.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(effects + 1, Effects().Length);
        node.gameObject.SendMessage("OnMouseDown");
        Run(frame);
        Assert.Equal("SmallTurretUpgrade(Clone)", All<AimAtTarget>().Single().gameObject.name);
        Assert.Equal(250, Money);
        Assert.True(node.GetIfTurretComplete());
    }

    [Fact]
    public void ANodeBuildsNothingWithoutMoneyAndIgnoresClicksOnceComplete()
    {
        BuildingManager manager = BuildingManager.GetManager();
        GameObject node = Node("LargeNode");
        // 199 is one below the large node's cost of 200, so the click must build nothing and turn
        // the node red.
        manager.setMoney(199);
        node.SendMessage("OnMouseDown");
        Run(frame);
        Assert.Empty(All<AimAtTarget>());
        Assert.Equal(199, Money);
        Assert.Equal(Color.red, node.GetComponent<Renderer>().material.color);
        manager.setMoney(1000);
        // The three clicks are a build, an upgrade and a click on a complete node that must do
        // nothing. 1000 − 200 − 300 = 500 shows the upgrade cost 300 and the third click charged
        // nothing.
        for (int i = 0; i < 3; i++)
        {
            node.SendMessage("OnMouseDown");
            Run(frame);
        }
        Assert.Equal(500, Money);
        Assert.Equal("LargeTurretUpgrade(Clone)", All<AimAtTarget>().Single().gameObject.name);
        Assert.Same(manager.turretListS[0], manager.GetTurretToBuild("Medium", true));
        Assert.Equal(0, manager.GetBuildLimit("Medium"));
    }

    [Fact]
    public void HoveringANodeColoursItAndShowsItsCostAboveIt()
    {
        BuildingNode node = Node("LargeNode").GetComponent<BuildingNode>();
        Material look = node.GetComponent<Renderer>().material;
        node.gameObject.SendMessage("OnMouseEnter");
        Assert.Equal(node.mouseHoverColor, look.color);
        Assert.True(Level.panel.activeSelf);
        Assert.Equal("<b> Cost </b>\n$200", Level.panelText.text);
        Assert.Equal(NodeInformationUI.GetNodeUI().standardColor, Level.panelHolder.color);
        // The panel hangs 2.25 units above the node and 1 unit further along z.
        Assert.Equal(node.transform.position + new Vector3(0, 2.25f, 1), NodeInformationUI.GetNodeUI().transform.position);
        node.gameObject.SendMessage("OnMouseExit");
        Assert.False(Level.panel.activeSelf);
        // With nothing built, leaving the node restores its grey.
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), look.color);
    }

    [Fact]
    public void NodeColoursAndPanelFollowTheMoneyAndTheBuild()
    {
        BuildingNode node = Node("SmallNode").GetComponent<BuildingNode>();
        Material look = node.GetComponent<Renderer>().material;
        Color panelError = NodeInformationUI.GetNodeUI().errorColor;
        // 99 is one below the small node's price of 100, so hovering shows the error colour on
        // both the node and the panel.
        BuildingManager.GetManager().setMoney(99);
        node.gameObject.SendMessage("OnMouseEnter");
        Assert.Equal(node.errorColor, look.color);
        Assert.Equal("<b> Cost </b>\n$100", Level.panelText.text);
        Assert.Equal(panelError, Level.panelHolder.color);
        BuildingManager.GetManager().setMoney(1000);
        // The click comes while the mouse is still over the node, so the turret is built during
        // the hover.
        node.gameObject.SendMessage("OnMouseDown");
        node.gameObject.SendMessage("OnMouseExit");
        Assert.Equal(node.mouseTurretFirstColor, look.color);
        // The second click upgrades the turret to complete. The still-hovered node and the panel
        // then switch to the error colour and the "Max Upgrade" text.
        node.gameObject.SendMessage("OnMouseDown");
        Assert.Equal(node.errorColor, look.color);
        Assert.Equal("<b> Max Upgrade </b>", Level.panelText.text);
        Assert.Equal(panelError, Level.panelHolder.color);
        node.gameObject.SendMessage("OnMouseExit");
        Assert.Equal(node.mouseTurretCompleteColor, look.color);
    }

    [Fact]
    public void SpawnersSendEnemiesOneAtATimeToTheBaseAndTellTheBuildingManager()
    {
        Transform destination = GameObject.FindGameObjectWithTag("Destination").transform;
        NPCSpawner[] spawners = Spawners();
        List<GameObject> created = new List<GameObject>();
        foreach (NPCSpawner spawner in spawners)
        {
            // Outside code can only add handlers to the event, so its private delegate field of
            // the same name is read by reflection. This checks that the BuildingManager was
            // already subscribed when the scene loaded.
            Delegate raised = (Delegate)typeof(NPCSpawner).GetField("OnEnemyCreate", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(spawner);
            Assert.Contains(raised.GetInvocationList(), d => d.Target is BuildingManager);
            spawner.OnEnemyCreate += (sender, e) => created.Add(e.npcObject);
        }
        // Loading the level puts an effect at the scripted spawner's position.
        Assert.Contains(Effects(), e => e.transform.position.Equals(spawners.Single(s => !s.usingRandomWaves).transform.position));
        // After 1.1 seconds each of the two spawners has produced one enemy, and after 2.1 seconds
        // two each.
        Run(1.1f);
        Assert.Equal(2, All<NPCStats>().Length);
        Run(1);
        Assert.Equal(4, created.Count);
        Assert.Equal(4, All<NPCStats>().Length);
        // Every enemy raised through the event is alive in the scene, and no live enemy was
        // missed.
        Assert.True(created.ToHashSet().SetEquals(All<NPCStats>().Select(n => n.gameObject)));
        Assert.All(All<NPCMove>(), m => Assert.Same(destination, m.destination));
    }

    [Fact]
    public void ScriptedWavesComeInOrderAndRandomWavesStopAtTheirTotal()
    {
        NPCSpawner scripted = Spawners().Single(s => !s.usingRandomWaves);
        NPCSpawner random = Spawners().Single(s => s.usingRandomWaves);
        // 7 + 6 = 13, the total that the HUD test reads as "Enemies Remaining: 13".
        Assert.Equal(7, scripted.GetTotalNPCCount());
        Assert.Equal(6, random.GetTotalNPCCount());
        List<string> names = new List<string>();
        List<float> times = new List<float>();
        float now = 0;
        scripted.OnEnemyCreate += (sender, e) => names.Add(e.npcObject.name);
        random.OnEnemyCreate += (sender, e) => times.Add(now);
        // The condition is always false, so Run still lasts 20 seconds. Because it is evaluated
        // before each step, it also advances now by one frame each time, acting as a clock for the
        // random spawner's handler.
        Run(20, () => (now += frame) < 0);
        // Sorting ignores the order inside each group: the first three names form one group and
        // the remaining four another.
        Assert.Equal(new[] { "Grunt(Clone)", "Grunt(Clone)", "Runner(Clone)" }, names.Take(3).OrderBy(n => n));
        Assert.Equal(new[] { "Boss(Clone)", "Brute(Clone)", "Grunt(Clone)", "Runner(Clone)" }, names.Skip(3).OrderBy(n => n));
        Assert.Equal(6, times.Count);
        // 0.05 seconds is the tolerance, about three frames.
        Assert.Equal(1, times[1] - times[0], 0.05);
        Assert.Equal(3, times[3] - times[2], 0.05);
    }

    [Fact]
    public void EnemiesWalkToTheBase()
    {
        Run(1.1f);
        NPCStats enemy = All<NPCStats>().First();
        float before = enemy.transform.position.magnitude;
        Run(1);
        // Over one second the enemy's distance from the origin should fall by its speed, to within
        // 0.1.
        Assert.Equal(before - enemy.GetComponent<NavMeshAgent>().speed, enemy.transform.position.magnitude, 0.1);
    }

    [Fact]
    public void AnEnemyGivenNoDestinationWalksToTheTaggedBase()
    {
        GameObject prefab = Spawners()[0].NPCTypes[0];
        // The prefab carries no destination, so the copy below must find the Destination-tagged
        // base on its own.
        Assert.Null(prefab.GetComponent<NPCMove>().destination);
        GameObject enemy = Place(prefab, new Vector3(0, 0, 20), 3.5f);
        Run(1);
        // At 3.5 units per second for one second, z falls from 20 to about 16.5.
        Assert.Equal(16.5, enemy.transform.position.z, 0.1);
    }

    [Fact]
    public void TurretsAimAndShootTheClosestEnemyInRange()
    {
        Node("SmallNode").SendMessage("OnMouseDown");
        // Runs for up to 15 seconds and stops as soon as the first projectile exists.
        Run(15, () => All<SeekTarget>().Any());
        AimAtTarget turret = All<AimAtTarget>().Single();
        Transform barrel = turret.transform.Find("BarrelHolder");
        NPCStats target = turret.GetTowerTarget().GetComponent<NPCStats>();
        // The chosen target must be the enemy nearest the barrel.
        Assert.Same(All<NPCStats>().OrderBy(e => Vector3.Distance(e.transform.position, barrel.position)).First(), target);
        Assert.NotEqual(0, turret.transform.Find("CannonBase").localRotation.eulerAngles.y);
        Assert.NotEqual(0, barrel.localRotation.eulerAngles.y);
        NPCStats[] enemies = All<NPCStats>();
        int[] health = enemies.Select(e => e.totalHealth).ToArray();
        // Runs until every projectile is gone, for at most 3 seconds. At least one enemy must then
        // be destroyed or have lost health.
        Run(3, () => !All<SeekTarget>().Any());
        Assert.Contains(Enumerable.Range(0, enemies.Length), i => enemies[i] == null || enemies[i].totalHealth < health[i]);
    }

    [Fact]
    public void ATurretHasNoTargetWhenItsSightIsBlockedOrTheEnemyIsOutOfRange()
    {
        Node("SmallNode").SendMessage("OnMouseDown");
        // NPCTypes[2] is placed with speed 0 about 3 units from the turret at (-4, 0.5, 14). The
        // wall starts far away, so at first it blocks nothing.
        GameObject enemy = Place(Spawners()[0].NPCTypes[2], new Vector3(-4, 0, 11), 0);
        GameObject wall = new GameObject("Wall");
        wall.AddComponent<SphereCollider>();
        wall.transform.position = new Vector3(50, 0, 50);
        Run(frame);
        AimAtTarget turret = All<AimAtTarget>().Single();
        Run(1, () => turret.GetTowerTarget() != null);
        Assert.Same(enemy, turret.GetTowerTarget());
        // The wall's half-unit sphere now sits on the line from the turret to the enemy.
        wall.transform.position = new Vector3(-4, 0.75f, 12.8f);
        Run(frame);
        Assert.Null(turret.GetTowerTarget());
        wall.transform.position = new Vector3(50, 0, 50);
        // Moved to z 8, the enemy is about 6 units away, out of the turret's range, while about 3
        // units was in range.
        enemy.transform.position = new Vector3(-4, 0, 8);
        Run(frame);
        Assert.Null(turret.GetTowerTarget());
    }

    [Fact]
    public void AProjectileVanishesWhenItsTargetIsGoneOrItHitsSomethingElse()
    {
        GameObject projectile = BuildingManager.GetManager().turretListS[0].GetComponent<BulletFire>().projectile;
        NPCStats enemy = Place(Spawners()[0].NPCTypes[0], new Vector3(0, 0, 10), 0).GetComponent<NPCStats>();
        GameObject wall = new GameObject("Wall");
        wall.AddComponent<SphereCollider>();
        wall.transform.position = new Vector3(0, 0, 14);
        // This projectile starts at z 18 aiming at the enemy at z 10, so it must cross the wall at
        // z 14 and vanish there. The enemy's health stays at 2.
        GameObject blocked = UnityEngine.Object.Instantiate(projectile, new Vector3(0, 0, 18), Quaternion.identity);
        blocked.GetComponent<SeekTarget>().setTarget(enemy.transform);
        // This projectile's target, the wall, is destroyed after 0.25 seconds, leaving it nothing
        // to follow.
        GameObject orphan = UnityEngine.Object.Instantiate(projectile, new Vector3(10, 0, 18), Quaternion.identity);
        orphan.GetComponent<SeekTarget>().setTarget(wall.transform);
        UnityEngine.Object.Destroy(wall, 0.25f);
        Run(2);
        // A destroyed object compares equal to null only through the overloaded == operator, which
        // is why Assert.True is used rather than Assert.Null.
        Assert.True(blocked == null);
        Assert.True(orphan == null);
        Assert.Equal(2, enemy.totalHealth);
    }

    [Fact]
    public void AKilledEnemyPaysOnceAndLowersTheCountOnce()
    {
        Run(1.1f);
        NPCStats enemy = All<NPCStats>().First();
        int effects = Effects().Length;
        enemy.reduceHealth(enemy.totalHealth);
        // The second hit lands on an enemy already at zero health and must not pay or count again.
        enemy.reduceHealth(1);
        Run(frame);
        Assert.True(enemy == null);
        // The destroyed object's fields can still be read, so moneyWorth remains available.
        Assert.Equal(500 + enemy.moneyWorth, Money);
        // The enemy count goes from 13 to 12.
        Assert.Equal(12, Game.GetEnemiesCount());
        Assert.Equal(effects + 1, Effects().Length);
        //one is killed before it meets the base, the other is shot as it meets the base
        NPCStats killed = Place(Spawners()[0].NPCTypes[0], new Vector3(1, 0, 0), 0).GetComponent<NPCStats>();
        killed.reduceHealth(killed.totalHealth);
        NPCStats reaching = Place(Spawners()[0].NPCTypes[0], new Vector3(-1, 0, 0), 0).GetComponent<NPCStats>();
        reaching.tag = "Enemy";
        // With health 1, one projectile kills this enemy in the same frame it meets the base.
        reaching.totalHealth = 1;
        GameObject projectile = BuildingManager.GetManager().turretListS[0].GetComponent<BulletFire>().projectile;
        UnityEngine.Object.Instantiate(projectile, reaching.transform.position, Quaternion.identity).GetComponent<SeekTarget>().setTarget(reaching.transform);
        Run(frame);
        // The enemy that reached the base costs one health and pays nothing, while the other one
        // pays its worth. Each lowers the count once, from 12 to 10.
        Assert.Equal(9, Game.GetPlayerHealth());
        Assert.Equal(10, Game.GetEnemiesCount());
        Assert.Equal(500 + enemy.moneyWorth + killed.moneyWorth, Money);
    }

    [Fact]
    public void AnEnemyAtTheBaseHurtsItAndIsCounted()
    {
        NPCStats[] before;
        int frames = 0;
        do
        {
            // The live enemies are recorded before each step. Any that are gone after the step
            // that first lowers health are the ones that reached the base. The loop gives up after
            // 1200 frames, which is 20 seconds.
            before = All<NPCStats>();
            Run(frame);
        }
        while (Game.GetPlayerHealth() == 10 && frames++ < 1200);
        NPCStats[] reached = before.Where(e => e == null).ToArray();
        Assert.NotEmpty(reached);
        Assert.Equal(10 - reached.Sum(e => e.damageToBase), Game.GetPlayerHealth());
        Assert.Equal(13 - reached.Length, Game.GetEnemiesCount());
        Assert.True(GameObject.FindGameObjectWithTag("Destination").GetComponent<AudioSource>().isPlaying);
        // Each arrival leaves two effects within 3 units of the origin.
        Assert.Equal(2 * reached.Length, Effects().Count(e => e.transform.position.magnitude < 3));
    }

    [Theory]
    [InlineData(10, false)]
    [InlineData(1000, true)]
    public void TheGameEndsOnceInAWinOrALoss(int health, bool win)
    {
        GameManager game = Game;
        game.playerHealth = health;
        Run(40, () => Level.winScreen.activeSelf || Level.gameOverScreen.activeSelf);
        // Damage after the game has ended must not change the outcome that was already shown.
        game.reduceHealth(1000);
        Run(30);
        Assert.Equal(win, Level.winScreen.activeSelf);
        Assert.Equal(!win, Level.gameOverScreen.activeSelf);
        Assert.Equal(win ? "WinMusic" : "LostMusic", game.GetComponent<AudioSource>().clip.name);
        Assert.False(game.gameUI.activeSelf);
    }

    [Fact]
    public void HealthAndCountStopAtZeroAndALossBeatsAWinInTheSameFrame()
    {
        // 50 damage and 20 removals overshoot the starting 10 and 13, so both values must clamp at
        // zero.
        Game.reduceHealth(50);
        for (int i = 0; i < 20; i++)
        {
            Game.removeEnemyCount();
        }
        Assert.Equal(0, Game.GetPlayerHealth());
        Assert.Equal(0, Game.GetEnemiesCount());
        // Both reach zero in the same frame, and the loss screen wins out.
        Run(frame);
        Assert.True(Level.gameOverScreen.activeSelf);
        Assert.False(Level.winScreen.activeSelf);
    }

    [Fact]
    public void TheHudShowsHealthMoneyAndEnemiesAsTheyChange()
    {
        Assert.Equal("Base Health: 10", Level.healthText.text);
        Assert.Equal("Money: $500", Level.moneyText.text);
        Assert.Equal("Enemies Remaining: 13", Level.enemyText.text);
        Game.reduceHealth(3);
        BuildingManager.GetManager().addMoney(-100);
        Game.removeEnemyCount();
        Run(frame);
        Assert.Equal("Base Health: 7", Level.healthText.text);
        Assert.Equal("Money: $400", Level.moneyText.text);
        Assert.Equal("Enemies Remaining: 12", Level.enemyText.text);
    }

    [Fact]
    public void TheCameraPansAndZoomsInsideItsLimits()
    {
        Input.keysHeld.Add("w");
        Run(0.5f);
        Assert.Equal(2.5, Level.view.position.z, 0.1);
        Input.keysHeld.Clear();
        // The mouse at the left edge of the screen pans the view along negative x.
        Input.mousePosition = new Vector3(0, Screen.height / 2);
        Run(0.5f);
        Assert.Equal(-7.5, Level.view.position.x, 0.1);
        Input.scrollWheel = 0.01f;
        Run(frame);
        Assert.Equal(15 - 10f / 60, Level.view.position.y, 0.01);
        // With the mouse in the top-right corner and the wheel scrolling for 5 seconds, the view
        // runs into its limits at x 10, height 10 and z 30.
        Input.mousePosition = new Vector3(Screen.width, Screen.height);
        Input.scrollWheel = 1;
        Run(5);
        Assert.Equal(new Vector3(10, 10, 30), Level.view.position);
    }

    [Fact]
    public void ButtonsLoadAndReloadScenesAndQuit()
    {
        GameManager old = Game;
        // Money is set to 0 so the reload below can show it returning to the level's 500.
        BuildingManager.GetManager().setMoney(0);
        bool reloaded = false;
        Level.buttons.OnReloadScene += (sender, e) => reloaded = true;
        // An unknown scene name loads nothing, so the same GameManager is still in place after a
        // frame.
        Level.buttons.loadNextScene("Nowhere");
        Run(frame);
        Assert.Same(old, Game);
        // The reload event is raised at once, but the old managers are replaced only on the next
        // frame.
        Level.buttons.reloadCurrentScene();
        Assert.True(reloaded);
        Run(frame);
        Assert.True(old == null);
        Assert.NotNull(Game);
        Assert.Equal(500, Money);
        GameManager reloadedManager = Game;
        Level.buttons.loadNextScene(Level.Name);
        Run(frame);
        Assert.True(reloadedManager == null);
        Level.buttons.exitGame();
        Assert.True(Application.quitRequested);
    }
}
