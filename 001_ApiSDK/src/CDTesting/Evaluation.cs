/*
 * Stored evaluation from a customer, linked through nullable issue and lecture ids. It has ten
 * fixed response slots, each pairing free text with a nullable index. It also holds a comment, two
 * flags, two dates and a collection of EvaluationDynamicResponse rows for further answers.
 */
using System;
using System.Collections.Generic;

namespace ApiSDK.CDTesting
{
    public class Evaluation
    {
        public Evaluation()
        {
            // The collection starts as an empty HashSet, so rows can be added right after
            // construction without a null check. The public setter can still replace it later.
            this.EvaluationDynamicResponses = new HashSet<EvaluationDynamicResponse>();
        }

        public int Id { get; set; }
        public Nullable<int> LectureId { get; set; }
        public Nullable<int> IssueId { get; set; }
        public int CustomerId { get; set; }
        /// <summary>
        /// The slot number is part of each property name, so the type fixes the count at ten (slots
        /// 0 to 9).
        /// </summary>
        public string Response0 { get; set; }
        public Nullable<short> ResponseIndex0 { get; set; }
        public string Response1 { get; set; }
        public Nullable<short> ResponseIndex1 { get; set; }
        public string Response2 { get; set; }
        public Nullable<short> ResponseIndex2 { get; set; }
        public string Response3 { get; set; }
        public Nullable<short> ResponseIndex3 { get; set; }
        public string Response4 { get; set; }
        public Nullable<short> ResponseIndex4 { get; set; }
        public string Response5 { get; set; }
        public Nullable<short> ResponseIndex5 { get; set; }
        public string Response6 { get; set; }
        public Nullable<short> ResponseIndex6 { get; set; }
        public string Response7 { get; set; }
        public Nullable<short> ResponseIndex7 { get; set; }
        public string Response8 { get; set; }
        public Nullable<short> ResponseIndex8 { get; set; }
        public string Response9 { get; set; }
        public Nullable<short> ResponseIndex9 { get; set; }
        public string Comment { get; set; }
        public bool Allow { get; set; }
        public bool Show { get; set; }
        /// <summary>
        /// Both dates are non-nullable, so when unset they hold DateTime.MinValue.
        /// </summary>
        public System.DateTime PostEmailDate { get; set; }
        public System.DateTime CreateDate { get; set; }

        public virtual Customer Customer { get; set; }
        public virtual Issue Issue { get; set; }
        public virtual ApiSDK.MyLibrary.Lecture Lecture { get; set; }
        public virtual ICollection<EvaluationDynamicResponse> EvaluationDynamicResponses { get; set; }
    }
}
