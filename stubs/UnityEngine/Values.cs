// Stand-in for the Unity engine: vectors, colors, Mathf, Random, Debug, Application, Screen, SystemInfo and WWW.
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);

        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 one => new Vector3(1, 1, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);

        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : random.Next(minInclusive, maxExclusive);

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    // Nothing is printed here: the host listens to Application.logMessageReceived.
    public static class Debug
    {
        public static void Log(object message) => Application.Raise(message, "", LogType.Log);

        public static void LogWarning(object message) => Application.Raise(message, "", LogType.Warning);

        public static void LogError(object message) => Application.Raise(message, "", LogType.Error);

        public static void LogException(Exception exception) =>
            Application.Raise(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
    }

    public static class Application
    {
        static string dataPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void Raise(object message, string stackTrace, LogType type) =>
            logMessageReceived?.Invoke(message?.ToString() ?? "Null", stackTrace, type);

        // By default the folder SaveData beside the program; created when asked for.
        public static string persistentDataPath
        {
            get
            {
                var path = dataPath ?? Path.Combine(AppContext.BaseDirectory, "SaveData");
                Directory.CreateDirectory(path);
                return path;
            }
            // Settable only in this stub; Unity's persistentDataPath is read-only.
            set => dataPath = value;
        }

        /// <summary>
        /// Always false here; Unity gives true when running inside the Editor.
        /// </summary>
        public static bool isEditor => false;

        /// <summary>
        /// Only sets FrameLoop.QuitRequested here; in Unity the player application shuts down.
        /// </summary>
        public static void Quit() => FrameLoop.QuitRequested = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here with fixed defaults; in Unity width and height are read-only and give the
        /// current screen or window size in pixels.
        /// </summary>
        public static int width { get; set; } = 1080;

        public static int height { get; set; } = 1920;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; } =
            Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
    }

    // A GET through WebRequest, so that WebRequest.DefaultWebProxy applies; text waits for the answer.
    public class WWW : IDisposable
    {
        readonly Task<string> answer;

        public WWW(string url)
        {
            answer = Task.Run(() => Get(url));
        }

        internal static string Get(string url)
        {
            using var response = WebRequest.Create(url).GetResponse();
            using var reader = new StreamReader(response.GetResponseStream());
            return reader.ReadToEnd();
        }

        public string text
        {
            get
            {
                try
                {
                    return answer.Result;
                }
                catch (AggregateException)
                {
                    return "";
                }
            }
        }

        public void Dispose()
        {
        }
    }
}
