/*
 * Holds one extra response row of an Evaluation, keyed by the evaluation id and a question item
 * Guid. It carries an optional index, a text response, a comment and a back-reference to its
 * Evaluation.
 */
using System;

namespace ApiSDK.CDTesting
{
    public class EvaluationDynamicResponse
    {
        public int EvaluationId { get; set; }

        public Guid QuestionItemId { get; set; }

        public Guid AssociatedItemId { get; set; }

        public short QuestionTemplateType { get; set; }

        public short? ResponseIndex { get; set; }

        public string Response { get; set; }

        public string Comment { get; set; }

        public Evaluation Evaluation { get; set; }
    }
}
