/*
 * Records one chosen answer as a question id and answer id pair, both set through the only
 * constructor.
 */
namespace ApiSDK.Accreditation
{
    public class AttemptResponse
    {
        public AttemptResponse(int questionId, int answerId)
        {
            QuestionId = questionId;
            AnswerId = answerId;
        }
        public int QuestionId { get; set; }

        public int AnswerId { get; set; }
    }
}
