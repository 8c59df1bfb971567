/*
 * Evaluation question template kinds with implicit values, running from None at 0 to
 * AdditionalComment at 10.
 */
namespace ApiSDK.Accreditation
{
    public enum EvaluationQuestionTemplateType
    {
        None,
        Objective,
        Speaker,
        NoneWithComment,
        NoneWithCheckbox,
        MultipleCheckbox,
        MultipleChoice,
        SingleChoice,
        YesNo,
        OpenEnded,
        AdditionalComment
    }
}
