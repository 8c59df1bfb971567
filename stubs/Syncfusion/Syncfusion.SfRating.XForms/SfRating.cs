// Stand-in for Syncfusion.SfRating.XForms.SfRating and SfRatingSettings (Syncfusion.SfRating.XForms,
// licensed): a row of stars filled up to Value; tapping a star rates with it.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Syncfusion.SfRating.XForms
{
    /// <summary>
    /// Steps in which the rating is shown.
    /// </summary>
    public enum Precision
    {
        /// <summary>
        /// Whole stars.
        /// </summary>
        Standard,

        /// <summary>
        /// Half stars.
        /// </summary>
        Half
    }

    /// <summary>
    /// Colours of rated and unrated stars.
    /// </summary>
    public class SfRatingSettings : BindableObject
    {
        /// <summary>
        /// Backs <see cref="RatedFill"/>.
        /// </summary>
        public static readonly BindableProperty RatedFillProperty =
            BindableProperty.Create(nameof(RatedFill), typeof(Color), typeof(SfRatingSettings), Color.Default);

        /// <summary>
        /// Backs <see cref="RatedStroke"/>.
        /// </summary>
        public static readonly BindableProperty RatedStrokeProperty =
            BindableProperty.Create(nameof(RatedStroke), typeof(Color), typeof(SfRatingSettings), Color.Default);

        /// <summary>
        /// Backs <see cref="UnRatedStroke"/>.
        /// </summary>
        public static readonly BindableProperty UnRatedStrokeProperty =
            BindableProperty.Create(nameof(UnRatedStroke), typeof(Color), typeof(SfRatingSettings), Color.Default);

        /// <summary>
        /// Backs <see cref="UnRatedStrokeWidth"/>.
        /// </summary>
        public static readonly BindableProperty UnRatedStrokeWidthProperty =
            BindableProperty.Create(nameof(UnRatedStrokeWidth), typeof(double), typeof(SfRatingSettings), 1d);

        /// <summary>
        /// Fill of rated stars.
        /// </summary>
        public Color RatedFill
        {
            get => (Color)GetValue(RatedFillProperty);
            set => SetValue(RatedFillProperty, value);
        }

        /// <summary>
        /// Outline of rated stars.
        /// </summary>
        public Color RatedStroke
        {
            get => (Color)GetValue(RatedStrokeProperty);
            set => SetValue(RatedStrokeProperty, value);
        }

        /// <summary>
        /// Outline of unrated stars.
        /// </summary>
        public Color UnRatedStroke
        {
            get => (Color)GetValue(UnRatedStrokeProperty);
            set => SetValue(UnRatedStrokeProperty, value);
        }

        /// <summary>
        /// Width of the outline of unrated stars.
        /// </summary>
        public double UnRatedStrokeWidth
        {
            get => (double)GetValue(UnRatedStrokeWidthProperty);
            set => SetValue(UnRatedStrokeWidthProperty, value);
        }
    }

    /// <summary>
    /// A row (or column, by Orientation) of <see cref="ItemCount"/> stars: "★" rated, "⯪" half rated, "☆"
    /// unrated. A phone rates by tapping a star or with <see cref="TapItem"/>.
    /// </summary>
    public class SfRating : StackLayout
    {
        /// <summary>
        /// Backs <see cref="ItemSpacing"/>.
        /// </summary>
        public static readonly BindableProperty ItemSpacingProperty =
            BindableProperty.Create(nameof(ItemSpacing), typeof(double), typeof(SfRating), 0d,
                propertyChanged: (b, o, n) => ((SfRating)b).Spacing = (double)n);

        /// <summary>
        /// Backs <see cref="Value"/>.
        /// </summary>
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(double), typeof(SfRating), 0d, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((SfRating)b).UpdateStars());

        /// <summary>
        /// Backs <see cref="ItemCount"/>.
        /// </summary>
        public static readonly BindableProperty ItemCountProperty =
            BindableProperty.Create(nameof(ItemCount), typeof(int), typeof(SfRating), 5,
                propertyChanged: (b, o, n) => ((SfRating)b).BuildStars());

        /// <summary>
        /// Backs <see cref="Precision"/>.
        /// </summary>
        public static readonly BindableProperty PrecisionProperty =
            BindableProperty.Create(nameof(Precision), typeof(Precision), typeof(SfRating), Precision.Standard,
                propertyChanged: (b, o, n) => ((SfRating)b).UpdateStars());

        /// <summary>
        /// Backs <see cref="ReadOnly"/>.
        /// </summary>
        public static readonly BindableProperty ReadOnlyProperty =
            BindableProperty.Create(nameof(ReadOnly), typeof(bool), typeof(SfRating), false);

        /// <summary>
        /// Backs <see cref="ItemSize"/>.
        /// </summary>
        public static readonly BindableProperty ItemSizeProperty =
            BindableProperty.Create(nameof(ItemSize), typeof(double), typeof(SfRating), 20d,
                propertyChanged: (b, o, n) => ((SfRating)b).UpdateStars());

        /// <summary>
        /// Backs <see cref="RatingSettings"/>.
        /// </summary>
        public static readonly BindableProperty RatingSettingsProperty =
            BindableProperty.Create(nameof(RatingSettings), typeof(SfRatingSettings), typeof(SfRating), null,
                propertyChanged: (b, o, n) => ((SfRating)b).UpdateStars());

        /// <summary>
        /// Backs <see cref="TappedCommand"/>.
        /// </summary>
        public static readonly BindableProperty TappedCommandProperty =
            BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(SfRating), null);

        /// <summary>
        /// Creates five unrated stars in a row.
        /// </summary>
        public SfRating()
        {
            Orientation = StackOrientation.Horizontal;
            Spacing = 0;
            BuildStars();
        }

        /// <summary>
        /// The rating, from 0 to <see cref="ItemCount"/>.
        /// </summary>
        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        /// <summary>
        /// Number of stars.
        /// </summary>
        public int ItemCount
        {
            get => (int)GetValue(ItemCountProperty);
            set => SetValue(ItemCountProperty, value);
        }

        /// <summary>
        /// Steps in which the rating is shown.
        /// </summary>
        public Precision Precision
        {
            get => (Precision)GetValue(PrecisionProperty);
            set => SetValue(PrecisionProperty, value);
        }

        /// <summary>
        /// Whether taps are ignored.
        /// </summary>
        public bool ReadOnly
        {
            get => (bool)GetValue(ReadOnlyProperty);
            set => SetValue(ReadOnlyProperty, value);
        }

        /// <summary>
        /// Size of a star.
        /// </summary>
        public double ItemSize
        {
            get => (double)GetValue(ItemSizeProperty);
            set => SetValue(ItemSizeProperty, value);
        }

        /// <summary>
        /// Space between stars.
        /// </summary>
        public double ItemSpacing
        {
            get => (double)GetValue(ItemSpacingProperty);
            set => SetValue(ItemSpacingProperty, value);
        }

        /// <summary>
        /// Colours of rated and unrated stars.
        /// </summary>
        public SfRatingSettings RatingSettings
        {
            get => (SfRatingSettings)GetValue(RatingSettingsProperty);
            set => SetValue(RatingSettingsProperty, value);
        }

        /// <summary>
        /// Runs with the new <see cref="Value"/> after a tap rates.
        /// </summary>
        public ICommand TappedCommand
        {
            get => (ICommand)GetValue(TappedCommandProperty);
            set => SetValue(TappedCommandProperty, value);
        }

        /// <summary>
        /// Does what a tap on star <paramref name="index"/> (0 = first) does: rates with index + 1 stars and
        /// runs <see cref="TappedCommand"/>. Nothing happens when read-only or disabled.
        /// </summary>
        public void TapItem(int index)
        {
            if (index < 0 || index >= ItemCount)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            if (ReadOnly || !IsEnabled)
            {
                return;
            }

            Value = index + 1;
            var command = TappedCommand;
            if (command != null && command.CanExecute(Value))
            {
                command.Execute(Value);
            }
        }

        private void BuildStars()
        {
            Children.Clear();
            for (var i = 0; i < ItemCount; i++)
            {
                var index = i;
                var star = new Label();
                star.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => TapItem(index)) });
                Children.Add(star);
            }

            UpdateStars();
        }

        private void UpdateStars()
        {
            var shown = Precision == Precision.Half ? Math.Round(Value * 2) / 2 : Math.Round(Value);
            var settings = RatingSettings;
            for (var i = 0; i < Children.Count; i++)
            {
                var star = (Label)Children[i];
                var rated = shown >= i + 1;
                var halfRated = !rated && shown >= i + 0.5;
                star.Text = rated ? "★" : halfRated ? "⯪" : "☆";
                star.FontSize = ItemSize;
                if (settings != null)
                {
                    star.TextColor = rated || halfRated ? settings.RatedFill : settings.UnRatedStroke;
                }
            }
        }
    }
}
