//stand-in for the unity engine: input, screen, sound, look, logging and the attributes the scripts use; it draws and plays nothing
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    //the host sets what the player holds, points at and scrolls
    public static class Input
    {
        public static readonly HashSet<string> keysHeld = new HashSet<string>();
        public static Vector3 mousePosition;
        public static float scrollWheel;

        public static bool GetKey(string name) { return keysHeld.Contains(name); }

        public static float GetAxis(string axisName) { return axisName == "Mouse ScrollWheel" ? scrollWheel : 0f; }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public static class Application
    {
        //tells the host to end the game
        public static bool quitRequested { get; private set; }

        public static void Quit() { quitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color;

        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public class Material
    {
        public Color color;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    //keeps the clip it plays and whether it is playing
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }

        public void PlayOneShot(AudioClip clip)
        {
            this.clip = clip;
            isPlaying = true;
        }

        public void Stop() { isPlaying = false; }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class SerializeField : Attribute { }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public Color color;
    }
}
