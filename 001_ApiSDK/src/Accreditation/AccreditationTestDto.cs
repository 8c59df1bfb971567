/*
 * Carries one accreditation test together with a caller's attempt on it: the pass threshold, the
 * achieved score, the submitted, allowed and passed flags, an attempt id, a message and the
 * questions. It holds no logic of its own.
 */
using ApiSDK.CDTesting;
using ApiSDK.Utils;
using System;
using System.Collections.Generic;

namespace ApiSDK.Accreditation
{
    public class AccreditationTestDto
    {
        public int Id { get; set; }

        public int? LectureId { get; set; }

        public int? IssueId { get; set; }

        public int ContentType { get; set; }

        public string Description { get; set; }

        public short Type { get; set; }

        public decimal PassingScore { get; set; }

        public decimal Score { get; set; }

        public bool Submitted { get; set; }

        public bool AllowSubmit { get; set; }

        public bool Passed { get; set; }

        public int AttemptId { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Questions is never initialized here, so it stays null until something assigns it.
        /// </summary>
        public virtual ICollection<QuestionDto> Questions { get; set; }
    }
}
