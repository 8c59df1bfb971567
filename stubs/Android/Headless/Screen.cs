// Stand-in for the Android display (not usable on this platform): what the headless phone shows besides the
// activity's pages: toasts, dialogs shown over the activity (overlays), the notification tray, pending alerts /
// action sheets / prompts, and the URIs handed to the browser. The Device reads and answers them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using AView = Android.Views.View;

namespace Android.Headless
{
    /// <summary>
    /// What the phone's screen shows besides the activity's pages. Thread-safe.
    /// </summary>
    public static class Screen
    {
        private static readonly object _lock = new object();
        private static readonly List<ShownToast> _toasts = new List<ShownToast>();
        private static readonly List<Overlay> _overlays = new List<Overlay>();
        private static readonly List<PendingDialog> _dialogs = new List<PendingDialog>();
        private static readonly List<TrayNotification> _tray = new List<TrayNotification>();
        private static readonly List<Uri> _opened = new List<Uri>();

        /// <summary>
        /// Gets every toast shown, oldest first.
        /// </summary>
        public static IReadOnlyList<ShownToast> Toasts => Snapshot(_toasts);

        /// <summary>
        /// Gets the dialogs showing over the activity, bottom first.
        /// </summary>
        public static IReadOnlyList<Overlay> Overlays => Snapshot(_overlays);

        /// <summary>
        /// Gets the alerts, action sheets and prompts waiting for an answer, oldest first.
        /// </summary>
        public static IReadOnlyList<PendingDialog> Dialogs => Snapshot(_dialogs);

        /// <summary>
        /// Gets the notifications in the tray, oldest first.
        /// </summary>
        public static IReadOnlyList<TrayNotification> Notifications => Snapshot(_tray);

        /// <summary>
        /// Gets the URIs handed to the browser, oldest first.
        /// </summary>
        public static IReadOnlyList<Uri> OpenedUris => Snapshot(_opened);

        /// <summary>
        /// Empties the screen (a phone starting afresh).
        /// </summary>
        public static void Clear()
        {
            lock (_lock)
            {
                _toasts.Clear();
                _overlays.Clear();
                _dialogs.Clear();
                _tray.Clear();
                _opened.Clear();
            }
        }

        /// <summary>
        /// Shows a toast.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="length">The length.</param>
        internal static void AddToast(string text, ToastLength length)
        {
            Change(() => _toasts.Add(new ShownToast(text, length, DateTime.Now)));
        }

        /// <summary>
        /// Shows a dialog over the activity.
        /// </summary>
        /// <param name="overlay">The overlay.</param>
        internal static void AddOverlay(Overlay overlay)
        {
            Change(() => _overlays.Add(overlay));
        }

        /// <summary>
        /// Takes a dialog off the screen.
        /// </summary>
        /// <param name="dialog">The dialog.</param>
        /// <returns>The overlay removed, or null.</returns>
        internal static Overlay RemoveOverlay(Dialog dialog)
        {
            Overlay removed = null;
            Change(() =>
            {
                removed = _overlays.FirstOrDefault(o => o.Dialog == dialog);
                _overlays.Remove(removed);
            });
            return removed;
        }

        /// <summary>
        /// Shows an alert, action sheet or prompt.
        /// </summary>
        /// <param name="dialog">The dialog.</param>
        internal static void AddDialog(PendingDialog dialog)
        {
            Change(() => _dialogs.Add(dialog));
        }

        /// <summary>
        /// Takes an answered alert, action sheet or prompt off the screen.
        /// </summary>
        /// <param name="dialog">The dialog.</param>
        internal static void RemoveDialog(PendingDialog dialog)
        {
            Change(() => _dialogs.Remove(dialog));
        }

        /// <summary>
        /// Posts a notification to the tray, replacing one with the same id.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="notification">The notification.</param>
        internal static void PostNotification(int id, Notification notification)
        {
            Change(() =>
            {
                _tray.RemoveAll(n => n.Id == id);
                _tray.Add(new TrayNotification(id, notification));
            });
        }

        /// <summary>
        /// Removes a notification from the tray.
        /// </summary>
        /// <param name="id">The id.</param>
        internal static void CancelNotification(int id)
        {
            Change(() => _tray.RemoveAll(n => n.Id == id));
        }

        /// <summary>
        /// Hands a URI to the browser.
        /// </summary>
        /// <param name="uri">The URI.</param>
        internal static void OpenUri(Uri uri)
        {
            Change(() => _opened.Add(uri));
        }

        private static IReadOnlyList<T> Snapshot<T>(List<T> list)
        {
            lock (_lock)
            {
                return list.ToArray();
            }
        }

        private static void Change(Action change)
        {
            lock (_lock)
            {
                change();
            }
        }
    }

    /// <summary>
    /// A toast that was shown.
    /// </summary>
    public sealed class ShownToast
    {
        internal ShownToast(string text, ToastLength length, DateTime shownAt)
        {
            Text = text;
            Length = length;
            ShownAt = shownAt;
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Gets the length.
        /// </summary>
        public ToastLength Length { get; }

        /// <summary>
        /// Gets when it was shown.
        /// </summary>
        public DateTime ShownAt { get; }
    }

    /// <summary>
    /// A dialog showing over the activity.
    /// </summary>
    public sealed class Overlay
    {
        internal Overlay(Dialog dialog, Page page)
        {
            Dialog = dialog;
            Page = page;
        }

        /// <summary>
        /// Gets the dialog.
        /// </summary>
        public Dialog Dialog { get; }

        /// <summary>
        /// Gets the Xamarin.Forms page the dialog's content view renders, or null for another view.
        /// </summary>
        public Page Page { get; }

        /// <summary>
        /// Gets the content view.
        /// </summary>
        public AView View => Dialog.ContentView;

        /// <summary>
        /// Gets a value indicating whether back cancels the dialog.
        /// </summary>
        public bool Cancelable => Dialog.Cancelable;
    }

    /// <summary>
    /// A notification in the tray.
    /// </summary>
    public sealed class TrayNotification
    {
        internal TrayNotification(int id, Notification notification)
        {
            Id = id;
            Notification = notification;
        }

        /// <summary>
        /// Gets the id.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// Gets the notification.
        /// </summary>
        public Notification Notification { get; }

        /// <summary>
        /// Gets the title.
        /// </summary>
        public string Title => Notification.Extras.GetString(Notification.ExtraTitle);

        /// <summary>
        /// Gets the text.
        /// </summary>
        public string Text => Notification.Extras.GetString(Notification.ExtraText);

        /// <summary>
        /// Gets the channel.
        /// </summary>
        public string ChannelId => Notification.ChannelId;

        /// <summary>
        /// Gets the intent a tap sends (with its extras), or null.
        /// </summary>
        public Intent Intent => Notification.ContentIntent?.Intent;

        /// <summary>
        /// Taps the notification: sends its content intent and, when it auto-cancels, removes it from the tray.
        /// </summary>
        public void Tap()
        {
            if (Notification.Flags.HasFlag(NotificationFlags.AutoCancel))
            {
                Screen.CancelNotification(Id);
            }

            Notification.ContentIntent?.Send();
        }
    }

    /// <summary>
    /// The kinds of dialogs Xamarin.Forms pages show.
    /// </summary>
    public enum DialogKind
    {
        /// <summary>DisplayAlert.</summary>
        Alert,

        /// <summary>DisplayActionSheet.</summary>
        ActionSheet,

        /// <summary>DisplayPromptAsync.</summary>
        Prompt,
    }

    /// <summary>
    /// An alert, action sheet or prompt waiting for an answer.
    /// </summary>
    public sealed class PendingDialog
    {
        private readonly AlertArguments _alert;
        private readonly ActionSheetArguments _sheet;
        private readonly PromptArguments _prompt;

        internal PendingDialog(Page page, AlertArguments args)
        {
            Kind = DialogKind.Alert;
            Page = page;
            _alert = args;
            Title = args.Title;
            Message = args.Message;
            Accept = args.Accept;
            Cancel = args.Cancel;
            Buttons = new[] { args.Accept, args.Cancel }.Where(b => b != null).ToArray();
        }

        internal PendingDialog(Page page, ActionSheetArguments args)
        {
            Kind = DialogKind.ActionSheet;
            Page = page;
            _sheet = args;
            Title = args.Title;
            Cancel = args.Cancel;
            Destruction = args.Destruction;
            Buttons = (args.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { args.Destruction, args.Cancel }).Where(b => b != null).ToArray();
        }

        internal PendingDialog(Page page, PromptArguments args)
        {
            Kind = DialogKind.Prompt;
            Page = page;
            _prompt = args;
            Title = args.Title;
            Message = args.Message;
            Accept = args.Accept;
            Cancel = args.Cancel;
            Placeholder = args.Placeholder;
            Text = args.InitialValue ?? string.Empty;
            Buttons = new[] { args.Accept, args.Cancel }.Where(b => b != null).ToArray();
        }

        /// <summary>
        /// Gets the kind.
        /// </summary>
        public DialogKind Kind { get; }

        /// <summary>
        /// Gets the page that asked.
        /// </summary>
        public Page Page { get; }

        /// <summary>
        /// Gets the title.
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// Gets the message (alerts and prompts).
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// Gets the accept button (alerts and prompts).
        /// </summary>
        public string Accept { get; }

        /// <summary>
        /// Gets the cancel button.
        /// </summary>
        public string Cancel { get; }

        /// <summary>
        /// Gets the destruction button (action sheets).
        /// </summary>
        public string Destruction { get; }

        /// <summary>
        /// Gets the placeholder of a prompt's field.
        /// </summary>
        public string Placeholder { get; }

        /// <summary>
        /// Gets the text in a prompt's field.
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// Gets the buttons in the order shown.
        /// </summary>
        public IReadOnlyList<string> Buttons { get; }

        /// <summary>
        /// Presses a button (matched exactly, else ignoring case).
        /// </summary>
        /// <param name="button">The button text.</param>
        public void Answer(string button)
        {
            var pressed = Buttons.FirstOrDefault(b => b == button) ?? Buttons.FirstOrDefault(b => string.Equals(b, button, StringComparison.OrdinalIgnoreCase));
            if (pressed == null)
            {
                throw new ArgumentException("The " + Kind + " has no button '" + button + "'; its buttons: " + string.Join(", ", Buttons));
            }

            Screen.RemoveDialog(this);
            switch (Kind)
            {
                case DialogKind.Alert:
                    _alert.SetResult(pressed == Accept);
                    break;
                case DialogKind.ActionSheet:
                    _sheet.SetResult(pressed);
                    break;
                default:
                    _prompt.SetResult(pressed == Accept ? Text : null);
                    break;
            }
        }

        /// <summary>
        /// Types into a prompt's field and presses its accept button.
        /// </summary>
        /// <param name="text">The text.</param>
        public void Submit(string text)
        {
            if (Kind != DialogKind.Prompt)
            {
                throw new InvalidOperationException("Only a prompt takes text; this is an " + Kind);
            }

            Text = _prompt.MaxLength >= 0 && text.Length > _prompt.MaxLength ? text.Substring(0, _prompt.MaxLength) : text;
            Answer(Accept);
        }

        /// <summary>
        /// Dismisses the dialog without a choice (back): an alert answers false, a sheet or prompt null.
        /// </summary>
        public void Dismiss()
        {
            Screen.RemoveDialog(this);
            switch (Kind)
            {
                case DialogKind.Alert:
                    _alert.SetResult(false);
                    break;
                case DialogKind.ActionSheet:
                    _sheet.SetResult(null);
                    break;
                default:
                    _prompt.SetResult(null);
                    break;
            }
        }
    }
}
