//stand-in for the unity engine: the frame that the host runs, and the scenes it registers
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Repeat
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float rate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(GameObject obj, double due)> doomed = new List<(GameObject obj, double due)>();
        internal static readonly List<Repeat> repeats = new List<Repeat>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string name, Action build)>();
        internal static int activeScene = -1;
        internal static int nextScene = -1;
        internal static double time;
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        //scenes in build order, each with the code that builds it; a name given again replaces its scene
        public static void AddScene(string name, Action build)
        {
            scenes.RemoveAll(s => s.name == name);
            scenes.Add((name, build));
        }

        //runs one frame of the given length
        public static void Step(float seconds)
        {
            if (nextScene >= 0)
            {
                SwitchScene();
            }
            Time.deltaTime = seconds;
            time += seconds;

            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            // Awake runs at the first frame after a component is added, together with Start,
            // unlike Unity, which calls Awake as soon as AddComponent or Instantiate makes an
            // active component.
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.awake))
            {
                behaviour.awake = true;
                Send(behaviour, "Awake");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                Send(behaviour, "Update");
            }
            foreach (Repeat repeat in repeats.Where(r => r.due <= time).ToArray())
            {
                repeat.due += repeat.rate;
                Send(repeat.owner, repeat.method);
            }

            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                // Bodies move by their velocity alone and no gravity is applied, unlike a Unity
                // Rigidbody, which falls under gravity by default.
                body.transform.position = body.transform.position + body.velocity * seconds;
            }
            foreach (NavMeshAgent agent in Object.FindObjectsOfType<NavMeshAgent>())
            {
                agent.Walk(seconds);
            }
            Collide();

            GameObject[] due = doomed.Where(d => d.due <= time).Select(d => d.obj).ToArray();
            doomed.RemoveAll(d => d.due <= time);
            foreach (GameObject obj in due)
            {
                Kill(obj);
            }
        }

        //colliders that newly overlap meet once
        static void Collide()
        {
            // Only sphere colliders meet, and they meet with or without a Rigidbody, whereas Unity
            // sends these messages only when one of the pair has one; no exit or stay message is
            // ever sent, unlike Unity.
            SphereCollider[] colliders = Object.FindObjectsOfType<SphereCollider>();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    SphereCollider a = colliders[i], b = colliders[j];
                    if (Vector3.Distance(a.transform.position, b.transform.position) > a.radius + b.radius)
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (touching.Contains((a, b)))
                    {
                        continue;
                    }
                    if (a.isTrigger || b.isTrigger)
                    {
                        Send(a.gameObject, "OnTriggerEnter", b);
                        Send(b.gameObject, "OnTriggerEnter", a);
                    }
                    else
                    {
                        Send(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                        Send(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                    }
                }
            }
            touching = now;
        }

        static void Kill(GameObject obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            foreach (Transform child in obj.transform.children.ToArray())
            {
                Kill(child.gameObject);
            }
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>().Where(b => b.awake))
            {
                Send(behaviour, "OnDestroy");
            }
            foreach (Component component in obj.components)
            {
                component.destroyed = true;
            }
            obj.destroyed = true;
            obj.transform.SetParent(null);
            objects.Remove(obj);
            repeats.RemoveAll(r => ReferenceEquals(r.owner.gameObject, obj));
        }

        //every object of the scene is destroyed and the scene is built afresh
        static void SwitchScene()
        {
            foreach (GameObject obj in objects.ToArray())
            {
                Kill(obj);
            }
            doomed.Clear();
            activeScene = nextScene;
            nextScene = -1;
            scenes[activeScene].build();
        }

        internal static void Send(GameObject obj, string method, object argument = null)
        {
            foreach (MonoBehaviour behaviour in obj.components.OfType<MonoBehaviour>().ToArray())
            {
                Send(behaviour, method, argument);
            }
        }

        //messages are found by name whatever their access, and go to active objects only
        static void Send(MonoBehaviour behaviour, string method, object argument = null)
        {
            MethodInfo found = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (found != null && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy)
            {
                found.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, argument == null ? null : new[] { argument }, null);
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    //a load switches scenes at the next frame; one not in the build changes nothing
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Load(Engine.scenes.FindIndex(s => s.name == sceneName), sceneName);
        }

        public static void LoadScene(int sceneBuildIndex) { Load(sceneBuildIndex, sceneBuildIndex.ToString()); }

        static void Load(int index, string asked)
        {
            if (index < 0 || index >= Engine.scenes.Count)
            {
                Console.Error.WriteLine("Scene '" + asked + "' is not in the build");
                return;
            }
            Engine.nextScene = index;
        }

        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.activeScene }; }
    }
}
