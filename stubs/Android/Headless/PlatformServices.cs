// Stand-in for the Xamarin.Forms Android platform services (not usable on this platform): runtime platform
// "Android", main-thread dispatch to the UI loop, the animation ticker, timers, named font sizes, native sizes
// estimated from text, streams over HTTP, a folder-backed isolated store, system styles and device info.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Android.Headless
{
    /// <summary>
    /// The platform services Xamarin.Forms calls.
    /// </summary>
    internal sealed class HeadlessPlatformServices : IPlatformServices
    {
        private static readonly HttpClient _http = new HttpClient();

        /// <inheritdoc/>
        public bool IsInvokeRequired => !MainLoop.Main.IsLoopThread;

        /// <inheritdoc/>
        public OSAppTheme RequestedTheme { get; set; } = OSAppTheme.Light;

        /// <inheritdoc/>
        public string RuntimePlatform => Device.Android;

        /// <inheritdoc/>
        public void BeginInvokeOnMainThread(Action action)
        {
            MainLoop.Main.Post(action);
        }

        /// <inheritdoc/>
        public Ticker CreateTicker()
        {
            return new HeadlessTicker();
        }

        /// <summary>
        /// Returns the loaded assemblies, after loading those the application's assemblies reference (an
        /// APK carries them all), so [assembly: Dependency] and ExportRenderer attributes are found.
        /// </summary>
        /// <returns>The assemblies.</returns>
        public Assembly[] GetAssemblies()
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(IsApplicationAssembly).ToArray())
            {
                foreach (var reference in assembly.GetReferencedAssemblies())
                {
                    try
                    {
                        Assembly.Load(reference);
                    }
                    catch (Exception ex) when (ex is IOException || ex is BadImageFormatException)
                    {
                        // A reference that is not shipped beside the application is not part of it.
                    }
                }
            }

            return AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).ToArray();
        }

        /// <inheritdoc/>
        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        /// <inheritdoc/>
        public string GetMD5Hash(string input)
        {
            using (var md5 = MD5.Create())
            {
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// Returns the Android size of a named font size.
        /// </summary>
        /// <param name="size">The named size.</param>
        /// <param name="targetElementType">The element type.</param>
        /// <param name="useOldSizes">Whether the pre-Material sizes are used.</param>
        /// <returns>The size.</returns>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro:
                    return useOldSizes ? 9 : 10;
                case NamedSize.Small:
                    return useOldSizes ? 11 : 14;
                case NamedSize.Medium:
                    return useOldSizes ? 14 : 17;
                case NamedSize.Large:
                    return useOldSizes ? 18 : 22;
                case NamedSize.Body:
                    return 16;
                case NamedSize.Caption:
                    return 12;
                case NamedSize.Header:
                    return 96;
                case NamedSize.Subtitle:
                    return 16;
                case NamedSize.Title:
                    return 24;
                default:
                    return 14;
            }
        }

        /// <summary>
        /// Returns a platform colour by name; Android defines no named colours.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The default colour.</returns>
        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        /// <inheritdoc/>
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            return _http.GetStreamAsync(uri, cancellationToken);
        }

        /// <inheritdoc/>
        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            return new FolderStorage(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IsolatedStorage"));
        }

        /// <summary>
        /// Hands a URI to the browser (shown on the screen).
        /// </summary>
        /// <param name="uri">The URI.</param>
        public void OpenUriAction(Uri uri)
        {
            Screen.OpenUri(uri);
        }

        /// <summary>
        /// Quits: the foreground activity finishes.
        /// </summary>
        public void QuitApplication()
        {
            Launcher.Activity?.Finish();
        }

        /// <summary>
        /// Runs a callback on the UI loop after each interval until it returns false.
        /// </summary>
        /// <param name="interval">The interval.</param>
        /// <param name="callback">The callback.</param>
        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => MainLoop.Main.Post(() =>
            {
                if (callback())
                {
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                }
                else
                {
                    timer.Dispose();
                }
            }));
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// Estimates the native size of a view from its text and kind (there is no native measure pass).
        /// </summary>
        /// <param name="view">The view.</param>
        /// <param name="widthConstraint">The width available.</param>
        /// <param name="heightConstraint">The height available.</param>
        /// <returns>The size.</returns>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            var fill = double.IsInfinity(widthConstraint) ? 200 : widthConstraint;
            Size size;
            switch (view)
            {
                case Label label:
                    var oneLine = label.LineBreakMode != LineBreakMode.WordWrap && label.LineBreakMode != LineBreakMode.CharacterWrap;
                    var text = TextEstimate.Measure(label.FormattedText?.ToString() ?? label.Text, label.FontSize, widthConstraint, oneLine ? 1 : label.MaxLines);
                    size = new Size(text.Width, text.Height);
                    break;
                case Button button:
                    var caption = TextEstimate.Measure(button.Text, button.FontSize, double.PositiveInfinity);
                    size = new Size(Math.Max(88, caption.Width + 32), Math.Max(48, caption.Height + 24));
                    break;
                case Editor editor:
                    size = new Size(fill, Math.Max(48, TextEstimate.Measure(editor.Text, editor.FontSize, fill).Height + 24));
                    break;
                case Entry _:
                case SearchBar _:
                case Picker _:
                case DatePicker _:
                case TimePicker _:
                    size = new Size(fill, 48);
                    break;
                case Switch _:
                    size = new Size(52, 32);
                    break;
                case CheckBox _:
                    size = new Size(32, 32);
                    break;
                case Slider _:
                    size = new Size(fill, 32);
                    break;
                case ProgressBar _:
                    size = new Size(fill, 4);
                    break;
                case WebView _:
                    size = new Size(fill, double.IsInfinity(heightConstraint) ? 200 : heightConstraint);
                    break;
                default:
                    size = new Size(48, 48);
                    break;
            }

            return new SizeRequest(size, new Size(Math.Min(size.Width, 48), Math.Min(size.Height, 48)));
        }

        private static bool IsApplicationAssembly(Assembly assembly)
        {
            var name = assembly.GetName().Name;
            return !assembly.IsDynamic && !name.StartsWith("System", StringComparison.Ordinal) && !name.StartsWith("Microsoft", StringComparison.Ordinal)
                && name != "netstandard" && name != "mscorlib" && !name.StartsWith("xunit", StringComparison.Ordinal);
        }
    }

    /// <summary>
    /// Drives animations: a frame every 16 ms on the UI loop while any animation runs.
    /// </summary>
    internal sealed class HeadlessTicker : Ticker
    {
        private Timer _timer;
        private int _framePending;

        /// <inheritdoc/>
        protected override void EnableTimer()
        {
            _timer ??= new Timer(_ => PostFrame(), null, 16, 16);
        }

        /// <inheritdoc/>
        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }

        private void PostFrame()
        {
            if (Interlocked.Exchange(ref _framePending, 1) == 0)
            {
                MainLoop.Main.Post(() =>
                {
                    Interlocked.Exchange(ref _framePending, 0);
                    SendSignals();
                });
            }
        }
    }

    /// <summary>
    /// The platform's text styles (Device.Styles keys), at Android's sizes.
    /// </summary>
    internal sealed class HeadlessSystemResources : ISystemResourcesProvider
    {
        /// <inheritdoc/>
        public IResourceDictionary GetSystemResources()
        {
            var resources = new ResourceDictionary();
            resources[Device.Styles.TitleStyleKey] = LabelStyle(24);
            resources[Device.Styles.SubtitleStyleKey] = LabelStyle(16);
            resources[Device.Styles.BodyStyleKey] = LabelStyle(16);
            resources[Device.Styles.CaptionStyleKey] = LabelStyle(12);
            resources[Device.Styles.ListItemTextStyleKey] = LabelStyle(16);
            resources[Device.Styles.ListItemDetailTextStyleKey] = LabelStyle(14);
            return resources;
        }

        private static Style LabelStyle(double fontSize)
        {
            var style = new Style(typeof(Label));
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = fontSize });
            return style;
        }
    }

    /// <summary>
    /// The phone's screen: 1080 x 2340 pixels at density 2.625, portrait.
    /// </summary>
    internal sealed class HeadlessDeviceInfo : DeviceInfo
    {
        private readonly Util.DisplayMetrics _metrics = Content.Res.Resources.System.DisplayMetrics;

        /// <summary>
        /// Initializes a new instance of the <see cref="HeadlessDeviceInfo"/> class (portrait).
        /// </summary>
        public HeadlessDeviceInfo()
        {
            CurrentOrientation = DeviceOrientation.Portrait;
        }

        /// <inheritdoc/>
        public override Size PixelScreenSize => new Size(_metrics.WidthPixels, _metrics.HeightPixels);

        /// <inheritdoc/>
        public override Size ScaledScreenSize => new Size(_metrics.WidthPixels / _metrics.Density, _metrics.HeightPixels / _metrics.Density);

        /// <inheritdoc/>
        public override double ScalingFactor => _metrics.Density;
    }

    /// <summary>
    /// An isolated store kept in a folder.
    /// </summary>
    internal sealed class FolderStorage : IIsolatedStorageFile
    {
        private readonly string _root;

        /// <summary>
        /// Initializes a new instance of the <see cref="FolderStorage"/> class.
        /// </summary>
        /// <param name="root">The folder.</param>
        public FolderStorage(string root)
        {
            _root = root;
            Directory.CreateDirectory(root);
        }

        /// <inheritdoc/>
        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        /// <inheritdoc/>
        public Task<bool> GetDirectoryExistsAsync(string path)
        {
            return Task.FromResult(Directory.Exists(Full(path)));
        }

        /// <inheritdoc/>
        public Task<bool> GetFileExistsAsync(string path)
        {
            return Task.FromResult(File.Exists(Full(path)));
        }

        /// <inheritdoc/>
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path)
        {
            return Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        }

        /// <inheritdoc/>
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access));
        }

        /// <inheritdoc/>
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        private string Full(string path)
        {
            return Path.Combine(_root, path);
        }
    }
}
