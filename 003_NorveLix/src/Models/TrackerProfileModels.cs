using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using NorveLix.Fonts;

namespace NorveLix.Models
{
    /// <summary>
    /// One slice of the tracker's credit doughnut: its label and its credits.
    /// </summary>
    public class TackerChart
    {
        /// <summary>
        /// Makes a slice with the given label and credits.
        /// </summary>
        public TackerChart(string title, double credit)
        {
            Title = title;
            Credit = credit;
        }

        /// <summary>
        /// The slice's label.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The slice's credits.
        /// </summary>
        public double Credit { get; set; }
    }

    /// <summary>
    /// One question of the FAQ accordion: the question, its HTML answer, the chevron glyph and the
    /// borders drawn around it, which change as items expand and collapse.
    /// </summary>
    public class FAQQuestionAnswer : INotifyPropertyChanged
    {
        private bool _topBorderVisible = true;
        private bool _bottomBorderVisible;
        private bool _bottomBorderVisibleContent;
        private string _icon = WKIconCode.ChevronDown;

        /// <summary>
        /// Raised when a shown value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The question text.
        /// </summary>
        public string Question { get; set; }

        /// <summary>
        /// The answer, as HTML.
        /// </summary>
        public string Answer { get; set; }

        /// <summary>
        /// Whether the line above the question is drawn.
        /// </summary>
        public bool TopBorderVisible
        {
            get => _topBorderVisible;
            set { _topBorderVisible = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Whether the line below the question is drawn.
        /// </summary>
        public bool BottomBorderVisible
        {
            get => _bottomBorderVisible;
            set { _bottomBorderVisible = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Whether the line below the expanded answer is drawn.
        /// </summary>
        public bool BottomBorderVisibleContent
        {
            get => _bottomBorderVisibleContent;
            set { _bottomBorderVisibleContent = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The chevron glyph: down when collapsed, up when expanded.
        /// </summary>
        public string Icon
        {
            get => _icon;
            set { _icon = value; OnPropertyChanged(); }
        }

        private void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// One product the member bought, as listed on the purchases page.
    /// </summary>
    public class Purchase
    {
        /// <summary>
        /// The product's name.
        /// </summary>
        public string ProductName { get; set; }

        /// <summary>
        /// When access ends, if it does.
        /// </summary>
        public DateTime? ExpirationDate { get; set; }

        /// <summary>
        /// Whether it is a subscription.
        /// </summary>
        public bool IsSubscription { get; set; }

        /// <summary>
        /// The order the purchase belongs to (its receipt).
        /// </summary>
        public int OrderHeaderId { get; set; }
    }
}

namespace NorveLix.Enums
{
    /// <summary>
    /// App names sent to the server where an app is named by its enum.
    /// </summary>
    public enum AppName
    {
        /// <summary>
        /// The PrisaNex clinical pulse app.
        /// </summary>
        LCP
    }
}
