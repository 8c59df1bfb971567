/*
 * Wraps a list of EvaluationQuestion items; the list starts out null.
 */
using System.Collections.Generic;

namespace ApiSDK.Accreditation
{
    public class TestEvaluation
    {
        public List<EvaluationQuestion> Questions { get; set; }
    }
}
