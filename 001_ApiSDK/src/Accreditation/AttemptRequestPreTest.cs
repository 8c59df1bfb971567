/*
 * Request body with the same members as AttemptRequestPostTest: lecture, test and attempt ids plus
 * the chosen question-answer pairs.
 */
using System.Collections.Generic;

namespace ApiSDK.Accreditation
{
    public class AttemptRequestPreTest
    {
        public int LectureId { get; set; }

        public int AccreditationTestId { get; set; }

        public List<AttemptResponse> Responses { get; set; }

        public int AttemptId { get; set; }
    }
}
