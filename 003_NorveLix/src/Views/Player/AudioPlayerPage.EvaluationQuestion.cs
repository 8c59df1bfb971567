/*
 * Produces the row template of an evaluation questionnaire. The factory runs for every row
 * created, so each row gets its own views and closures. The views bind by name to QuestionText,
 * Answers, QuestionComment and ShareYourComments. The row's layout is chosen in the
 * BindingContextChanged handler, each time a question is set. Answer picks go to
 * EvaluationAnswerView_SelectionChanged.
 */
using ApiSDK.Accreditation;
using Xamarin.Forms;

namespace NorveLix.Views.Player
{
    public partial class AudioPlayerPage : ContentPage
    {
        /// <summary>
        /// Builds the row of one evaluation question: its text, its answers (one may be picked), a comment
        /// box (ShowCommentBox or an open-ended question) and, for the additional-comment item, the
        /// "share your comments" check box.
        /// </summary>
        private DataTemplate CreateEvaluationQuestionTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Margin = new Thickness(15, 10, 15, 0),
                    Spacing = 5
                };

                var questionLabel = new Label
                {
                    FontFamily = "AvenirMedium",
                    FontSize = 16,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextType = TextType.Html
                };
                questionLabel.SetBinding(Label.TextProperty, new Binding("QuestionText"));
                questionLabel.SetAppThemeColor(Label.TextColorProperty, Color.FromHex("#086193"), Color.FromHex("#F6F6F6"));
                layout.Children.Add(questionLabel);

                var answerView = new CollectionView
                {
                    SelectionMode = SelectionMode.Single
                };
                answerView.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Answers"));
                answerView.SelectionChanged += EvaluationAnswerView_SelectionChanged;
                layout.Children.Add(answerView);

                var commentEditor = new Editor
                {
                    AutoSize = EditorAutoSizeOption.TextChanges,
                    FontSize = 14,
                    MinimumHeightRequest = 60,
                    Placeholder = "Comments"
                };
                // Two-way, so typed comments are written back to the question's QuestionComment.
                commentEditor.SetBinding(Editor.TextProperty, new Binding("QuestionComment", BindingMode.TwoWay));
                layout.Children.Add(commentEditor);

                var shareCheckBox = new CheckBox();
                // Two-way, so ticking the box is written back to the question's ShareYourComments.
                shareCheckBox.SetBinding(CheckBox.IsCheckedProperty, new Binding("ShareYourComments", BindingMode.TwoWay));
                var shareLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { shareCheckBox, new Label { Text = "Share your comments", FontSize = 14, VerticalTextAlignment = TextAlignment.Center } }
                };
                layout.Children.Add(shareLayout);

                // What the row shows depends on the question's template.
                layout.BindingContextChanged += (sender, e) =>
                {
                    // A context that is not an EvaluationQuestion, such as null, leaves the row as
                    // it was last set up.
                    if (!(layout.BindingContext is EvaluationQuestion question))
                        return;

                    // Yes/no questions use the option template, and every other question uses the
                    // item template. The template is rebuilt on each context change.
                    answerView.ItemTemplate = question.Template == EvaluationQuestionTemplateType.YesNo ? CreateAnswerOptionTemplate() : CreateAnswerItemTemplate();
                    // Hidden when Answers is null or empty. An open-ended question without answers
                    // therefore shows only its text and the comment box.
                    answerView.IsVisible = question.Answers != null && question.Answers.Count > 0;
                    commentEditor.IsVisible = question.ShowCommentBox || question.Template == EvaluationQuestionTemplateType.OpenEnded;
                    // Only the additional-comment question shows the share check box.
                    shareLayout.IsVisible = question.Template == EvaluationQuestionTemplateType.AdditionalComment;
                };

                return layout;
            });
        }
    }
}
