// Stand-in for an Android phone and its user (stubs/Device): the phone as a library. Launches the app's
// MainLauncher activity on the stand-in Android platform, waits for the UI loop and the app's HTTP calls to settle,
// prints the screen and takes the user's input (tap, row, type, submit, back, answer, prompt, scroll,
// offline/online, sleep/resume, push, notification, wait).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Headless;
using Firebase.Messaging;
using Xamarin.Forms;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace HeadlessPhone
{
    /// <summary>
    /// A phone running the app: input in, screen out. One phone runs at a time in a process (Xamarin.Forms
    /// state is static); starting another finishes the one before.
    /// </summary>
    public sealed class Phone : IDisposable
    {
        private readonly List<Exception> _errors = new List<Exception>();
        private readonly List<Exception> _pendingErrors = new List<Exception>();
        private int _toastsPrinted;
        private int _urisPrinted;
        private int _actionsPrinted;

        private Phone(Assembly app)
        {
            App = app;
        }

        /// <summary>
        /// Gets the app assembly (the one whose name starts with "BelneLio.").
        /// </summary>
        public Assembly App { get; }

        /// <summary>
        /// Gets or sets the longest a step waits for the app to settle (default 20 s).
        /// </summary>
        public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(20);

        /// <summary>
        /// Gets or sets how long the UI loop must stay without work, with no HTTP call in flight, to count as
        /// settled (default 100 ms).
        /// </summary>
        public TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(100);

        /// <summary>
        /// Gets or sets how long after an HTTP answer the phone still waits (the app reads the body and goes
        /// on; default 300 ms).
        /// </summary>
        public TimeSpan HttpSettle { get; set; } = TimeSpan.FromMilliseconds(300);

        /// <summary>
        /// Gets the foreground activity, or null.
        /// </summary>
        public Activity Activity => Launcher.Activity;

        /// <summary>
        /// Gets the Xamarin.Forms application shown, or null.
        /// </summary>
        public Xamarin.Forms.Application Application => HeadlessPlatform.Application;

        /// <summary>
        /// Gets the page on top: the top overlay's page, else the innermost visible page, or null.
        /// </summary>
        public Page CurrentPage => Invoke(() => Android.Headless.Screen.Overlays.LastOrDefault(o => o.Page != null)?.Page ?? HeadlessPlatform.VisiblePages().LastOrDefault());

        /// <summary>
        /// Gets the HTTP requests the app has sent ("METHOD url"), oldest first.
        /// </summary>
        public IReadOnlyList<string> Requests => HttpTracker.Requests.ToList();

        /// <summary>
        /// Gets the texts of every toast shown since the phone started, oldest first.
        /// </summary>
        public IReadOnlyList<string> Toasts => Android.Headless.Screen.Toasts.Select(t => t.Text).ToList();

        /// <summary>
        /// Gets the exceptions that escaped to the UI loop (each would have crashed the app on Android).
        /// </summary>
        public IReadOnlyList<Exception> Errors
        {
            get
            {
                CollectErrors();
                lock (_errors)
                {
                    return _errors.ToList();
                }
            }
        }

        /// <summary>
        /// Starts the phone and launches the app: its [Activity(MainLauncher = true)] activity is created,
        /// started and resumed on the UI loop; returns once the app has settled.
        /// </summary>
        /// <param name="app">The app assembly, or null to use the loaded (or beside this program) assembly whose
        /// name starts with "BelneLio.".</param>
        /// <returns>The phone.</returns>
        public static Phone Start(Assembly app = null)
        {
            while (Launcher.Activity != null)
            {
                var previous = Launcher.Activity;
                MainLoop.Main.Invoke(() => previous.Finish());
                SpinWait.SpinUntil(() => Launcher.Activity != previous, TimeSpan.FromSeconds(10));
            }

            Android.Headless.Screen.Clear();
            MainLoop.Main.TakeErrors();
            var phone = new Phone(app ?? FindApp());
            _ = HttpTracker.InFlight;
            MainLoop.Main.Invoke(() => AppProcess.End(phone.App));
            Launcher.Launch(phone.App);
            phone.WaitIdle();
            return phone;
        }

        /// <summary>
        /// Returns the app assembly: a loaded assembly whose name starts with "BelneLio.", else the first
        /// BelneLio.*.dll beside this program.
        /// </summary>
        /// <returns>The assembly.</returns>
        public static Assembly FindApp()
        {
            var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name.StartsWith("BelneLio.", StringComparison.Ordinal));
            if (loaded != null)
            {
                return loaded;
            }

            var file = Directory.GetFiles(AppContext.BaseDirectory, "BelneLio.*.dll").OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
            return file != null ? Assembly.LoadFrom(file) : throw new InvalidOperationException("No BelneLio.* app assembly is loaded or beside " + AppContext.BaseDirectory);
        }

        /// <summary>
        /// Prints the screen (after letting the app settle). One element a line, indented by nesting.
        /// Toasts, opened URIs and crashes are printed once, on the first screen after they happened.
        /// </summary>
        /// <returns>The screen as text.</returns>
        public string Screen()
        {
            WaitIdle();
            return Print();
        }

        /// <summary>
        /// Taps an element found by x:Name, the picture it shows or shown text (a button, an image button, a tappable
        /// view, a list row, a tab, a toolbar item, a switch or check box); the top dialog over the activity takes taps first.
        /// </summary>
        /// <param name="nameOrText">The x:Name or picture, or the text shown.</param>
        public void Tap(string nameOrText)
        {
            Act(() => Touch.Tap(Find(nameOrText).Element, nameOrText));
        }

        /// <summary>
        /// Taps a list row.
        /// </summary>
        /// <param name="list">The list's x:Name, or its index among the lists on the top layer (0 = first).</param>
        /// <param name="row">The row index (0 = first), or a text shown in the row.</param>
        public void Row(string list, string row)
        {
            Act(() =>
            {
                var listNode = FindList(list);
                var nodes = ScreenNodes();
                var rows = nodes.Where(n => n.List == listNode.Element).ToList();
                var target = int.TryParse(row, out var index) ? rows.FirstOrDefault(n => n.Row.Index == index)
                    : rows.FirstOrDefault(n => RowText(nodes, n).IndexOf(row, StringComparison.OrdinalIgnoreCase) >= 0);
                if (target == null)
                {
                    throw new InvalidOperationException("No row '" + row + "' in " + list + " (" + rows.Count + " rows)");
                }

                Touch.TapRow(target.List, target.Row);
            });
        }

        /// <summary>
        /// Types into an entry, editor or search bar (or the first one inside the named element): it gets the
        /// focus and its text becomes the given text.
        /// </summary>
        /// <param name="name">The x:Name (or shown text) of the field.</param>
        /// <param name="text">The text.</param>
        public void Type(string name, string text)
        {
            Act(() => Touch.Type(Find(name).Element, text));
        }

        /// <summary>
        /// Presses the keyboard's enter key in a field (Entry.Completed, SearchBar search).
        /// </summary>
        /// <param name="name">The x:Name of the field, or null for the focused one.</param>
        public void Submit(string name = null)
        {
            Act(() => Touch.Submit(name == null ? HeadlessPlatform.Focused : Find(name).Element));
        }

        /// <summary>
        /// Presses back: dismisses an alert or sheet, cancels a cancelable dialog over the activity, else the
        /// activity handles it (the app's navigation; at the root the activity finishes).
        /// </summary>
        public void Back()
        {
            Act(() =>
            {
                var dialog = Android.Headless.Screen.Dialogs.LastOrDefault();
                var overlay = Android.Headless.Screen.Overlays.LastOrDefault();
                if (dialog != null)
                {
                    dialog.Dismiss();
                }
                else if (overlay != null)
                {
                    if (overlay.Cancelable)
                    {
                        overlay.Dialog.Cancel();
                    }
                }
                else if (Launcher.IsForeground)
                {
                    Launcher.Activity.OnBackPressed();
                }
            });
        }

        /// <summary>
        /// Presses a button of the alert, action sheet or prompt on top.
        /// </summary>
        /// <param name="button">The button text.</param>
        public void Answer(string button)
        {
            Act(() => TopDialog().Answer(button));
        }

        /// <summary>
        /// Types into the prompt on top and accepts it.
        /// </summary>
        /// <param name="text">The text.</param>
        public void Prompt(string text)
        {
            Act(() => TopDialog().Submit(text));
        }

        /// <summary>
        /// Scrolls a list to its end (rows appear; an ItemsView reports the remaining-items threshold).
        /// </summary>
        /// <param name="list">The list's x:Name, or its index among the lists on the top layer.</param>
        public void Scroll(string list)
        {
            Act(() => Lists.Scroll(FindList(list).Element));
        }

        /// <summary>
        /// Pulls a list (or the pull-to-refresh view holding it) down until it refreshes: a pullable view
        /// raises its refresh, a ListView or RefreshView starts refreshing.
        /// </summary>
        /// <param name="name">The x:Name of the list or of the pullable view.</param>
        public void Pull(string name)
        {
            Act(() =>
            {
                for (Element e = Find(name).Element; e != null; e = e.Parent)
                {
                    var pull = e.GetType().GetMethod("Pull", System.Type.EmptyTypes);
                    if (pull != null)
                    {
                        pull.Invoke(e, null);
                        return;
                    }

                    if (e is ListView listView && listView.IsPullToRefreshEnabled)
                    {
                        listView.BeginRefresh();
                        return;
                    }

                    if (e is RefreshView refreshView)
                    {
                        refreshView.IsRefreshing = true;
                        return;
                    }
                }

                throw new InvalidOperationException(name + " can't be pulled to refresh");
            });
        }

        /// <summary>
        /// Swipes a carousel to its next (left) or previous (right) item.
        /// </summary>
        /// <param name="name">The x:Name of the carousel, or its index among the lists on the top layer.</param>
        /// <param name="left">Whether the finger moves left (to the next item).</param>
        public void Swipe(string name, bool left = true)
        {
            Act(() =>
            {
                var carousel = FindList(name).Element as CarouselView ?? throw new InvalidOperationException(name + " is not a carousel");
                var count = Lists.Rows(carousel).Count;
                carousel.Position = Math.Max(0, Math.Min(count - 1, carousel.Position + (left ? 1 : -1)));
            });
        }

        /// <summary>
        /// Lets time pass (a download goes on), then waits for the app to settle.
        /// </summary>
        /// <param name="seconds">The seconds.</param>
        public void Wait(double seconds)
        {
            Thread.Sleep(TimeSpan.FromSeconds(seconds));
            WaitIdle();
        }

        /// <summary>
        /// Loses the network: Xamarin.Essentials Connectivity reports NetworkAccess.None.
        /// </summary>
        public void Offline()
        {
            SetNetwork("None");
        }

        /// <summary>
        /// Gets the network back: Xamarin.Essentials Connectivity reports NetworkAccess.Internet.
        /// </summary>
        public void Online()
        {
            SetNetwork("Internet");
        }

        /// <summary>
        /// Puts a finger on the fingerprint sensor while the app asks for a scan: the enrolled finger
        /// (matched) or another one.
        /// </summary>
        /// <param name="matched">Whether the finger is the enrolled one.</param>
        public void Finger(bool matched)
        {
            if (!Plugin.Fingerprint.FingerprintImplementation.Scan(matched))
            {
                throw new InvalidOperationException("The app is not asking for a fingerprint.");
            }

            WaitIdle();
        }

        /// <summary>
        /// Goes to the home screen: the activity is paused and stopped (the app sleeps).
        /// </summary>
        public void Sleep()
        {
            Launcher.Home();
            WaitIdle();
        }

        /// <summary>
        /// Comes back to the app: the activity restarts and resumes (or the app is launched again when its
        /// activity finished, in a new process).
        /// </summary>
        public void Resume()
        {
            if (Launcher.Activity == null)
            {
                MainLoop.Main.Invoke(() => AppProcess.End(App));
            }

            Launcher.Resume();
            WaitIdle();
        }

        /// <summary>
        /// Delivers a Firebase data message: the app's FirebaseMessagingService is created and its
        /// OnMessageReceived runs (on a worker thread, as Firebase does) with the data.
        /// </summary>
        /// <param name="data">The data payload.</param>
        public void Push(IDictionary<string, string> data)
        {
            var type = App.GetTypes().FirstOrDefault(t => typeof(FirebaseMessagingService).IsAssignableFrom(t) && !t.IsAbstract)
                ?? throw new InvalidOperationException("The app has no FirebaseMessagingService");
            var builder = new RemoteMessage.Builder("fcm").SetMessageId(Guid.NewGuid().ToString("N"));
            foreach (var pair in data)
            {
                builder.AddData(pair.Key, pair.Value);
            }

            var service = (FirebaseMessagingService)Activator.CreateInstance(type);
            Task.Run(() =>
            {
                service.OnCreate();
                service.OnMessageReceived(builder.Build());
            }).GetAwaiter().GetResult();
            WaitIdle();
        }

        /// <summary>
        /// Taps a notification in the tray: its intent starts (or is delivered to) the activity.
        /// </summary>
        /// <param name="position">The position in the tray as printed (1 = first).</param>
        public void OpenNotification(int position)
        {
            var tray = Android.Headless.Screen.Notifications;
            if (position < 1 || position > tray.Count)
            {
                throw new InvalidOperationException("No notification " + position + " (the tray holds " + tray.Count + ")");
            }

            Act(() => tray[position - 1].Tap());
        }

        /// <summary>
        /// Waits until the screen shows a text (or the timeout passes).
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="timeout">The timeout, or null for <see cref="Timeout"/>.</param>
        /// <returns>True when the text showed.</returns>
        public bool WaitFor(string text, TimeSpan? timeout = null)
        {
            var clock = Stopwatch.StartNew();
            while (true)
            {
                WaitIdle();
                if (Invoke(() => ScreenNodes().Any(n => n.Line?.Contains(text) == true) || Overlaid(text)))
                {
                    return true;
                }

                if (clock.Elapsed > (timeout ?? Timeout))
                {
                    return false;
                }

                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Runs code on the UI thread and returns its result.
        /// </summary>
        /// <typeparam name="T">The result type.</typeparam>
        /// <param name="func">The code.</param>
        /// <returns>The result.</returns>
        public T Invoke<T>(Func<T> func)
        {
            return MainLoop.Main.Invoke(func);
        }

        /// <summary>
        /// Waits until the UI loop has been without work for <see cref="Quiet"/>, no HTTP call is in flight and
        /// the last answer came <see cref="HttpSettle"/> ago, realising newly visible pages and list rows in
        /// between (at most <see cref="Timeout"/>).
        /// </summary>
        public void WaitIdle()
        {
            var clock = Stopwatch.StartNew();
            for (var round = 0; round < 10; round++)
            {
                while (clock.Elapsed < Timeout && (MainLoop.Main.IsBusy || MainLoop.Main.SinceLastWork < Quiet
                    || HttpTracker.InFlight > 0 || HttpTracker.SinceLastEvent < HttpSettle))
                {
                    Thread.Sleep(5);
                }

                var changed = Invoke(() =>
                {
                    HeadlessPlatform.Refresh();
                    var appeared = false;
                    foreach (var node in ScreenNodes().Where(n => n.Element != null && n.Row == null && Lists.IsList(n.Element)))
                    {
                        appeared |= Lists.Appear(node.Element);
                    }

                    return appeared;
                });
                if (!changed && !MainLoop.Main.IsBusy || clock.Elapsed >= Timeout)
                {
                    break;
                }
            }

            CollectErrors();
        }

        /// <summary>
        /// Runs one command line (see <see cref="Commands"/>) and returns the screen after it, or the error.
        /// </summary>
        /// <param name="line">The command line.</param>
        /// <returns>The screen, or "error: ..." followed by the screen.</returns>
        public string Run(string line)
        {
            var words = (line ?? string.Empty).Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var verb = words.Length > 0 ? words[0].ToLowerInvariant() : string.Empty;
            var rest = words.Length > 1 ? words[1].Trim() : string.Empty;
            try
            {
                switch (verb)
                {
                    case "":
                    case "screen":
                        break;
                    case "tap":
                        Tap(Required(rest));
                        break;
                    case "row":
                        var rowArgs = Split2(rest);
                        Row(rowArgs.Item1, rowArgs.Item2);
                        break;
                    case "type":
                        var typeArgs = Split2(rest);
                        Type(typeArgs.Item1, typeArgs.Item2 == "\"\"" ? string.Empty : typeArgs.Item2);
                        break;
                    case "submit":
                        Submit(rest.Length == 0 ? null : rest);
                        break;
                    case "back":
                        Back();
                        break;
                    case "answer":
                        Answer(Required(rest));
                        break;
                    case "prompt":
                        Prompt(rest);
                        break;
                    case "scroll":
                        Scroll(Required(rest));
                        break;
                    case "pull":
                        Pull(Required(rest));
                        break;
                    case "swipe":
                        var swipeArgs = Words(rest).ToList();
                        Swipe(Required(swipeArgs.FirstOrDefault()), swipeArgs.Skip(1).FirstOrDefault() != "right");
                        break;
                    case "offline":
                        Offline();
                        break;
                    case "online":
                        Online();
                        break;
                    case "sleep":
                        Sleep();
                        break;
                    case "resume":
                        Resume();
                        break;
                    case "push":
                        Push(Words(rest).Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : string.Empty));
                        break;
                    case "notification":
                        OpenNotification(int.Parse(Required(rest)));
                        break;
                    case "finger":
                        Finger(Required(rest) == "ok");
                        break;
                    case "wait":
                        Wait(double.Parse(Required(rest), System.Globalization.CultureInfo.InvariantCulture));
                        break;
                    default:
                        throw new InvalidOperationException("Unknown command '" + verb + "'. " + Commands);
                }

                return Screen();
            }
            catch (Exception ex) when (!(ex is OutOfMemoryException))
            {
                return "error: " + ex.Message + Environment.NewLine + Screen();
            }
        }

        /// <summary>
        /// Gets the list of commands.
        /// </summary>
        public static string Commands => "Commands: tap <name|picture|text> | row <list-name|index> <index|text> | type <name> <text|\"\"> | submit [name] | back | "
            + "answer <button> | prompt <text> | scroll <list-name|index> | pull <name> | swipe <list-name|index> [left|right] | offline | online | sleep | resume | push key=value ... (\"quotes\" keep spaces) | "
            + "notification <n> | finger ok|fail | wait <seconds> | screen | quit";

        /// <summary>
        /// Finishes the app's activity.
        /// </summary>
        public void Dispose()
        {
            var activity = Launcher.Activity;
            if (activity != null)
            {
                MainLoop.Main.Invoke(() => activity.Finish());
                WaitIdle();
            }
        }

        private static string Required(string value)
        {
            return value.Length > 0 ? value : throw new InvalidOperationException("The command needs an argument. " + Commands);
        }

        private static IEnumerable<string> Words(string value)
        {
            var word = new StringBuilder();
            var quoted = false;
            foreach (var c in value + " ")
            {
                if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (c == ' ' && !quoted)
                {
                    if (word.Length > 0)
                    {
                        yield return word.ToString();
                    }

                    word.Clear();
                }
                else
                {
                    word.Append(c);
                }
            }
        }

        private static Tuple<string, string> Split2(string value)
        {
            var parts = value.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            return parts.Length == 2 ? Tuple.Create(parts[0], parts[1]) : throw new InvalidOperationException("The command needs two arguments. " + Commands);
        }

        private static PendingDialog TopDialog()
        {
            return Android.Headless.Screen.Dialogs.LastOrDefault() ?? throw new InvalidOperationException("No alert, action sheet or prompt is showing");
        }

        private static List<Node> ScreenNodes()
        {
            return ScreenReader.Read().SelectMany(l => l.Nodes).ToList();
        }

        private static string RowText(List<Node> nodes, Node rowNode)
        {
            var start = nodes.IndexOf(rowNode);
            var texts = new List<string> { rowNode.Text };
            for (var i = start + 1; start >= 0 && i < nodes.Count && nodes[i].Depth > rowNode.Depth; i++)
            {
                texts.Add(nodes[i].Text);
                texts.Add(nodes[i].Name);
            }

            return string.Join("\n", texts.Where(t => t != null));
        }

        private static bool Overlaid(string text)
        {
            return Android.Headless.Screen.Dialogs.Any(d => (d.Title + "\n" + d.Message + "\n" + string.Join("\n", d.Buttons)).Contains(text));
        }

        private void Act(Action action)
        {
            WaitIdle();
            Invoke<object>(() =>
            {
                action();
                return null;
            });
            WaitIdle();
        }

        private Node Find(string query)
        {
            if (Android.Headless.Screen.Dialogs.Count > 0)
            {
                throw new InvalidOperationException("An alert is showing; answer it first");
            }

            var nodes = TopLayer().Where(n => n.Element != null).ToList();
            var at = query.LastIndexOf('@');
            if (at > 0 && int.TryParse(query.Substring(at + 1), out var nth)
                && nodes.Where(n => n.Name == query.Substring(0, at) || n.Picture == query.Substring(0, at)).ElementAtOrDefault(nth) is { } nthNode)
            {
                // "name@n": the n-th element (0 = first) of that x:Name or picture, e.g. the switch of a list's second row.
                return nthNode;
            }

            var found = nodes.FirstOrDefault(n => n.Name == query || n.Picture == query)
                ?? nodes.FirstOrDefault(n => n.Text == query)
                ?? nodes.FirstOrDefault(n => string.Equals(n.Name, query, StringComparison.OrdinalIgnoreCase) || string.Equals(n.Text, query, StringComparison.OrdinalIgnoreCase))
                ?? nodes.FirstOrDefault(n => n.Text?.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0);
            return found ?? throw new InvalidOperationException("Nothing named or showing '" + query + "' on the screen");
        }

        private Node FindList(string query)
        {
            var lists = TopLayer().Where(n => n.Element != null && n.Row == null && (Lists.IsList(n.Element) || n.Element is Syncfusion.ListView.XForms.SfListView)).ToList();
            var found = int.TryParse(query, out var index) ? lists.ElementAtOrDefault(index) : lists.FirstOrDefault(n => n.Name == query);
            return found ?? throw new InvalidOperationException("No list '" + query + "' on the screen (" + lists.Count + " lists)");
        }

        private static List<Node> TopLayer()
        {
            var layers = ScreenReader.Read();
            return layers.Count > 0 ? layers[layers.Count - 1].Nodes : new List<Node>();
        }

        private void SetNetwork(string access)
        {
            var connectivity = System.Type.GetType("Xamarin.Essentials.Connectivity, Xamarin.Essentials")
                ?? throw new InvalidOperationException("No Xamarin.Essentials.Connectivity in this app");
            var setter = connectivity.GetMethod("SetNetworkAccess", BindingFlags.Public | BindingFlags.Static)
                ?? throw new InvalidOperationException("Xamarin.Essentials.Connectivity has no SetNetworkAccess");
            var parameter = setter.GetParameters()[0].ParameterType;
            Act(() => setter.Invoke(null, new[] { Enum.Parse(parameter, access) }));
        }

        private void CollectErrors()
        {
            var taken = MainLoop.Main.TakeErrors();
            lock (_errors)
            {
                _errors.AddRange(taken);
                _pendingErrors.AddRange(taken);
            }
        }

        private string Print()
        {
            var text = new StringBuilder();
            Invoke<object>(() =>
            {
                if (Launcher.Activity == null)
                {
                    text.AppendLine("home screen (the app is not running)");
                }
                else if (!Launcher.IsForeground)
                {
                    text.AppendLine("home screen (the app is in the background)");
                }
                else
                {
                    foreach (var node in ScreenNodes().Where(n => n.Line != null))
                    {
                        text.Append(' ', node.Depth * 2).AppendLine(node.Line);
                    }
                }

                if (Plugin.Fingerprint.FingerprintImplementation.PendingReason != null)
                {
                    text.Append("fingerprint ").AppendLine(ScreenReader.Quote(Plugin.Fingerprint.FingerprintImplementation.PendingReason));
                }

                foreach (var dialog in Android.Headless.Screen.Dialogs)
                {
                    var kind = dialog.Kind == DialogKind.Alert ? "alert" : dialog.Kind == DialogKind.ActionSheet ? "sheet" : "prompt";
                    text.Append(kind).Append(' ').Append(ScreenReader.Quote(dialog.Title));
                    if (dialog.Message != null)
                    {
                        text.Append(' ').Append(ScreenReader.Quote(dialog.Message));
                    }

                    if (dialog.Kind == DialogKind.Prompt)
                    {
                        text.Append(" text=").Append(ScreenReader.Quote(dialog.Text));
                        if (!string.IsNullOrEmpty(dialog.Placeholder))
                        {
                            text.Append(" placeholder=").Append(ScreenReader.Quote(dialog.Placeholder));
                        }
                    }

                    text.AppendLine(string.Concat(dialog.Buttons.Select(b => " [" + b + "]")));
                }

                return null;
            });

            var toasts = Android.Headless.Screen.Toasts;
            foreach (var toast in toasts.Skip(_toastsPrinted))
            {
                text.Append("toast ").AppendLine(ScreenReader.Quote(toast.Text));
            }

            _toastsPrinted = toasts.Count;
            var tray = Android.Headless.Screen.Notifications;
            for (var i = 0; i < tray.Count; i++)
            {
                var n = tray[i];
                text.Append("notification ").Append(i + 1).Append(' ').Append(ScreenReader.Quote(n.Title)).Append(' ').Append(ScreenReader.Quote(n.Text))
                    .Append(" channel=").Append(n.ChannelId);
                var extras = n.Intent?.Extras;
                foreach (var key in extras?.KeySet() ?? Array.Empty<string>())
                {
                    text.Append(' ').Append(key).Append('=').Append(extras.GetString(key));
                }

                text.AppendLine();
            }

            var uris = Android.Headless.Screen.OpenedUris;
            foreach (var uri in uris.Skip(_urisPrinted))
            {
                text.Append("browser ").AppendLine(uri.ToString());
            }

            _urisPrinted = uris.Count;
            var actions = Xamarin.Essentials.DeviceActions.Log;
            foreach (var action in actions.Skip(Math.Min(_actionsPrinted, actions.Count)))
            {
                text.AppendLine(action);
            }

            _actionsPrinted = actions.Count;
            lock (_errors)
            {
                foreach (var error in _pendingErrors)
                {
                    text.Append("crash ").Append(error.GetType().FullName).Append(": ").AppendLine(error.Message.Replace("\n", " "));
                }

                _pendingErrors.Clear();
            }

            return text.ToString();
        }
    }
}
