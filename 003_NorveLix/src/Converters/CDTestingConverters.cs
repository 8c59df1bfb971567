using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using ApiSDK.Accreditation;
using Xamarin.Forms;

namespace NorveLix.Converters
{
    /// <summary>
    /// MainGrid height → height of a test section of the CD issue page: what is left once the page header and
    /// the five accordion headers are taken off. An unmeasured grid (height 0 or less) leaves the section
    /// sized by its content (-1).
    /// </summary>
    public class CDTestingPrePostTestHeightConverter : IValueConverter
    {
        private const double HeadersHeight = 5 * 50 + 45;

        /// <summary>
        /// Converts the grid height to the section height.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var height = value is double d ? d : 0;
            return height > 0 ? Math.Max(height - HeadersHeight, 200d) : -1d;
        }

        /// <summary>
        /// Not used (one-way).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A test question → its text as HTML, numbered by its position ("&lt;b&gt;2.&lt;/b&gt; text").
    /// </summary>
    public class TestQuestionFormattingConverter : IValueConverter
    {
        /// <summary>
        /// Converts the question.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is QuestionDto question))
            {
                return string.Empty;
            }

            return question.Position > 0 ? $"<b>{question.Position}.</b> {question.Text}" : question.Text ?? string.Empty;
        }

        /// <summary>
        /// Not used (one-way).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A test question → whether it has an introduction to show.
    /// </summary>
    public class TestQuestionIntroVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Converts the question.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is QuestionDto question && !string.IsNullOrWhiteSpace(question.Intro);
        }

        /// <summary>
        /// Not used (one-way).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A test question → its introduction: with parameter "text" the HTML text, with "height" the height of
    /// its label (0 when there is none, else sized by its content, -1).
    /// </summary>
    public class TestQuestionIntroFormattingConverter : IValueConverter
    {
        /// <summary>
        /// Converts the question.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var intro = (value as QuestionDto)?.Intro;
            if (parameter as string == "height")
            {
                return string.IsNullOrWhiteSpace(intro) ? 0d : -1d;
            }

            return string.IsNullOrWhiteSpace(intro) ? string.Empty : $"<i>{intro}</i>";
        }

        /// <summary>
        /// Not used (one-way).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The peers' response of a question (the server's sentence) → the line shown under it, empty when the
    /// server sent none.
    /// </summary>
    public class PeerResponseConverter : IValueConverter
    {
        /// <summary>
        /// Converts the peers' response.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            return string.IsNullOrWhiteSpace(text) ? string.Empty : "Peers: " + text.Trim();
        }

        /// <summary>
        /// Not used (one-way).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A test answer → its text as HTML, lettered by its position ("B. text").
    /// </summary>
    public class TestAnswerFormattingConverter : IValueConverter
    {
        /// <summary>
        /// Converts the answer.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is AnswerDto answer))
            {
                return string.Empty;
            }

            return answer.Position > 0 && answer.Position <= 26 ? $"{(char)('A' + answer.Position - 1)}. {answer.Text}" : answer.Text ?? string.Empty;
        }

        /// <summary>
        /// Not used (one-way).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// An answer row's item, with the row grid as parameter → the row height needed for the answer text at
    /// the grid's width (about 7 points a character beside the 40-point radio column, 20 points a line, at
    /// least 40). Before the grid is measured the row is sized by its content (-1).
    /// </summary>
    public class AnswerViewInnerGridLabelHeightConverter : IValueConverter
    {
        /// <summary>
        /// Converts the item.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value is AnswerDto answer ? answer.Text : (value as EvaluationAnswer)?.AnswerText;
            var width = (parameter as VisualElement)?.Width ?? -1;
            if (string.IsNullOrEmpty(text) || width <= 40)
            {
                return -1d;
            }

            var charactersPerLine = Math.Max(1, (int)((width - 40) / 7));
            var lines = (int)Math.Ceiling((double)text.Length / charactersPerLine);
            return Math.Max(40d, lines * 20d + 10d);
        }

        /// <summary>
        /// Not used (one-way).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A post-test question → whether its rationale is shown: once the test is submitted the server sends the
    /// rationale, so a question with one shows it. A parameter of false (test not submitted) hides it.
    /// </summary>
    public class CDTestingRationalTextDisplayConverter : IValueConverter
    {
        /// <summary>
        /// Converts the question.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter is bool submitted && !submitted)
            {
                return false;
            }

            return value is QuestionDto question && !string.IsNullOrWhiteSpace(question.RationalStatement);
        }

        /// <summary>
        /// Not used (one-way).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A post-test answer → the colour of its radio button: green for the right answer once the server has
    /// marked it (it does so after submission), else the theme's blue. A parameter of false (test not
    /// submitted) always gives the blue.
    /// </summary>
    public class CDTestingTestAnswerColorConverter : IValueConverter
    {
        /// <summary>
        /// Converts the answer.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var submitted = !(parameter is bool b) || b;
            if (submitted && value is AnswerDto answer && answer.IsRight)
            {
                return Color.FromHex("#2E9E4F");
            }

            return Application.Current?.RequestedTheme == OSAppTheme.Dark ? Color.FromHex("#DBE8F3") : Color.FromHex("#086193");
        }

        /// <summary>
        /// Not used (one-way).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Whether a test button may be used → its background: filled blue when it may, clear when not.
    /// </summary>
    public class PostTestButtonBackgroundColorConverter : IValueConverter
    {
        /// <summary>
        /// Converts the flag.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool valid && valid ? Color.FromHex("#0083CA") : Color.Transparent;
        }

        /// <summary>
        /// Not used (one-way).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Whether a test button may be used → its text colour: white on the filled button, grey when not usable.
    /// </summary>
    public class PostTestButtonsTextColorConverter : IValueConverter
    {
        /// <summary>
        /// Converts the flag.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool valid && valid ? Color.White : Color.FromHex("#A3A3A3");
        }

        /// <summary>
        /// Not used (one-way).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Whether a test button may be used → its border colour: blue when it may, grey when not.
    /// </summary>
    public class TestBorderColorConverter : IValueConverter
    {
        /// <summary>
        /// Converts the flag.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool valid && valid ? Color.FromHex("#0083CA") : Color.FromHex("#A3A3A3");
        }

        /// <summary>
        /// Not used (one-way).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A question's answers → the height of the list showing them, 50 points a row.
    /// </summary>
    public class TestHeightConverter : IValueConverter
    {
        /// <summary>
        /// Converts the answers.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var count = (value as IEnumerable)?.Cast<object>().Count() ?? 0;
            return count * 50d;
        }

        /// <summary>
        /// Not used (one-way).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// An answer option with a parameter naming the part and template ("radio-template0", "label-template2", ...)
    /// → the margin of that part: radio buttons sit flush, labels are lowered to the radio's text line, and
    /// templates 1 and 2 (lists without row spacing) keep 10 points below each option.
    /// </summary>
    public class EvaluationMarginThicknessConverter : IValueConverter
    {
        /// <summary>
        /// Converts the parameter.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var key = parameter as string ?? string.Empty;
            var bottom = key.EndsWith("template0", StringComparison.Ordinal) ? 0d : 10d;
            return key.StartsWith("label", StringComparison.Ordinal) ? new Thickness(0, 6, 0, bottom) : new Thickness(0, 0, 0, bottom);
        }

        /// <summary>
        /// Not used (one-way).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// A date (DateTime, DateTimeOffset or a date string) → "MMMM dd, yyyy"; text that is no date is shown as it is.
    /// </summary>
    public class DateFormatConverter : IValueConverter
    {
        /// <summary>
        /// Converts the date.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case DateTime date:
                    return date.ToString("MMMM dd, yyyy", CultureInfo.InvariantCulture);
                case DateTimeOffset offset:
                    return offset.ToString("MMMM dd, yyyy", CultureInfo.InvariantCulture);
                case string text when DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var parsed):
                    return parsed.ToString("MMMM dd, yyyy", CultureInfo.InvariantCulture);
                default:
                    return value?.ToString() ?? string.Empty;
            }
        }

        /// <summary>
        /// Not used (one-way).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
