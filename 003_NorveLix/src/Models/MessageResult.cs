/*
 * A message entry that raises PropertyChanged when its title, content or read flag is set, so
 * bindings refresh for those three. Id, MessageDate, TruncatedTitle and OpenedTime are plain
 * properties, and changes to them are not reported. The content is a Xamarin.Forms
 * FormattedString, so it can hold styled spans.
 */
using System;
using System.ComponentModel;
using Xamarin.Forms;
using System.Runtime.CompilerServices;

namespace NorveLix.Models
{
    public class MessageResult : INotifyPropertyChanged
    {
        string messageTitle = "";
        bool isRead;
        FormattedString messageContent;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Id { get; set; }
        public string MessageDate { get; set; }
        public string TruncatedTitle { get; set; }
        public DateTime OpenedTime { get; set; }

        public string MessageTitle
        {
            set
            {
                messageTitle = value;
                OnPropertyChanged("MessageTitle");
            }
            get
            {
                return messageTitle;
            }
        }

        public FormattedString MessageContent
        {
            set
            {
                messageContent = value;
                OnPropertyChanged("MessageContent");
            }
            get
            {
                return messageContent;
            }
        }

        public bool IsRead
        {
            set
            {
                isRead = value;
                OnPropertyChanged("IsRead");
            }
            get { return isRead; }
        }

        /// <summary>
        /// Each setter passes its property name explicitly and raises the event even when the value
        /// is unchanged. The null check skips raising when nothing is subscribed.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }
    }
}
