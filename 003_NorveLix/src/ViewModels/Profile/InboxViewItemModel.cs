using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Input;
using ApiSDK;
using NorveLix.Models;
using NorveLix.Services;
using NorveLix.Utils;
using NorveLix.Views.MainContent.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace NorveLix.ViewModels
{
    /// <summary>
    /// Page model of the inbox: the member's messages from the server, newest or oldest first, with
    /// the ones already opened marked read (their ids are kept under Constants.kInboxReadListIds).
    /// </summary>
    public class InboxViewItemModel : BaseViewModel, IQueryAttributable
    {
        private const string NewestFirst = "Newest";
        private const string OldestFirst = "Oldest";
        private const int TitleLength = 40;

        private ObservableCollection<MessageResult> _inboxInfo = new ObservableCollection<MessageResult>();
        private string _inboxHeader = "Inbox";
        private bool _isSortBtnEnabled;
        private string _sortByBtnEventText = NewestFirst;

        /// <summary>
        /// Goes back one page.
        /// </summary>
        public ICommand GoBackCommand { get; }

        /// <summary>
        /// Opens the sort options.
        /// </summary>
        public ICommand ExecuteSortAction { get; }

        /// <summary>
        /// The messages shown.
        /// </summary>
        public ObservableCollection<MessageResult> InboxInfo
        {
            get => _inboxInfo;
            set { _inboxInfo = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The page title, with the number of unread messages.
        /// </summary>
        public string InboxHeader
        {
            get => _inboxHeader;
            set { _inboxHeader = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Whether the sort option is offered (there are messages to sort).
        /// </summary>
        public bool IsSortBtnEnabled
        {
            get => _isSortBtnEnabled;
            set { _isSortBtnEnabled = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The current sort order.
        /// </summary>
        public string SortByBtnEventText
        {
            get => _sortByBtnEventText;
            set { _sortByBtnEventText = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Builds the commands and starts loading the messages.
        /// </summary>
        public InboxViewItemModel()
        {
            GoBackCommand = new Command(async () => await Shell.Current.GoToAsync(".."));
            ExecuteSortAction = new Command(async () =>
                await Shell.Current.Navigation.PushModalAsync(new CustomActionSheet(new List<string> { NewestFirst, OldestFirst })));
            GenerateSource();
        }

        /// <summary>
        /// Takes the sort order chosen on the sort sheet ("name").
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            if (query != null && query.TryGetValue("name", out string name) && !string.IsNullOrEmpty(name))
            {
                SortByBtnEventText = Uri.UnescapeDataString(name);
                Sort(InboxInfo.ToList());
            }
        }

        /// <summary>
        /// Fetches the messages and shows them in the current order.
        /// </summary>
        public async void GenerateSource()
        {
            try
            {
                List<CustomerMessageResult> messages = await _mobileApi.Inbox(AppManager.Instance.AppName);
                var readIds = ReadIds();
                Sort((messages ?? new List<CustomerMessageResult>()).Select(m => new MessageResult
                {
                    Id = m.Id,
                    MessageTitle = m.Title,
                    TruncatedTitle = m.Title != null && m.Title.Length > TitleLength ? m.Title.Substring(0, TitleLength) + "..." : m.Title,
                    MessageDate = m.Date.ToString("MM/dd/yyyy"),
                    OpenedTime = m.Date,
                    MessageContent = ToFormattedString(m.Message),
                    IsRead = readIds.Contains(m.Id)
                }).ToList());
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError(Constants.kErrorInboxMessages);
            }
        }

        /// <summary>
        /// Marks the message read and keeps the mark.
        /// </summary>
        public void UpdateRead(int messageId)
        {
            try
            {
                var readIds = ReadIds();
                if (!readIds.Contains(messageId))
                {
                    readIds.Add(messageId);
                    Preferences.Set(Constants.kInboxReadListIds, string.Join(",", readIds));
                }
                var message = InboxInfo.FirstOrDefault(m => m.Id == messageId);
                if (message != null)
                {
                    message.IsRead = true;
                }
                UpdateHeader();
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError(Constants.kErrorUpdateInboxRead);
            }
        }

        private void Sort(List<MessageResult> messages)
        {
            var sorted = SortByBtnEventText == OldestFirst
                ? messages.OrderBy(m => m.OpenedTime)
                : messages.OrderByDescending(m => m.OpenedTime);
            InboxInfo = new ObservableCollection<MessageResult>(sorted);
            IsSortBtnEnabled = InboxInfo.Count > 1;
            UpdateHeader();
        }

        private void UpdateHeader()
        {
            int unread = InboxInfo.Count(m => !m.IsRead);
            InboxHeader = unread > 0 ? $"Inbox ({unread})" : "Inbox";
        }

        private static List<int> ReadIds()
        {
            return Preferences.Get(Constants.kInboxReadListIds, string.Empty)
                .Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(int.Parse)
                .ToList();
        }

        /// <summary>
        /// Turns the message's HTML into text spans: bold inside b/strong, a line break for br, p
        /// and li, and no other markup.
        /// </summary>
        private static FormattedString ToFormattedString(string html)
        {
            var formatted = new FormattedString();
            if (string.IsNullOrEmpty(html))
            {
                return formatted;
            }
            bool bold = false;
            foreach (string part in Regex.Split(html, "(<[^>]+>)"))
            {
                if (part.StartsWith("<"))
                {
                    string tag = part.Trim('<', '>', '/', ' ').Split(' ')[0].ToLowerInvariant();
                    bool closing = part.StartsWith("</");
                    if (tag == "b" || tag == "strong")
                    {
                        bold = !closing;
                    }
                    else if ((tag == "br") || (closing && (tag == "p" || tag == "li" || tag == "div")))
                    {
                        formatted.Spans.Add(new Span { Text = Environment.NewLine });
                    }
                }
                else if (part.Length > 0)
                {
                    formatted.Spans.Add(new Span { Text = WebUtility.HtmlDecode(part), FontAttributes = bold ? FontAttributes.Bold : FontAttributes.None });
                }
            }
            return formatted;
        }
    }
}
