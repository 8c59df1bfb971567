// Stand-in for the app's server (the backend behind IMobileApi, not reachable from here): tests and CD testing.
// Lecture and CD-issue pre/post tests served with the member's attempt, graded from the submitted answers (passing
// earns credits and completes the lecture or issue); evaluations served and stored; CD issues by volume, attestation,
// status and written-summary links.
using System.Collections.ObjectModel;
using ApiSDK.Accreditation;
using ApiSDK.CDTesting;

namespace MobileApi
{
    /// <summary>Test, evaluation and CD-testing routes of IMobileApi.</summary>
    internal static class TestingApi
    {
        /// <summary>Maps the routes.</summary>
        public static void Map(RouteGroupBuilder api)
        {
            api.MapGet("/api/mobile/v2/GetLectureTestPretest", (Me me, int lectureId) => Serve(me, Test(me.S, lectureId, 0, 1)));
            api.MapGet("/api/mobile/v2/GetLectureTestPosttest", (Me me, int lectureId) => Serve(me, Test(me.S, lectureId, 0, 2)));
            api.MapGet("/api/Accreditation/v1/GetPrePostTestsForIssue", (Me me, int issueId, int accreditationTestType) => Serve(me, Test(me.S, 0, issueId, accreditationTestType)));
            api.MapPost("/api/Lecture/v1/SubmitPreTest", (Me me, AttemptRequestPreTest rq) => Attempt(me, Test(me.S, rq?.LectureId ?? 0, 0, 1), rq?.AttemptId ?? 0, rq?.Responses, true));
            api.MapPost("/api/Lecture/v2/SubmitPostTest", (Me me, AttemptRequestPostTest rq) => Attempt(me, Test(me.S, rq?.LectureId ?? 0, 0, 2), rq?.AttemptId ?? 0, rq?.Responses, true));
            api.MapPost("/api/Lecture/v1/SavePostTest", (Me me, AttemptRequestPostTest rq) => Attempt(me, (rq?.LectureId ?? 0) == 0 ? IssueTest(me.S, rq?.AccreditationTestId ?? 0) : Test(me.S, rq.LectureId, 0, 2), rq?.AttemptId ?? 0, rq?.Responses, false));
            api.MapPost("/api/Accreditation/v1/SubmitIssuePreTest", (Me me, AttemptRequestPreTest rq) => Attempt(me, IssueTest(me.S, rq?.AccreditationTestId ?? 0), rq?.AttemptId ?? 0, rq?.Responses, true));
            api.MapPost("/api/Accreditation/v1/SubmitIssuePostTest", (Me me, AttemptRequestPostTest rq) => Attempt(me, IssueTest(me.S, rq?.AccreditationTestId ?? 0), rq?.AttemptId ?? 0, rq?.Responses, true));
            api.MapPost("/api/Accreditation/SubmitIssuePostTest", (Me me, AttemptRequestPreTest rq) => Attempt(me, IssueTest(me.S, rq?.AccreditationTestId ?? 0), rq?.AttemptId ?? 0, rq?.Responses, true));

            api.MapGet("/api/Accreditation/v2/GetLectureEvaluation", (Me me, int lectureId) => me.S.Lecture(lectureId) is { } l && HasPostTest(me.S, l.Id, 0)
                ? Results.Ok(Evaluation(me.S, l.Speakers.Select(i => me.S.Speakers[i - 1].Name)))
                : Results.NotFound());
            api.MapGet("/api/Accreditation/v1/GetIssueEvaluation", (Me me, int issueId) => me.S.Issues.FirstOrDefault(i => i.Id == issueId) is { } issue
                ? Results.Ok(Evaluation(me.S, issue.Lectures.SelectMany(id => me.S.Lecture(id).Speakers).Distinct().Select(i => me.S.Speakers[i - 1].Name)))
                : Results.NotFound());
            api.MapGet("/api/Accreditation/v1/IsLectureEvaluationExist", (Me me, int lectureId) => Results.Text(me.M.Evaluated.Contains(((int)ContentType.Lecture, lectureId)) ? "true" : "false"));
            api.MapGet("/api/Accreditation/v1/IsIssueEvaluationExist", (Me me, int issueId) => Results.Text(me.M.Evaluated.Contains(((int)ContentType.Issue, issueId)) ? "true" : "false"));
            api.MapPost("/api/Accreditation/v1/SaveLectureEvaluation", (Me me, TestEvaluationResponse rq) =>
            {
                var known = me.S.Evaluation.Select(q => q.Text).ToList();
                var exists = rq?.ContentId?.Type == ContentType.Issue ? me.S.Issues.Any(i => i.Id == rq.ContentId.Id) : me.S.Lecture(rq?.ContentId?.Id ?? 0) != null;
                if (!exists || rq.Responses == null || rq.Responses.Count == 0)
                {
                    return Results.BadRequest("The evaluation names no known lecture or issue, or has no answers.");
                }
                me.M.Evaluated.Add(((int)rq.ContentId.Type, rq.ContentId.Id));
                me.M.EvaluationAnswers.Add(rq);
                return Results.Ok();
            });

            api.MapGet("/api/CDTesting/v1/GetCustomerIssuesGroup", (Me me) => Results.Ok(Groups(me)));
            api.MapGet("/api/CDTesting/v1/GetCustomerIssuesGroupBySpecialtyVolume", (Me me) => Results.Ok(Groups(me)));
            api.MapGet("/api/CDTesting/v1/CustomerIssuesBySpecialtyVolume", (Me me, string specialtyVolume) =>
            {
                var issues = me.M.Issues.Select(ci => (ci, issue: me.S.Issues.First(i => i.Id == ci.Issue))).Where(x => VolumeKey(me.S, x.issue) == specialtyVolume).ToList();
                return issues.Count == 0 ? Results.NotFound() : Results.Ok(new CustomerIssuesBySpecialtyVolume
                {
                    SpecialtyVolume = specialtyVolume,
                    CustomerIssues = issues.Select(x => IssueData(me, x.ci, x.issue)).ToList(),
                });
            });
            api.MapGet("/api/CDTesting/v1/GetLecutuesForIssue", (Me me, int issueid) => me.S.Issues.FirstOrDefault(i => i.Id == issueid) is { } issue
                ? Results.Ok(issue.Lectures.Select(id => me.S.Lecture(id)).Select(l => new IssueLecture
                {
                    id = l.Id, lectureAdfid = issue.Adf + "-" + l.Id, adfidDisplay = issue.Adf, publicationDate = l.Pub, expirationDate = l.Expires,
                    expirationDateCrna = l.ExpiresCrna ?? l.Expires, creationDate = l.Pub, isPartOfBoardReview = l.BoardReview, isFreeContent = l.Free,
                    lectureDetail = new LectureDetail
                    {
                        lectureId = l.Id, lectureName = l.Name, lecturePublicationDate = l.Pub.ToString("yyyy-MM-dd", Store.Inv), lectureCredits = l.Credits.ToString("0.##", Store.Inv), lectureLength = l.Length.ToString(Store.Inv),
                        lectureSpecialty = l.Specialty, lectureSummary = l.Summary, lectureEducationObjectives = l.Objectives, lectureTopics = string.Join(", ", l.Topics),
                        lectureSpeakers = string.Join("; ", l.Speakers.Select(i => me.S.Speakers[i - 1].Name)), isFreeContent = l.Free, isCrna = me.M.IsCrna,
                    },
                }))
                : Results.NotFound());
            api.MapGet("/api/CDTesting/v1/GetSignedUrl", (Me me, string path) =>
            {
                var adf = Path.GetFileNameWithoutExtension(path ?? "");
                var issue = me.S.Issues.FirstOrDefault(i => string.Equals(i.Adf, adf, StringComparison.OrdinalIgnoreCase) && me.M.Issues.Any(ci => ci.Issue == i.Id && ci.Purchased));
                return issue == null ? Results.NotFound() : Results.Json(Media.Signed(me, "/media/pdf/" + issue.Adf.ToLowerInvariant() + ".pdf", TimeSpan.FromHours(1)));
            });
            api.MapPut("/api/CDTesting/v1/SetAttestReviewedfield", (Me me, int issueId, bool reviewed) =>
            {
                var ci = me.M.Issues.FirstOrDefault(x => x.Issue == issueId);
                if (ci == null)
                {
                    return Results.Json(false, statusCode: 404);
                }
                ci.Reviewed = reviewed;
                return Results.Json(true);
            });
            api.MapPost("/api/CDTesting/v1/ChangeIssueStatus", (Me me, ChangeIssueStatusRequest rq) =>
            {
                var ci = me.M.Issues.FirstOrDefault(x => x.Issue == rq?.IssueId);
                if (ci == null || rq.Status < 0 || rq.Status > 3)
                {
                    return Results.BadRequest(new { message = "Unknown issue or status." });
                }
                ci.Status = rq.Status;
                return Results.Ok(new { issueId = ci.Issue, status = ci.Status });
            });
        }

        /// <summary>Why a free-trial member may take no more lecture post-tests.</summary>
        private const string TrialUsed = "The free trial includes one post-test.";

        /// <summary>Whether the member passed the lecture's post-test.</summary>
        public static bool Passed(Store s, MemberRec m, int lectureId) =>
            s.Tests.FirstOrDefault(t => t.Lecture == lectureId && t.Type == 2) is { } t && m.Attempts.Any(a => a.TestId == t.Id && a.Passed);

        private static bool HasPostTest(Store s, int lecture, int issue) => s.Tests.Any(t => t.Lecture == lecture && t.Issue == issue && t.Type == 2);

        private static TestSeed Test(Store s, int lecture, int issue, int type) => s.Tests.FirstOrDefault(t => t.Lecture == lecture && t.Issue == issue && t.Type == type);

        private static TestSeed IssueTest(Store s, int testId) => s.Tests.FirstOrDefault(t => t.Issue > 0 && t.Id == testId);

        /// <summary>Why the member may not submit this test now, or null when they may.</summary>
        private static string Blocked(Me me, TestSeed t, AttemptRec last)
        {
            if (t.Lecture > 0)
            {
                var l = me.S.Lecture(t.Lecture);
                return Store.Expired(me.M, l) ? "The credit period of this lecture has ended."
                    : !Store.HasAccess(me.M, l) ? "This lecture is not part of your products."
                    : t.Type == 1 && last?.Submitted == true ? "The pretest was already submitted."
                    : t.Type == 2 && Store.NonCmeOnly(me.M) ? me.S.NonCmeText.GetValueOrDefault("posttest")
                    : t.Type == 2 && me.M.Attempts.Any(a => a.TestId == t.Id && a.Passed) ? "The post-test was already passed."
                    : t.Type == 2 && Store.InTrial(me.M) && !Store.Subscribed(me.M) && me.M.TrialPostTestUsed ? TrialUsed
                    : null;
            }
            var issue = me.S.Issues.First(i => i.Id == t.Issue);
            var ci = me.M.Issues.FirstOrDefault(x => x.Issue == t.Issue);
            return ci == null || !ci.Purchased ? "This issue is not part of your CD subscription."
                : issue.Expires < DateTime.Now ? "This issue has expired."
                : t.Type == 1 && last?.Submitted == true ? "The pretest was already submitted."
                : me.M.Attempts.Any(a => a.TestId == t.Id && a.Passed) ? "The post-test was already passed."
                : null;
        }

        private static IResult Serve(Me me, TestSeed t)
        {
            if (t == null)
            {
                return Results.NotFound();
            }
            var last = me.M.Attempts.Where(a => a.TestId == t.Id).OrderBy(a => a.Id).LastOrDefault();
            var blocked = Blocked(me, t, last);
            var shown = last?.Submitted == true;
            var dto = new AccreditationTestDto
            {
                Id = t.Id, LectureId = t.Lecture > 0 ? t.Lecture : null, IssueId = t.Issue > 0 ? t.Issue : null, ContentType = (int)(t.Lecture > 0 ? ContentType.Lecture : ContentType.Issue),
                Description = (t.Type == 1 ? "Pretest" : "Post-test") + " (" + t.Questions.Count + " questions" + (t.Pass > 0 ? ", pass with " + t.Pass.ToString("0", Store.Inv) + "%" : "") + ")",
                Type = t.Type, PassingScore = t.Pass / 100, Score = (last?.Score ?? 0) / 100, Submitted = shown, Passed = last?.Passed ?? false, AttemptId = last?.Id ?? 0,
                AllowSubmit = blocked == null,
                // A passed lecture post-test, or the one the free trial allowed once submitted, carries no message: the app shows its score.
                Message = t.Lecture > 0 && (last?.Passed == true || shown && blocked == TrialUsed) ? null : blocked ?? (shown ? "Your score: " + last.Score.ToString("0", Store.Inv) + "%." + (t.Type == 2 ? last.Passed ? " Passed." : " Not passed yet." : "") : null),
                Questions = new ObservableCollection<QuestionDto>(t.Questions.Select((q, qi) => new QuestionDto
                {
                    Id = t.QuestionId(qi), Text = q[0], Type = 1, Position = qi + 1, InGroup = 0,
                    RationalStatement = shown && t.Type == 2 ? "The correct answer is: " + string.Join(", ", q.Skip(1).Where(a => a.StartsWith('*')).Select(a => a[1..])) : null,
                    PeersResponse = shown ? Peers(me.S, t, qi) : null,
                    Answers = new ObservableCollection<AnswerDto>(q.Skip(1).Select((a, ai) => new AnswerDto
                    {
                        Id = t.AnswerId(qi, ai), Text = a.TrimStart('*'), Position = ai + 1, IsRight = shown && a.StartsWith('*'),
                        IsSelected = last?.Answers.GetValueOrDefault(t.QuestionId(qi))?.Contains(t.AnswerId(qi, ai)) == true,
                    })),
                })),
            };
            return Results.Ok(dto);
        }

        private static string Peers(Store s, TestSeed t, int qi)
        {
            var answers = s.Members.SelectMany(m => m.Attempts.Where(a => a.TestId == t.Id && a.Submitted)).Select(a => a.Answers.GetValueOrDefault(t.QuestionId(qi))).Where(x => x != null).ToList();
            if (Right(t, qi).Count == 0)
            {
                // An opinion question (no right answer): the answer most members chose.
                var top = answers.SelectMany(x => x).GroupBy(x => x).OrderByDescending(g => g.Count()).FirstOrDefault();
                return top == null ? null : (100 * top.Count() / answers.Count) + "% of members answered \"" + t.Questions[qi].Skip(1).Where((a, ai) => t.AnswerId(qi, ai) == top.Key).First() + "\".";
            }
            var right = answers.Count(x => x.SetEquals(Right(t, qi)));
            return answers.Count == 0 ? null : (100 * right / answers.Count) + "% of members answered this correctly.";
        }

        private static HashSet<int> Right(TestSeed t, int qi) => t.Questions[qi].Skip(1).Select((a, ai) => (a, ai)).Where(x => x.a.StartsWith('*')).Select(x => t.AnswerId(qi, x.ai)).ToHashSet();

        private static IResult Attempt(Me me, TestSeed t, int attemptId, List<AttemptResponse> responses, bool submit)
        {
            if (t == null)
            {
                return Results.NotFound("No such test.");
            }
            var last = me.M.Attempts.Where(a => a.TestId == t.Id).OrderBy(a => a.Id).LastOrDefault();
            var blocked = Blocked(me, t, last);
            if (blocked != null)
            {
                return Results.Text(blocked, statusCode: 403);
            }
            var answers = new Dictionary<int, HashSet<int>>();
            foreach (var r in responses ?? new List<AttemptResponse>())
            {
                var qi = Enumerable.Range(0, t.Questions.Count).FirstOrDefault(i => t.QuestionId(i) == r.QuestionId, -1);
                if (qi < 0 || r.AnswerId <= t.AnswerId(qi, -1) || r.AnswerId > t.AnswerId(qi, t.Questions[qi].Count - 2))
                {
                    return Results.Text("Answer " + r.AnswerId + " does not belong to question " + r.QuestionId + " of this test.", statusCode: 400);
                }
                (answers.TryGetValue(r.QuestionId, out var set) ? set : answers[r.QuestionId] = new HashSet<int>()).Add(r.AnswerId);
            }
            if (submit && answers.Count < t.Questions.Count)
            {
                return Results.Text("Answer every question before submitting.", statusCode: 400);
            }
            var open = last != null && !last.Submitted && (attemptId == 0 || attemptId == last.Id) ? last : null;
            if (attemptId != 0 && open == null)
            {
                return Results.Text("Attempt " + attemptId + " is not open.", statusCode: 409);
            }
            if (open == null)
            {
                me.M.Attempts.Add(open = new AttemptRec { Id = me.S.NextId(), TestId = t.Id });
            }
            open.Answers = answers;
            open.Date = DateTime.Now;
            if (!submit)
            {
                return Results.Text("Saved.");
            }
            open.Submitted = true;
            var right = Enumerable.Range(0, t.Questions.Count).Count(qi => answers.GetValueOrDefault(t.QuestionId(qi))?.SetEquals(Right(t, qi)) == true);
            var graded = t.Questions.Count(q => q.Skip(1).Any(a => a.StartsWith('*')));
            open.Score = graded == 0 ? 100 : Math.Round(100m * right / graded, 2);
            open.Passed = open.Score >= t.Pass;
            if (t.Type == 2)
            {
                Completed(me, t, open);
            }
            return Results.Text(open.Passed ? "Passed with " + open.Score.ToString("0", Store.Inv) + "%." : "Score " + open.Score.ToString("0", Store.Inv) + "%; " + t.Pass.ToString("0", Store.Inv) + "% is needed to pass.");
        }

        private static void Completed(Me me, TestSeed t, AttemptRec a)
        {
            if (t.Lecture > 0 && Store.InTrial(me.M) && !Store.Subscribed(me.M))
            {
                me.M.TrialPostTestUsed = true;
            }
            if (!a.Passed)
            {
                return;
            }
            if (t.Lecture > 0)
            {
                var row = Store.Row(me.M, t.Lecture, true);
                (row.Status, row.Complete, row.Passed) = (3, DateTime.Now, DateTime.Now);
                me.S.AddCredit(me.M, me.S.Lecture(t.Lecture), null, DateTime.Now);
            }
            else
            {
                me.M.Issues.First(x => x.Issue == t.Issue).Status = 2;
                me.S.AddCredit(me.M, null, me.S.Issues.First(i => i.Id == t.Issue), DateTime.Now);
            }
        }

        private static TestEvaluation Evaluation(Store s, IEnumerable<string> speakers)
        {
            var questions = new List<EvaluationQuestion>();
            foreach (var q in s.Evaluation)
            {
                foreach (var speaker in q.PerSpeaker ? speakers : new string[] { null })
                {
                    var text = speaker == null ? q.Text : q.Text.Replace("{speaker}", speaker);
                    questions.Add(new EvaluationQuestion
                    {
                        Order = (questions.Count + 1).ToString(Store.Inv), QuestionItemGuid = Store.G("evaluation", q.Text), AssociatedItemGuid = speaker == null ? null : Store.G("speaker", speaker),
                        QuestionText = text, Name = text, Template = q.Template, IsMultipleOptions = q.Multiple, ShowCommentBox = q.Comment, HasMultipleAnswers = false,
                        Answers = new ObservableCollection<EvaluationAnswer>(q.Answers.Select((a, i) => new EvaluationAnswer { AnswerGuid = Store.G("answer", q.Text + "|" + a), AnswerText = a, AnswerValue = (short)(i + 1) })),
                    });
                }
            }
            return new TestEvaluation { Questions = questions };
        }

        private static string VolumeKey(Store s, IssueSeed i) => (s.Specialty(i.Specialty)?.Acronym ?? i.Specialty) + "-" + i.Volume;

        private static int IssueStatus(IssueSeed issue, CustomerIssueRec ci) => !ci.Purchased || issue.Expires < DateTime.Now && ci.Status != 2 ? 3 : ci.Status;

        private static List<CustomerIssuesGroup> Groups(Me me) => me.M.Issues.Select(ci => (ci, issue: me.S.Issues.First(i => i.Id == ci.Issue)))
            .GroupBy(x => VolumeKey(me.S, x.issue)).Select(g => new CustomerIssuesGroup
            {
                SpecialtyVolume = g.Key, Volume = g.First().issue.Volume, SpecialtyDescription = g.First().issue.Specialty,
                Description = g.First().issue.Specialty + " - Volume " + g.First().issue.Volume,
                CustomerIssues = g.Select(x => new CustomerIssue
                {
                    CustomerId = me.M.Id, IssueId = x.issue.Id, Type = "CD", MediaType = "CD", Purchased = x.ci.Purchased, Status = IssueStatus(x.issue, x.ci),
                    ReviewStatus = x.ci.Reviewed, IsExpired = x.issue.Expires < DateTime.Now, ModifiedDate = DateTimeOffset.Now,
                }).ToList(),
            }).ToList();

        private static CustomerIssueData IssueData(Me me, CustomerIssueRec ci, IssueSeed i) => new CustomerIssueData
        {
            CustomerId = me.M.Id, IssueId = i.Id, Type = "CD", MediaType = "CD", Purchased = ci.Purchased, Status = IssueStatus(i, ci), ReviewStatus = ci.Reviewed,
            ModifiedDate = DateTimeOffset.Now, IsExpired = i.Expires < DateTime.Now, IssueJalneviaId = i.Adf,
            EvaluationPending = ci.Status == 2 && !me.M.Evaluated.Contains(((int)ContentType.Issue, i.Id)), Specialty = i.Specialty,
            SpecialtyAbreviation = me.S.Specialty(i.Specialty)?.Acronym, Volume = i.Volume, IssueNumber = i.Number, Name = i.Name, Credits = i.Credits, CreditsCRNA = i.CreditsCrna,
            CreationDate = i.Created, ExpiresDate = i.Expires, ExpiresDateCRNA = i.Expires, IssueItemId = Store.G("issue", i.Adf).ToString(),
        };
    }
}
