using System;
using System.Globalization;
using ApiSDK.Accreditation;
using Xamarin.Forms;

namespace NorveLix.Converters
{
    /// <summary>
    /// Height of a test list in the player: the measured height of the player area (AudioViewGrid), at
    /// least 200 (the height of a collapsed accordion).
    /// </summary>
    public class ListHeightConverter : IValueConverter
    {
        /// <summary>
        /// Converts the value.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var height = value is double d ? d : 0;
            return Math.Max(height, 200d);
        }

        /// <summary>
        /// Not used (one-way).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Colour of a post-test answer's radio button: grey once the post-test is submitted (true), blue
    /// while it can be answered.
    /// </summary>
    public class TestAnswerColorConverter : IValueConverter
    {
        /// <summary>
        /// Converts the value.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool submitted && submitted ? Color.FromHex("#979797") : Color.FromHex("#086193");
        }

        /// <summary>
        /// Not used (one-way).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// Colour of a pre-test answer's radio button (the answer is the value): green for the right answer
    /// once the pre-test is closed (parameter false), blue otherwise. A parameter that is not a bool counts
    /// as open.
    /// </summary>
    public class PretestAnswerColorConverter : IValueConverter
    {
        /// <summary>
        /// Converts the value.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var closed = parameter is bool allowSubmit && !allowSubmit;
            return closed && value is AnswerDto answer && answer.IsRight ? Color.FromHex("#2E7D32") : Color.FromHex("#086193");
        }

        /// <summary>
        /// Not used (one-way).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    /// <summary>
    /// True when a post-test question has a rationale to show (the server sends it once the test is
    /// submitted); a bool parameter false hides it too.
    /// </summary>
    public class RationalTextDisplayVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// Converts the value.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var submitted = !(parameter is bool b) || b;
            return submitted && value is QuestionDto question && !string.IsNullOrWhiteSpace(question.RationalStatement);
        }

        /// <summary>
        /// Not used (one-way).
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
