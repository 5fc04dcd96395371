// The start of the game outside the engine: it does the engine's part and no more. It creates the
// ApplicationManager object (as the first scene would), runs frames, and reads commands on standard input:
//   frames N                       advance N frames (1/60 s each, in real time)
//   CLASS[#N] METHOD [ARG...]      call a public method of a live script of that class (the N-th, from 0), as a button would
//   back                           the device's Back key
//   show                           print the open windows and the texts they show
//   online on|off                  the network as the reachability check sees it
//   send CLASS METHOD [ARG]        deliver a message to the object of a live script of that class, as the
//                                  engine does for animation events and device reports
// Each command is followed by one frame. It ends on Application.Quit, or at the end of input, which quits.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DRAVATRO_LayerWindow;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length >= 2 && args[0] == "--save") Application.persistentDataPath = args[1];
        Engine.SceneLoaded += OnSceneLoaded;

        new GameObject("ApplicationManager").AddComponent<ApplicationManager>();
        Engine.Frame();

        string line;
        while (!Application.HasQuit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) continue;
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.WriteLine("error: " + inner.GetType().Name + ": " + inner.Message + (Environment.GetEnvironmentVariable("HOST_TRACE") != null ? inner.StackTrace : ""));
            }
            foreach (string url in Application.OpenedURLs) Console.WriteLine("opened URL: " + url);
            Application.OpenedURLs.Clear();
            Console.WriteLine("windows: " + OpenWindows());
        }
        if (Application.HasQuit) Console.WriteLine("application quit");
        Show();
        Application.Quit();
        return 0;
    }

    /// <summary>
    /// Scenes are not written. The pool loader scene holds only its PoolSwitcher, put in place here; the
    /// other scenes are reported.
    /// </summary>
    private static void OnSceneLoaded(string scene)
    {
        Console.WriteLine("scene loaded: " + scene);
        if (scene == "PoolLoader") Prefabs.Create<PoolSwitcher>();
    }

    private static void Run(string[] words)
    {
        switch (words[0])
        {
            case "frames":
                // In real time, as on a device, so that a request's timeout counts the seconds it waits.
                System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
                for (int i = 0; i < int.Parse(words[1]); i++)
                {
                    Engine.Frame();
                    long ahead = (i + 1) * 1000L / 60 - clock.ElapsedMilliseconds;
                    if (ahead > 0) System.Threading.Thread.Sleep((int)ahead);
                }
                return;
            case "back":
                WindowManager.Instance.OnBackButton();
                break;
            case "show":
                Show();
                return;
            case "online":
                InternetReachabilityVerifier.Instance.status = words[1] == "on" ? InternetReachabilityVerifier.Status.NetVerified : InternetReachabilityVerifier.Status.Offline;
                Application.internetReachability = words[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
                break;
            case "send":
                GameObject receiver = Find(words[1]).gameObject;
                receiver.SendMessage(words[2], words.Length > 3 ? MessageArgument(receiver, words[2], words[3]) : null);
                break;
            default:
                Call(words[0], words[1], words.Skip(2).ToArray());
                break;
        }
        Engine.Frame();
    }

    /// <summary>The live, active script of that class: the last one made, or the N-th from 0 with CLASS#N.</summary>
    private static MonoBehaviour Find(string className)
    {
        string[] parts = className.Split('#');
        MonoBehaviour[] live = Engine.FindAll<MonoBehaviour>().Where(b => b.GetType().Name == parts[0] && b.gameObject.activeInHierarchy).ToArray();
        MonoBehaviour target = parts.Length > 1 ? live.ElementAtOrDefault(int.Parse(parts[1])) : live.LastOrDefault();
        if (target == null) throw new InvalidOperationException("no active " + className);
        return target;
    }

    private static void Call(string className, string methodName, string[] args)
    {
        MonoBehaviour target = Find(className);
        MethodInfo method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
        if (method == null) throw new InvalidOperationException(className + " has no public " + methodName + " taking " + args.Length + " arguments");
        object[] values = method.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray();
        method.Invoke(target, values);
    }

    /// <summary>The text as the type that the receiving script's method takes, as an animation event hands its value.</summary>
    private static object MessageArgument(GameObject receiver, string methodName, string text)
    {
        foreach (MonoBehaviour script in receiver.GetComponents<MonoBehaviour>())
        {
            MethodInfo method = script.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == 1);
            if (method != null) return Parse(text, method.GetParameters()[0].ParameterType);
        }
        return text;
    }

    private static object Parse(string text, Type type)
    {
        if (type.IsEnum) return Enum.Parse(type, text);
        if (type == typeof(string)) return text;
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    private static string OpenWindows()
    {
        return WindowManager.Exists() ? string.Join(", ", WindowManager.Instance.Windows.Select(w => w.m_ID)) : string.Empty;
    }

    private static void Show()
    {
        if (!WindowManager.Exists()) return;
        foreach (Window window in WindowManager.Instance.Windows)
        {
            Console.WriteLine("[" + window.m_ID + "]");
            foreach (TMPro.TMP_Text text in window.GetComponentsInChildren<TMPro.TMP_Text>())
            {
                if (!string.IsNullOrEmpty(text.text)) Console.WriteLine("  " + text.name + ": " + text.text);
            }
            foreach (UnityEngine.UI.Text text in window.GetComponentsInChildren<UnityEngine.UI.Text>())
            {
                if (!string.IsNullOrEmpty(text.text)) Console.WriteLine("  " + text.name + ": " + text.text);
            }
            foreach (UnityEngine.UI.Image image in window.GetComponentsInChildren<UnityEngine.UI.Image>())
            {
                if (image.sprite != null && image.enabled) Console.WriteLine("  " + image.name + ": [" + image.sprite.name + "]");
            }
        }
    }
}
