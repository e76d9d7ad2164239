// Stand-in for the Unity player's frame loop, and the host's side of it: the example registers the
// scenes, marks prefabs, sets the input and steps frames here. Also the plain stand-ins for Time,
// Input, Screen, PlayerPrefs, Application, Debug and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Every frame advances exactly 1/60 s. Unity measures real frame times, which vary.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<int, (string name, Action build)> _scenes = new Dictionary<int, (string, Action)>();
        static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour owner, string method, double at)> _invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(Object obj, double at)> _destroys = new List<(Object, double)>();
        static readonly List<Action> _physicsActions = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
        internal static double time, unscaledTime, deltaTime, fixedAccumulator;
        internal static bool inFixedStep;
        internal static int frame;
        internal static int pendingScene = -1;
        internal static Scene activeScene;

        /// <summary>False once Application.Quit has run: the host's loop ends.</summary>
        public static bool Running { get; internal set; } = true;

        public static void RegisterScene(int buildIndex, string name, Action build) => _scenes[buildIndex] = (name, build);

        /// <summary>A prefab: kept out of the running scene, so its scripts never run; Instantiate copies it.</summary>
        public static GameObject Prefab(string name) => new GameObject(name) { isPrefab = true };

        /// <summary>Stands for an animation clip's event: when parameter (null: the clip at start) is set, after seconds send message.</summary>
        public static void ClipEvent(Animator animator, string parameter, float seconds, string message) =>
            animator.clipEvents.Add((parameter, seconds, message));

        /// <summary>Runs the action in the next physics step, as a force of the world (slope, gravity) would act.</summary>
        public static void AtNextPhysicsStep(Action action) => _physicsActions.Add(action);

        public static void SetAxis(string name, float value) => Input.axes[name] = value;
        public static void Press(string button) => Input.pendingDown.Add(button);
        public static void Release(string button) => Input.pendingUp.Add(button);
        public static void SetMouse(float x, float y) => Input.mousePosition = new Vector3(x, y, 0);

        /// <summary>Destroys every object and clears the loop, the input and the time, for a new start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToList()) go.destroyed = true;
            objects.Clear();
            _scenes.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _destroys.Clear();
            _physicsActions.Clear();
            Input.Clear();
            SceneManager.Clear();
            Physics.touching.Clear();
            time = unscaledTime = deltaTime = fixedAccumulator = 0;
            frame = 0;
            pendingScene = -1;
            Time.timeScale = 1;
            Running = true;
        }

        /// <summary>One frame: fixed steps with physics, Update, animators, coroutines, invokes, destroys, scene load.</summary>
        public static void Step()
        {
            frame++;
            deltaTime = FrameTime * Time.timeScale;
            time += deltaTime;
            unscaledTime += FrameTime;
            Input.BeginFrame();

            fixedAccumulator += deltaTime;
            while (Time.timeScale > 0 && fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                inFixedStep = true;
                ForEachScript("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
                _physicsActions.ForEach(a => a());
                _physicsActions.Clear();
                inFixedStep = false;
            }

            // Only FixedUpdate and Update are called here. Unity also calls LateUpdate after
            // Update each frame.
            ForEachScript("Update");

            foreach (Animator animator in Live().SelectMany(g => g.components).OfType<Animator>().ToList())
                if (animator.isActiveAndEnabled) animator.Tick();

            foreach (Coroutine c in _coroutines.ToList())
                if (!c.done && Ready(c)) Advance(c);
            _coroutines.RemoveAll(c => c.done);

            foreach (var inv in _invokes.ToList())
            {
                if (!inv.owner.isActiveAndEnabled) _invokes.Remove(inv);
                else if (time >= inv.at - 1e-6)
                {
                    _invokes.Remove(inv);
                    Call(inv.owner, inv.method, null);
                }
            }

            foreach (var d in _destroys.ToList())
            {
                if (time < d.at - 1e-6) continue;
                _destroys.Remove(d);
                DestroyNow(d.obj);
            }

            if (pendingScene >= 0) LoadNow();
        }

        /// <summary>A snapshot of the objects active in the scene.</summary>
        internal static List<GameObject> Live() => objects.Where(g => g.activeInHierarchy).ToList();

        static void ForEachScript(string method)
        {
            foreach (GameObject go in Live())
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
                {
                    if (!mb.isActiveAndEnabled) continue;
                    if (!mb.started)
                    {
                        mb.started = true;
                        Call(mb, "Start", null);
                    }
                    if (mb.isActiveAndEnabled) Call(mb, method, null);
                }
        }

        internal static void Wake(Component c)
        {
            if (c is Animator animator) animator.Begin();
            if (c is not MonoBehaviour mb || mb.awoken) return;
            mb.awoken = true;
            Call(mb, "Awake", null);
            if (mb.enabled && !mb.Dead) Call(mb, "OnEnable", null);
        }

        /// <summary>Finds the method by name (any access, one parameter at most but for optional ones) and calls it; Unity logs what a script throws.</summary>
        internal static void Call(MonoBehaviour target, string name, object arg)
        {
            Type type = target.GetType();
            if (!_methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Skip(1).All(p => p.IsOptional));
                _methods[(type, name)] = method;
            }
            if (method == null) return;
            ParameterInfo[] ps = method.GetParameters();
            object[] args = ps.Select((p, i) => i == 0 && arg != null ? Convert(arg, p.ParameterType) : p.IsOptional ? p.DefaultValue : null).ToArray();
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        static object Convert(object arg, Type type) =>
            arg is string s && type != typeof(string) ? System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture) : arg;

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            _coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogError(e);
                return;
            }
            c.waitingFor = c.routine.Current;
            c.frame = frame;
            if (c.waitingFor is WaitForSeconds w) c.until = time + w.seconds;
            if (c.waitingFor is WaitForSecondsRealtime r) c.until = unscaledTime + r.seconds;
        }

        static bool Ready(Coroutine c)
        {
            // Ends the coroutine when its script is merely disabled. Unity keeps a disabled
            // script's coroutines running and stops them only when the object is deactivated or
            // destroyed.
            if (!c.owner.isActiveAndEnabled)
            {
                c.done = true;
                return false;
            }
            if (c.frame == frame) return false;
            switch (c.waitingFor)
            {
                case WaitForSeconds _: return time >= c.until - 1e-6;
                case WaitForSecondsRealtime _: return unscaledTime >= c.until - 1e-6;
                case Coroutine inner: return inner.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float seconds) => _invokes.Add((owner, method, time + seconds));

        internal static void CancelInvoke(MonoBehaviour owner, string method) => _invokes.RemoveAll(i => i.owner == owner && i.method == method);

        internal static void ScheduleDestroy(Object obj, float seconds) => _destroys.Add((obj, time + seconds));

        static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().Where(mb => mb.isActiveAndEnabled)) Call(mb, "OnDisable", null);
                go.transform.SetParentLocal(null);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else if (obj != null) obj.destroyed = true;
        }

        static void LoadNow()
        {
            int index = pendingScene;
            pendingScene = -1;
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToList()) DestroyNow(go);
            activeScene = new Scene(_scenes[index].name);
            _scenes[index].build();
            SceneManager.RaiseSceneLoaded(activeScene);
        }

        internal static void Quit()
        {
            foreach (GameObject go in Live()) go.SendMessage("OnApplicationQuit");
            Running = false;
        }
    }

    public static class Time
    {
        public static float time => (float)Host.time;
        public static float deltaTime => Host.inFixedStep ? fixedDeltaTime : (float)Host.deltaTime;
        /// <summary>
        /// Always 1/60 s here. In Unity it is the measured real time of the last frame.
        /// </summary>
        public static float unscaledDeltaTime => Host.FrameTime;
        /// <summary>
        /// Fixed at 0.02 and read-only. Unity's default is also 0.02, but scripts can set it.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale { get; set; } = 1;
    }

    /// <summary>Axes and buttons as the host sets them; a press or release shows as Down or Up on the next frame.</summary>
    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        internal static readonly HashSet<string> pendingDown = new HashSet<string>(), pendingUp = new HashSet<string>();

        public static Vector3 mousePosition { get; internal set; }

        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            down.UnionWith(pendingDown);
            up.UnionWith(pendingUp);
            held.UnionWith(pendingDown);
            held.ExceptWith(pendingUp);
            pendingDown.Clear();
            pendingUp.Clear();
        }

        internal static void Clear()
        {
            axes.Clear();
            held.Clear();
            down.Clear();
            up.Clear();
            pendingDown.Clear();
            pendingUp.Clear();
            mousePosition = Vector3.zero;
        }

        /// <summary>
        /// Returns the set value at once, and 0 for an unknown axis. Unity smooths keyboard axes
        /// over time and throws ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
        public static bool GetMouseButton(int button) => held.Contains("Mouse" + button);
        public static bool GetMouseButtonUp(int button) => up.Contains("Mouse" + button);
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1920 here. Unity reports the real screen or window width in pixels.
        /// </summary>
        public static int width => 1920;
    }

    /// <summary>Kept for the life of the process.</summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// Unity writes prefs to disk, so they persist between runs.
        /// </summary>
        static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static float GetFloat(string key, float defaultValue = 0) => _values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static void SetFloat(string key, float value) => _values[key] = value;
        public static string GetString(string key, string defaultValue = "") => _values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => _values[key] = value;
        public static void DeleteAll() => _values.Clear();
    }

    public enum RuntimePlatform { OSXEditor, WindowsEditor, LinuxEditor, LinuxPlayer, WebGLPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Fixed at LinuxPlayer with LAN reachability. Unity reports the real platform and network
        /// state.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Sends OnApplicationQuit to every script and ends the host's loop.</summary>
        public static void Quit() => Host.Quit();
    }

    /// <summary>To the console.</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        /// <summary>
        /// Does nothing here. Unity draws the line in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; }

        internal Scene(string name) { this.name = name; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>At the end of the frame: all but the kept objects go, the host builds the scene, then sceneLoaded.</summary>
        public static void LoadScene(int sceneBuildIndex) => Host.pendingScene = sceneBuildIndex;

        public static Scene GetActiveScene() => Host.activeScene;

        internal static void RaiseSceneLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        internal static void Clear() => sceneLoaded = null;
    }
}
