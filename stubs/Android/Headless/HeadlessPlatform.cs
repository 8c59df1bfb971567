// Stand-in for the Xamarin.Forms Android platform (not usable on this platform): installs the headless platform
// (Forms.Init) and attaches an application to the phone's screen (LoadApplication): elements are platform-enabled
// and get their exported renderers, focus requests are honoured, the visible pages are laid out at the phone's
// size, Shell content is realised, Appearing/Disappearing follow what is visible, dialogs shown over the activity
// become overlays, and DisplayAlert/ActionSheet/Prompt wait on the screen for an answer.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Android.App;
using Android.Content;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Application = Xamarin.Forms.Application;

namespace Android.Headless
{
    /// <summary>
    /// The headless Xamarin.Forms platform: what is attached to the screen and what is visible.
    /// </summary>
    public static class HeadlessPlatform
    {
        private static readonly object _signals = new object();
        private static readonly ConditionalWeakTable<Element, object> _attached = new ConditionalWeakTable<Element, object>();
        private static List<Page> _shown = new List<Page>();
        private static Activity _activity;
        private static VisualElement _focused;
        private static bool _refreshPosted;

        /// <summary>
        /// Gets the context Xamarin.Forms was started with.
        /// </summary>
        public static Context Context { get; private set; }

        /// <summary>
        /// Gets the application shown, or null.
        /// </summary>
        public static Application Application { get; private set; }

        /// <summary>
        /// Gets the width of the screen in device-independent units.
        /// </summary>
        public static double Width => Device.Info.ScaledScreenSize.Width;

        /// <summary>
        /// Gets the height of the screen in device-independent units.
        /// </summary>
        public static double Height => Device.Info.ScaledScreenSize.Height;

        /// <summary>
        /// Gets the element that has the focus (and the soft keyboard), or null.
        /// </summary>
        public static VisualElement Focused => _focused;

        /// <summary>
        /// Attaches an element and its logical descendants to the platform: platform-enabled, focus requests
        /// honoured, an exported renderer (or cell renderer) created for it.
        /// </summary>
        /// <param name="element">The element.</param>
        public static void Attach(Element element)
        {
            if (element == null)
            {
                return;
            }

            if (!_attached.TryGetValue(element, out _))
            {
                _attached.Add(element, null);
                AttachOne(element);
            }

            foreach (var child in ((IElementController)element).LogicalChildren.ToArray())
            {
                Attach(child);
            }
        }

        /// <summary>
        /// Returns the pages on the screen under the overlays, outermost first: the main page (or the top
        /// modal page) and, inside it, the current page of each container (Shell, navigation, tabs, flyout).
        /// </summary>
        /// <returns>The pages.</returns>
        public static IReadOnlyList<Page> VisiblePages()
        {
            var pages = new List<Page>();
            var root = Application?.MainPage;
            if (root != null)
            {
                var modals = root.Navigation.ModalStack;
                AddChain(modals.Count > 0 ? modals[modals.Count - 1] : root, pages);
            }

            return pages;
        }

        /// <summary>
        /// Brings the platform in line with what is visible: Shell content realised, visible pages attached
        /// and laid out at the screen's size, Appearing sent to pages that became visible and Disappearing to
        /// pages (other than containers) that stopped being visible.
        /// </summary>
        public static void Refresh()
        {
            _refreshPosted = false;
            if (Application == null)
            {
                return;
            }

            RealizeShell(Application.MainPage as Shell);
            var visible = VisiblePages().ToList();
            foreach (var page in visible)
            {
                RealizeShell(page as Shell);
                Attach(page);
                if (page.Bounds.Width != Width || page.Bounds.Height != Height)
                {
                    page.Layout(new Rectangle(0, 0, Width, Height));
                }
            }

            // Containers pass Appearing/Disappearing on to their current page, so only the pages that left
            // are told they disappeared, not the containers around them.
            var overlays = Screen.Overlays.Select(o => o.Page).Where(p => p != null);
            foreach (var page in _shown.Except(visible).Except(overlays).Where(p => !(p is Shell || p is IPageContainer<Page> || p is FlyoutPage)).Reverse().ToList())
            {
                page.SendDisappearing();
            }

            var before = _shown;
            _shown = visible;
            foreach (var page in visible.Except(before))
            {
                page.SendAppearing();
            }
        }

        /// <summary>
        /// Installs the platform services (Forms.Init).
        /// </summary>
        /// <param name="context">The activity.</param>
        internal static void Init(Context context)
        {
            Context = context;
            Device.SetIdiom(TargetIdiom.Phone);
            Device.Info = new HeadlessDeviceInfo();
            Device.PlatformServices = new HeadlessPlatformServices();
            DependencyService.Register<ISystemResourcesProvider, HeadlessSystemResources>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });

            MessagingCenter.Unsubscribe<Page, AlertArguments>(_signals, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(_signals, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(_signals, Page.PromptSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(_signals, Page.AlertSignalName, (page, args) => Screen.AddDialog(new PendingDialog(page, args)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(_signals, Page.ActionSheetSignalName, (page, args) => Screen.AddDialog(new PendingDialog(page, args)));
            MessagingCenter.Subscribe<Page, PromptArguments>(_signals, Page.PromptSignalName, (page, args) => Screen.AddDialog(new PendingDialog(page, args)));
        }

        /// <summary>
        /// Attaches an application to the screen (LoadApplication).
        /// </summary>
        /// <param name="application">The application.</param>
        /// <param name="activity">The activity that shows it.</param>
        internal static void Load(Application application, Activity activity)
        {
            Detach();
            Application = application;
            _activity = activity;
            application.DescendantAdded += OnDescendantAdded;
            application.PropertyChanged += OnApplicationPropertyChanged;
            Attach(application);
            Refresh();
        }

        /// <summary>
        /// Detaches the application of an activity that is destroyed.
        /// </summary>
        /// <param name="activity">The activity.</param>
        internal static void Unload(Activity activity)
        {
            if (activity == _activity)
            {
                Detach();
            }
        }

        /// <summary>
        /// Shows a dialog over the activity; a renderer's view shows its page, attached, laid out and appearing.
        /// </summary>
        /// <param name="dialog">The dialog.</param>
        internal static void ShowOverlay(Dialog dialog)
        {
            var page = (dialog.ContentView as IVisualElementRenderer)?.Element as Page;
            if (page != null)
            {
                Attach(page);
                if (page.Bounds.Width <= 0 || page.Bounds.Height <= 0)
                {
                    page.Layout(new Rectangle(0, 0, Width, Height));
                }
            }

            Screen.AddOverlay(new Overlay(dialog, page));
            page?.SendAppearing();
        }

        /// <summary>
        /// Takes a dialog off the screen; its page disappears.
        /// </summary>
        /// <param name="dialog">The dialog.</param>
        internal static void HideOverlay(Dialog dialog)
        {
            Screen.RemoveOverlay(dialog)?.Page?.SendDisappearing();
        }

        private static void Detach()
        {
            if (Application != null)
            {
                Application.DescendantAdded -= OnDescendantAdded;
                Application.PropertyChanged -= OnApplicationPropertyChanged;
            }

            Application = null;
            _activity = null;
            _focused = null;
            _shown = new List<Page>();
        }

        private static void AttachOne(Element element)
        {
            switch (element)
            {
                case VisualElement visual:
                    visual.IsPlatformEnabled = true;
                    visual.FocusChangeRequested += OnFocusChangeRequested;
                    if (Platform.GetRenderer(visual) == null && Platform.CreateExported(visual.GetType(), Context) is IVisualElementRenderer renderer)
                    {
                        renderer.SetElement(visual);
                        Platform.SetRenderer(visual, renderer);
                    }

                    break;
                case Cell cell:
                    (Platform.CreateExported(cell.GetType(), Context) as CellRenderer)?.GetCell(cell, null, null, Context);
                    break;
            }

            switch (element)
            {
                case Shell shell:
                    shell.Navigated += (s, e) => RequestRefresh();
                    break;
                case NavigationPage navigation:
                    navigation.Pushed += (s, e) => RequestRefresh();
                    navigation.Popped += (s, e) => RequestRefresh();
                    navigation.PoppedToRoot += (s, e) => RequestRefresh();
                    break;
            }

            if (element is Page || element is BaseShellItem)
            {
                element.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == "CurrentItem" || e.PropertyName == "CurrentPage" || e.PropertyName == "Detail" || e.PropertyName == "IsPresented")
                    {
                        RequestRefresh();
                    }
                };
            }
        }

        private static void AddChain(Page page, List<Page> pages)
        {
            pages.Add(page);
            Page inner = null;
            switch (page)
            {
                case Shell shell:
                    inner = shell.CurrentPage;
                    break;
                case IPageContainer<Page> container:
                    inner = container.CurrentPage;
                    break;
                case FlyoutPage flyout:
                    if (flyout.IsPresented && flyout.Flyout != null)
                    {
                        pages.Add(flyout.Flyout);
                    }

                    inner = flyout.Detail;
                    break;
            }

            if (inner != null && inner != page)
            {
                AddChain(inner, pages);
            }
        }

        private static void RealizeShell(Shell shell)
        {
            var content = shell?.CurrentItem?.CurrentItem?.CurrentItem;
            if (content != null)
            {
                ((IShellContentController)content).GetOrCreateContent();
            }
        }

        private static void RequestRefresh()
        {
            if (!_refreshPosted)
            {
                _refreshPosted = true;
                MainLoop.Main.Post(Refresh);
            }
        }

        private static void OnDescendantAdded(object sender, ElementEventArgs e)
        {
            Attach(e.Element);
            RequestRefresh();
        }

        private static void OnApplicationPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage))
            {
                RequestRefresh();
            }
        }

        private static void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs args)
        {
            var element = (VisualElement)sender;
            if (args.Focus)
            {
                if (_focused != null && _focused != element)
                {
                    ((IVisualElementController)_focused).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
                }

                _focused = element;
            }
            else if (_focused == element)
            {
                _focused = null;
            }

            ((IVisualElementController)element).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, args.Focus);
            args.Result = true;
        }
    }
}
