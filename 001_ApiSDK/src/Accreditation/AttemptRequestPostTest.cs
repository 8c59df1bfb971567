/*
 * Request body that pairs a lecture id, a test id and an attempt id with the chosen
 * question-answer pairs.
 */
using System.Collections.Generic;

namespace ApiSDK.Accreditation
{
    public class AttemptRequestPostTest
    {
        public int LectureId { get; set; }

        public int AccreditationTestId { get; set; }

        public List<AttemptResponse> Responses { get; set; }

        public int AttemptId { get; set; }
    }
}
