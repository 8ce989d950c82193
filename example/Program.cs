/*
 * Drives the level from standard input. It registers and loads the scene, then reads one command
 * per line. Each command becomes mouse messages on a building node, held keys, pointer or scroll
 * input, a wait, a scene change or a printout of the game state. Every handled command is followed
 * by one frame of 1/60 s, so input takes effect in the scripts' next Update.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

//the start: does the host's part, building the level and running frames of 1/60 s while it passes on the player's commands
const float frame = 1f / 60;
Engine.AddScene(Level.Name, Level.Build);
// LoadScene only marks the scene as next, so the Step below builds the level and runs Awake, Start
// and Update on it in that same frame.
SceneManager.LoadScene(Level.Name);
// The pointer starts at the screen's centre, (960, 540) for the 1920 by 1080 screen.
Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2);
Engine.Step(frame);

string line;
// The loop ends at end of input, or once the quit command sets quitRequested.
while (!Application.quitRequested && (line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    string argument = words.Length > 1 ? words[1] : "";
    // A missing or unknown node name leaves node null, so hover, click and leave fall to the
    // default case and are reported as unknown.
    BuildingNode node = Level.nodes.FirstOrDefault(n => n.gameObject.name == argument);
    switch (words[0])
    {
        case "hover" when node != null:
            node.gameObject.SendMessage("OnMouseEnter");
            break;
        case "click" when node != null:
            node.gameObject.SendMessage("OnMouseDown");
            break;
        case "leave" when node != null:
            node.gameObject.SendMessage("OnMouseExit");
            break;
        case "key":
            Input.keysHeld.Add(argument);
            break;
        case "release":
            Input.keysHeld.Remove(argument);
            break;
        // A mouse command needs exactly two numbers; with any other count it is reported as
        // unknown.
        case "mouse" when words.Length == 3:
            Input.mousePosition = new Vector3(Number(words[1]), Number(words[2]));
            break;
        case "scroll":
            Input.scrollWheel = Number(argument);
            break;
        case "wait":
            // Counting starts at one frame because the Step after the switch adds the last one; a
            // length of zero or less, or text that is not a number, still runs that single frame.
            for (float waited = frame, length = Number(argument); waited < length; waited += frame)
            {
                Engine.Step(frame);
            }
            break;
        case "load":
            Level.buttons.loadNextScene(argument);
            break;
        case "reload":
            Level.buttons.reloadCurrentScene();
            break;
        case "quit":
            Level.buttons.exitGame();
            break;
        case "show":
            Show();
            break;
        default:
            Console.WriteLine("unknown command: " + line);
            // Unknown commands skip the frame step.
            continue;
    }
    Engine.Step(frame);
    // Scroll is cleared after one frame, so each scroll command affects a single Update.
    Input.scrollWheel = 0;
}

static float Number(string text)
{
    // Text that does not parse as an invariant-culture number gives 0.
    return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : 0;
}

//what a player sees
static void Show()
{
    Console.WriteLine(Level.healthText.text + " | " + Level.moneyText.text + " | " + Level.enemyText.text);
    Console.WriteLine("win screen " + (Level.winScreen.activeSelf ? "up" : "down") + ", game-over screen " + (Level.gameOverScreen.activeSelf ? "up" : "down"));
    if (Level.panel.activeSelf)
    {
        Console.WriteLine("panel: " + Level.panelText.text.Replace("\n", " ") + " on " + Level.panelHolder.color);
    }
    foreach (BuildingNode node in Level.nodes)
    {
        Console.WriteLine(node.gameObject.name + ": " + node.GetComponent<Renderer>().material.color);
    }
    Console.WriteLine("camera at " + Level.view.position);
    // FindObjectsOfType skips inactive objects, so only the copies are listed here, not the
    // turret, enemy and projectile templates.
    foreach (AimAtTarget turret in UnityEngine.Object.FindObjectsOfType<AimAtTarget>())
    {
        Vector3 barrel = turret.transform.Find("BarrelHolder").localRotation.eulerAngles;
        Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "turret {0} at {1}, base turned {2:F0}, barrel turned {3:F0} and tilted {4:F0}",
            turret.gameObject.name, turret.transform.position, turret.transform.Find("CannonBase").localRotation.eulerAngles.y, barrel.y, barrel.x));
    }
    foreach (NPCStats enemy in UnityEngine.Object.FindObjectsOfType<NPCStats>())
    {
        Console.WriteLine("enemy " + enemy.gameObject.name + " at " + enemy.transform.position + ", health " + enemy.totalHealth);
    }
    foreach (SeekTarget projectile in UnityEngine.Object.FindObjectsOfType<SeekTarget>())
    {
        Console.WriteLine("projectile at " + projectile.transform.position);
    }
}
