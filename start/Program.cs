using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Game;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.NodeCore;
using Sticky.Utils.NodeRuntime;
using Sticky.Utils.Services;
using Sticky.Utils.Tracking;
using Sticky.Utils.Weave;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Start
{
    /// <summary>
    /// Plays the host's part: starts the engine stand-in's frame loop, lets the game's GlobalServiceLocator
    /// build the services, and runs frames until told to stop. Commands come from standard input, one a
    /// line; a reader thread hands each one to the main thread through the game's MainThreadService, so
    /// it runs at the next frame's update.
    /// </summary>
    public static class Program
    {
        private static bool quit;
        private static int busyUntilFrame;
        private static FlowLayerStack flowLayerStack;
        private static string sceneLoaded;
        private static MainThreadService mainThread;

        public static int Main(string[] args)
        {
            return Run(Console.In, Console.Out);
        }

        /// <summary>
        /// Runs the program on these streams, its frames at the frame rate, in real time as the web requests
        /// are. It stops on "quit" or at the end of the input.
        /// </summary>
        public static int Run(TextReader input, TextWriter output)
        {
            quit = false;
            busyUntilFrame = 0;
            Console.SetOut(output);
            // A scene the game loads is a prefab the host builds (Scenes/NAME); the main one is the first scene.
            UnityEngine.SceneManagement.SceneManager.SceneBuilder = BuildScene;
            BuildScene("Main");
            var ready = new AutoResetEvent(true);
            bool idle = true;
            bool commandDone = false;
            bool inputEnded = false;
            var reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    string command = line.Trim();
                    if (command.Length == 0 || command.StartsWith("#"))
                    {
                        continue;
                    }
                    ready.WaitOne();
                    idle = false;
                    mainThread.PerformOnMainThread(() =>
                    {
                        Execute(command);
                        commandDone = true;
                    });
                }
                inputEnded = true;
            });
            reader.IsBackground = true;
            reader.Start();
            Console.WriteLine("started");
            while (!quit)
            {
                PlayerLoop.RunFrame();
                // The flow quit the game (QuitEvent ended its layer).
                if (sceneLoaded == "Main" && flowLayerStack.Activator.TopLayer == flowLayerStack.Activator)
                {
                    break;
                }
                if (commandDone && Time.frameCount >= busyUntilFrame)
                {
                    commandDone = false;
                    idle = true;
                    ready.Set();
                }
                if (idle && inputEnded)
                {
                    break;
                }
                Thread.Sleep((int)(PlayerLoop.FrameTime * 1000));
            }
            // The host quits the application.
            PlayerLoop.Broadcast("OnApplicationQuit");
            Console.WriteLine("stopped at frame " + Time.frameCount);
            return 0;
        }

        /// <summary>
        /// Builds the scene of this name: the first scene ("Main") asks for the services it would and holds the flow's layer stack, which starts the first
        /// state machine; another is the prefab Scenes/NAME, whose own layer stack (if it has one) the commands use.
        /// </summary>
        private static void BuildScene(string sceneName)
        {
            sceneLoaded = sceneName;
            if (sceneName == "Main")
            {
                // The commands go to the main thread through the scene's MainThreadService (built afresh when a user's
                // data is switched and the app restarts).
                mainThread = GlobalServiceLocator.Instance.Get<MainThreadService>();
                // The first scene asks for the service that brings the game up to date with Weave on a login or
                // when it finds the server (rules, rewards, achievements, the feed); nothing else asks for it.
                GlobalServiceLocator.Instance.Get<UpdateStateOnLoginOrGoOnlineService>();
                // It also asks for the services that follow the game from its start: the achievements a run or a
                // login moves, the offline best score that moves to the default tournament once it is known, and
                // the run's score, whose objective then moves to that tournament's board.
                GlobalServiceLocator.Instance.Get<AchievementTrackerService>();
                GlobalServiceLocator.Instance.Get<MigrateLocalDefaultScoreToTourney>();
                GlobalServiceLocator.Instance.Get<GameScoreService>();
                // It also asks for the service that puts the items of a claimed reward popup into the inventory.
                GlobalServiceLocator.Instance.Get<RewardHandlerService>();
                // It also asks for the services that bring the kisses (and the levels they give) and the achievements'
                // gear rewards back from Weave.
                GlobalServiceLocator.Instance.Get<RestoreGameKissesService>();
                GlobalServiceLocator.Instance.Get<RestoreAchievementRewardsService>();
                // It asks for the services that play the interface sounds, keep the reminders in step and count
                // the time played.
                GlobalServiceLocator.Instance.Get<Sticky.Utils.Audio.UIAudioService>();
                GlobalServiceLocator.Instance.Get<NotificationScheduler>();
                GlobalServiceLocator.Instance.Get<TotalTimePlayedTrackerService>();
                // The game pings the Weave server as it comes up, so a server found brings its rules (through that service).
                GlobalServiceLocator.Instance.Get<Sticky.Utils.Server.IPingServer>().Ping();
                // It also asks for the trackers that post the player's moments (friends, achievements, a
                // first game, a level up) to the feed.
                GlobalServiceLocator.Instance.Get<WeaveUI.WeaveSocialPostTrackerService>();
                GlobalServiceLocator.Instance.Get<GameSocialPostTrackerService>();
                flowLayerStack = new GameObject("FlowLayerStack").AddComponent<FlowLayerStack>();
                flowLayerStack.Activator.PushStateMachine(Resources.Load<StateMachineData>("Flow/Startup"), true, true, true);
                return;
            }
            GameObject scene = Resources.Load<GameObject>("Scenes/" + sceneName);
            UnityEngine.Object.Instantiate(scene).name = sceneName;
            flowLayerStack = UnityEngine.Object.FindObjectOfType<FlowLayerStack>();
        }

        private static void Execute(string command)
        {
            string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            Console.WriteLine("[frame " + Time.frameCount + "] > " + command);
            switch (words[0])
            {
                case "wait":
                    // The next command waits until this many seconds of frames have run.
                    busyUntilFrame = Time.frameCount + Frames(words[1]);
                    break;
                case "tap":
                case "hold":
                    // A touch at screen point X Y for one frame, or held for SECONDS; the next command
                    // waits until it is let go.
                    int frames = words[0] == "tap" ? 1 : Frames(words[3]);
                    Input.PressMouseButton(0, new Vector3(Number(words[1]), Number(words[2]), 0f), frames);
                    busyUntilFrame = Time.frameCount + frames + 1;
                    break;
                case "swipe":
                    // A touch at X1 Y1 held for SECONDS while it moves to X2 Y2; the next command waits until it is
                    // let go.
                    int swipeFrames = Frames(words[5]);
                    Input.MoveMouseButton(0, new Vector3(Number(words[1]), Number(words[2]), 0f), new Vector3(Number(words[3]), Number(words[4]), 0f), swipeFrames);
                    busyUntilFrame = Time.frameCount + swipeFrames + 1;
                    break;
                case "key":
                    if (Enum.TryParse(words[1], true, out KeyCode key))
                    {
                        Input.PressKey(key, 1);
                        busyUntilFrame = Time.frameCount + 2;
                    }
                    else
                    {
                        Console.WriteLine("unknown key: " + words[1]);
                    }
                    break;
                case "click":
                    // Clicks the active GameObject of this name, as a tap on it would; "#N" after the name
                    // picks the N-th of several that share it.
                    string name = command.Substring(command.IndexOf(' ') + 1).Trim();
                    int hash = name.LastIndexOf(" #");
                    int nth = hash > 0 && int.TryParse(name.Substring(hash + 2), out int n) ? n : 1;
                    name = hash > 0 && nth > 0 ? name.Substring(0, hash) : name;
                    GameObject target = nth == 1 ? GameObject.Find(name) : UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == name && g.activeInHierarchy).Skip(nth - 1).FirstOrDefault();
                    if (target == null)
                    {
                        Console.WriteLine("no active GameObject named " + name);
                        break;
                    }
                    HostPointer.Click(target);
                    break;
                case "type":
                    // Types the rest of the line into the input field of the active GameObject of this name
                    // (on it or on a child of it), as a person typing into it would.
                    GameObject field = GameObject.Find(words[1]);
                    UnityEngine.UI.InputField input = field == null ? null : field.GetComponentInChildren<UnityEngine.UI.InputField>();
                    if (input == null)
                    {
                        Console.WriteLine("no active input field named " + words[1]);
                        break;
                    }
                    input.text = words.Length > 2 ? command.Substring(command.IndexOf(words[2], command.IndexOf(words[1]) + words[1].Length)) : string.Empty;
                    break;
                case "touch":
                    // The host's word that the colliders of the active GameObjects A and B touch.
                    Collider2D[] colliders = words.Skip(1).Take(2).Select(n => GameObject.Find(n)).Select(g => g == null ? null : g.GetComponent<Collider2D>()).ToArray();
                    if (colliders.Length < 2 || colliders.Contains(null))
                    {
                        Console.WriteLine("touch needs two active GameObjects with colliders");
                        break;
                    }
                    Physics2D.Contact(colliders[0], colliders[1], "Enter");
                    break;
                case "play":
                    // The host's word that the animator of the active GameObject A has reached state S, as its
                    // controller's transition would leave it.
                    Animator animator = GameObject.Find(words[1]) is GameObject animated ? animated.GetComponent<Animator>() : null;
                    if (animator == null)
                    {
                        Console.WriteLine("no active animator named " + words[1]);
                        break;
                    }
                    animator.Play(words[2]);
                    break;
                case "stat":
                    StatLogger stats = GlobalServiceLocator.Instance.Get<StatLogger>();
                    Console.WriteLine(words.Length > 2
                        ? words[2] + " of type " + words[1] + ": " + stats.GetStat(words[2], words[1])
                        : "stats of type " + words[1] + ": total " + stats.GetTotalForStatsOfType(words[1]));
                    break;
                case "item":
                    Console.WriteLine(words[1] + ": " + GlobalServiceLocator.Instance.Get<InventoryService>().GetItemQuantity(words[1]));
                    break;
                case "services":
                    foreach (IService service in GlobalServiceLocator.Instance.CurrentServices)
                    {
                        Console.WriteLine(service.GetType().FullName);
                    }
                    break;
                case "state":
                    foreach (LayerActivator layer in flowLayerStack.Activator.Layers.Skip(1))
                    {
                        Console.WriteLine(layer.StateMachine.Data.name + ": " + layer.CurrentState.Name);
                    }
                    Console.WriteLine("showing: " + string.Join(", ", flowLayerStack.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.name)));
                    break;
                case "texts":
                    // What the screen's texts show, each with its GameObject's name.
                    foreach (UnityEngine.UI.Text text in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
                    {
                        Console.WriteLine(text.name + ": " + text.text);
                    }
                    break;
                case "event":
                    // A flow event by its class's name, on the top layer's channel, as a screen would raise it.
                    Type type = typeof(FlowEvent).Assembly.GetTypes().FirstOrDefault(t => typeof(FlowEvent).IsAssignableFrom(t) && (t.Name == words[1] || t.FullName == words[1]));
                    if (type == null)
                    {
                        Console.WriteLine("unknown event: " + words[1]);
                        break;
                    }
                    flowLayerStack.Activator.TopLayer.CommunicationChannel.Invoke(type, Activator.CreateInstance(type));
                    break;
                case "sounds":
                    // The audio sources that are playing, each with its clip.
                    foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying))
                    {
                        Console.WriteLine(source.name + ": " + source.clip.name);
                    }
                    break;
                case "pause":
                case "resume":
                    // The host sends the application to the background or brings it back.
                    PlayerLoop.Broadcast("OnApplicationPause", words[0] == "pause");
                    break;
                case "scene":
                    UnityEngine.SceneManagement.SceneManager.LoadScene(words[1]);
                    break;
                case "url":
                    // The host opening the game by a link: the app leaves the foreground, the platform
                    // keeps the link's address where StartURLService reads it, and the app resumes.
                    PlayerLoop.Broadcast("OnApplicationPause", true);
                    PlayerPrefs.SetString("openedByURL", words[1]);
                    PlayerLoop.Broadcast("OnApplicationPause", false);
                    break;
                case "quit":
                    quit = true;
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }

        private static float Number(string word)
        {
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        /// <summary>The frames that run in this many seconds.</summary>
        private static int Frames(string seconds)
        {
            return (int)System.Math.Ceiling(Number(seconds) / PlayerLoop.FrameTime);
        }
    }
}
