// Stand-in for the app's server (the backend behind IMobileApi, not reachable from here): account routes.
// Sign-in, tokens, passwords, profile and preferences, interests, inbox, feature flags, quick guide, push devices,
// CD opt-out, free trial and LCP trial, products and in-app lecture purchases.
using System.Globalization;
using System.Text.RegularExpressions;
using ApiSDK;
using ApiSDK.Authentication;
using ApiSDK.Features;
using ApiSDK.Login;
using ApiSDK.QuickGuide;

namespace MobileApi
{
    /// <summary>Account, profile, preference and purchase routes of IMobileApi.</summary>
    internal static class AccountApi
    {
        /// <summary>Maps the routes; anon ones need no token (they act on the token's member when one is sent).</summary>
        public static void Map(RouteGroupBuilder api, RouteGroupBuilder anon)
        {
            anon.MapPost("/api/mobile/V2/Login", (Me me, LoginRequest rq) =>
            {
                var m = me.S.Members.FirstOrDefault(x => string.Equals(x.Email, rq?.Email?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (m == null || string.IsNullOrEmpty(rq.Password) || rq.Password != m.Password && rq.Password != m.TempPassword)
                {
                    return Results.Json(Fail("Invalid email or password."), statusCode: 401);
                }
                if (rq.Password == m.TempPassword)
                {
                    m.Password = m.TempPassword;
                    m.TempPassword = null;
                }
                return Results.Ok(Auth.Issue(me.S, m));
            });
            anon.MapPost("/api/mobile/V1/Refresh", (Me me, RefreshTokenRequest rq) =>
            {
                if (rq?.RefreshToken == null || !me.S.RefreshTokens.TryGetValue(rq.RefreshToken, out var pair))
                {
                    return Results.Json(Fail("Unknown refresh token."), statusCode: 400);
                }
                var m = Auth.Verify(me.S, rq.Token, true, out var jti);
                if (m == null || m.Id != pair.Member || jti != pair.Jti)
                {
                    return Results.Json(Fail("The token does not match the refresh token."), statusCode: 400);
                }
                me.S.RefreshTokens.Remove(rq.RefreshToken);
                me.S.RevokedTokens.Add(jti);
                return Results.Ok(Auth.Issue(me.S, m));
            });
            api.MapGet("/api/mobile/v1/LogOut", (Me me) =>
            {
                var jti = (string)me.Http.Items["jti"];
                me.S.RevokedTokens.Add(jti);
                foreach (var key in me.S.RefreshTokens.Where(p => p.Value.Jti == jti).Select(p => p.Key).ToList())
                {
                    me.S.RefreshTokens.Remove(key);
                }
                return Results.Ok();
            });
            anon.MapPost("/api/mobile/V2/ForgotPassword", (Me me, ForgotPassRequest rq) =>
            {
                var sent = ResetMail(me.S, rq?.Email, "Reset your password");
                return Results.Json(new ForgotpasswordResult { Success = sent, Message = sent ? "Password reset instructions were sent to " + rq.Email + "." : "No account uses that email address." },
                    statusCode: sent ? 200 : 404);
            });
            anon.MapPost("/api/mobile/v1/LCPForgotPassword", (Me me, ForgotPassRequest rq) =>
                ResetMail(me.S, rq?.Email, "Reset your Clinical Pulse password") ? Results.Text("Password reset instructions were sent.") : Results.NotFound("No account uses that email address."));
            anon.MapGet("/api/Login/v1/CheckResetPassWord", (Me me, string email) =>
                Results.Text(me.S.Outbox.Any(o => string.Equals(o.To, email, StringComparison.OrdinalIgnoreCase) && o.Subject.Contains("password", StringComparison.OrdinalIgnoreCase)) ? "true" : "false"));
            anon.MapGet("/api/Login/v1/LcpTemporarySendEmail", (Me me, string email, string tempPassword) =>
            {
                var m = me.S.Members.FirstOrDefault(x => string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase));
                if (m == null || string.IsNullOrWhiteSpace(tempPassword))
                {
                    return Results.NotFound("No account uses that email address.");
                }
                m.TempPassword = tempPassword;
                me.S.Outbox.Add((m.Email, "Your temporary password", DateTime.Now));
                return Results.Text("Temporary password sent to " + m.Email + ".");
            });
            api.MapPost("/api/Login/v1/ChangePassword", (Me me, ChangePassword rq) =>
            {
                string error = rq?.CurrentPassword != me.M.Password ? "The current password is wrong."
                    : rq.NewPassword != rq.ConfirmPassword ? "The new passwords do not match."
                    : !StrongPassword(rq.NewPassword) ? "The password needs 8 characters with upper case, lower case, a number and a symbol."
                    : null;
                if (error != null)
                {
                    return Results.Json(new ChangePasswordResult { Success = false, Message = error }, statusCode: 400);
                }
                me.M.Password = rq.NewPassword;
                return Results.Ok(new ChangePasswordResult { Success = true, Message = "Password changed." });
            });
            api.MapPut("/api/Profile/V2/ChangeUserName", (Me me, ChangeUsername rq) =>
            {
                var email = rq?.NewEmail?.Trim();
                string error = rq?.Password != me.M.Password ? "The password is wrong."
                    : !string.Equals(email, rq.ConfirmEmail?.Trim(), StringComparison.OrdinalIgnoreCase) ? "The email addresses do not match."
                    : !Regex.IsMatch(email ?? "", @"^[^@\s]+@[^@\s]+\.[^@\s]+$") ? "The email address is not valid."
                    : me.S.Members.Any(x => x != me.M && string.Equals(x.Email, email, StringComparison.OrdinalIgnoreCase)) ? "That email address is already in use."
                    : null;
                if (error == null)
                {
                    me.M.Email = email;
                }
                return Results.Ok(new ChangeUserNameResult { Success = error == null, Message = error ?? "Email changed." });
            });

            api.MapGet("/api/MyLibrary/GetProfile", (Me me) => Results.Ok(Profile(me.M)));
            api.MapGet("/api/Profile/GetProfile", (Me me) => Results.Ok(Profile(me.M)));
            api.MapGet("/api/profile/v2/GetPersonalProfile", (Me me) => Results.Ok(new PersonalProfile
            {
                profesionalDesignation = me.M.Prof,
                AllSpecialities = me.S.Specialties.Select(x => new BoardItem { Name = x.Name, Value = x.Acronym }).ToList(),
                Speciality = me.M.Specialty,
                SecodarySpeciality = me.M.Specialty2,
                SpecialtyCertified = me.M.Certified,
                Boards = me.S.Specialties.Select(x => new BoardItem { Name = x.Board, Value = x.BoardCode }).ToList(),
                AmbsBoardCertification = me.M.Board,
                BirthDate = me.M.Birth ?? DateTime.MinValue,
            }));
            api.MapPut("/api/Profile/V2/SaveProfileInformation", (Me me, UpdateProfileRequest rq) => SaveProfile(me, rq));
            api.MapGet("/api/MyLibrary/GetUserNonCMEAccessDetails", (Me me) =>
            {
                var off = Store.NonCmeOnly(me.M);
                return Results.Ok(new NonCmeProductAccessDetails
                {
                    IsCreditTrackerAndTranscriptDisabled = off,
                    IsPosttestDisabled = off,
                    MobileCreditTrackerNonCmeDisplaytext = off ? me.S.NonCmeText.GetValueOrDefault("tracker") : "",
                    MobileTranscriptNonCmeDisplaytext = off ? me.S.NonCmeText.GetValueOrDefault("transcript") : "",
                    MobilePosttestNonCmeDisplaytext = off ? me.S.NonCmeText.GetValueOrDefault("posttest") : "",
                });
            });
            api.MapGet("/api/MyLibrary/GetAutoPlayPreference", (Me me) => Results.Json(me.M.Autoplay));
            api.MapPut("/api/MyLibrary/SetAutoPlayPreference", (Me me, bool autoPlayPreference) =>
            {
                me.M.Autoplay = autoPlayPreference;
                return Results.Ok();
            });
            api.MapGet("/api/MyLibrary/GetPreferences", (Me me) => Results.Ok(new UserPreferencesDto
            {
                PracticeScopes = me.S.Topics.Select(t => new Scope { Name = t.Name, IsAreaOfInterest = me.M.Interests.Contains(t.Name, StringComparer.OrdinalIgnoreCase) }).ToList(),
            }));
            api.MapPut("/api/MyLibrary/v2/SaveAreasofInterest", (Me me, AreaOfInterest rq) =>
            {
                var names = (rq?.AreaOfInterests ?? Array.Empty<string>()).Select(n => n?.Trim()).Where(n => !string.IsNullOrEmpty(n)).ToList();
                var unknown = names.Where(n => !me.S.Topics.Any(t => string.Equals(t.Name, n, StringComparison.OrdinalIgnoreCase))).ToList();
                if (unknown.Count > 0)
                {
                    return Results.BadRequest("Unknown area of interest: " + string.Join(", ", unknown));
                }
                me.M.Interests = names.Select(n => me.S.Topics.First(t => string.Equals(t.Name, n, StringComparison.OrdinalIgnoreCase)).Name).Distinct().ToList();
                return Results.Ok();
            });
            api.MapPost("/api/mobile/v3/CustomerCDOptout", (Me me, [Microsoft.AspNetCore.Mvc.FromBody] bool optout) =>
            {
                me.M.CdOptOut = optout;
                return Results.Json(true);
            });
            api.MapGet("/api/mobile/v5/iscustomercdmember", (Me me) => Results.Json(me.M.CdMember, statusCode: me.M.CdMember ? 200 : 404));
            api.MapGet("/api/mobile/v1/Inbox", (Me me) => Results.Ok(me.S.Inbox.Where(x => x.Member == 0 || x.Member == me.M.Id).OrderByDescending(x => x.Date)
                .Select(x => new CustomerMessageResult { Id = x.Id, Title = x.Title, Message = x.Message, Date = x.Date })));
            api.MapGet("/api/Features/v1/GetAppFeatures", (Me me, string appVersion) => Results.Ok(Features(me.S, appVersion)));
            api.MapGet("/api/Tutorial/v1/GetQuickGuideImages", (Me me, string deviceResolution) =>
            {
                var size = Regex.Replace(deviceResolution ?? "default", "[^A-Za-z0-9]", "").ToLowerInvariant();
                var pages = Enumerable.Range(1, me.S.QuickGuidePages);
                return Results.Ok(new QuickGuideImages
                {
                    introImages = pages.Select(i => me.Base + "/media/images/guide-" + size + "-" + i + ".png").ToArray(),
                    introImagesDark = pages.Select(i => me.Base + "/media/images/guide-" + size + "-" + i + "-dark.png").ToArray(),
                });
            });
            api.MapGet("/api/Profile/v2/SignalRRequest", (Me me) => Results.Json(AutoArchive(me.S, me.M)));
            api.MapPut("/api/CloudKitPoller/AutoArchiveCustomerLectures", (Me me) => Results.Json(new { archived = AutoArchive(me.S, me.M) }));

            anon.MapPost("/api/Login/v1/PhoneLog", (Me me, UserPhoneLogRequest rq) =>
            {
                if (string.IsNullOrWhiteSpace(rq?.DeviceId))
                {
                    return Results.Json(Fail("DeviceId is required."), statusCode: 400);
                }
                var d = Device(me, rq.DeviceId);
                (d.Token, d.Platform, d.AppVersion) = (rq.DeviceToken, rq.Platform, rq.AppVersion);
                return Results.Ok(Done());
            });
            anon.MapPost("/api/login/v2/updatecustomerid", (Me me, UpdateCustomerIDRequest rq) =>
            {
                if (string.IsNullOrWhiteSpace(rq?.DeviceId))
                {
                    return Results.Json(Fail("DeviceId is required."), statusCode: 400);
                }
                var d = Device(me, rq.DeviceId);
                d.AppId = rq.AppId;
                d.Member = rq.IsLoggedOut ? 0 : me.M?.Id ?? d.Member;
                return Results.Ok(Done());
            });
            anon.MapPost("/api/login/v1/UpdateNotificationDate", (Me me, UpdateNotificationRequest rq) =>
            {
                if (string.IsNullOrWhiteSpace(rq?.DeviceId))
                {
                    return Results.Json(Fail("DeviceId is required."), statusCode: 400);
                }
                Device(me, rq.DeviceId).LastNotification = rq.LastNotificationDate;
                return Results.Ok(Done());
            });
            api.MapPost("/api/login/v1/UpdateNotificationSchedule", (Me me, NotificationScheduleRequest rq) =>
            {
                var devices = me.S.Devices.Values.Where(d => me.M != null && d.Member == me.M.Id).ToList();
                if (rq == null || devices.Count == 0)
                {
                    return Results.Json(Fail("No phone of this member is registered for push messages."), statusCode: 404);
                }
                devices.ForEach(d => d.Schedule = rq);
                return Results.Ok(Done());
            });

            api.MapGet("/api/mobile/v2/FreeTrial", (Me me) => Results.Json(Store.InTrial(me.M)));
            api.MapGet("/api/Accreditation/v1/UserEligibleForPostTest", (Me me) => Results.Json(!Store.InTrial(me.M) || Store.Subscribed(me.M) || !me.M.TrialPostTestUsed));
            api.MapGet("/api/Login/v1/lcptrialstatus", (Me me) =>
            {
                var end = me.M.TrialEnd?.Date;
                return Results.Ok(new LCPTrialStatusResponse
                {
                    isFreeTrialUser = end != null && !Store.Subscribed(me.M),
                    isExpired = end != null && DateTime.Today > end,
                    remainingDays = end == null ? 0 : (end.Value - DateTime.Today).Days,
                    purchaseUrl = me.Base + "/purchase",
                });
            });
            api.MapGet("/api/Login/v1/sendlcptrialexpirationemail", (Me me) =>
            {
                if (me.M.TrialEnd == null || DateTime.Today <= me.M.TrialEnd.Value.Date)
                {
                    return Results.Json(false, statusCode: 409);
                }
                if (!me.M.TrialMailSent)
                {
                    me.M.TrialMailSent = true;
                    me.S.Outbox.Add((me.M.Email, "Your free trial has ended", DateTime.Now));
                }
                return Results.Json(true);
            });
            api.MapGet("/api/mobile/v2/GetSubscriptions", (Me me) => Results.Ok(new CustomerProducts
            {
                Products = me.M.Products.OrderByDescending(p => p.Bought)
                    .Select(p => new CustomerProduct { ProductName = p.Name, ExpirationDate = p.Expires, IsSubscription = p.Subscription, OrderHeaderId = p.Order }).ToList(),
            }));
            api.MapGet("/api/purchase/v2/DownloadPurchaseDetails", (Me me, long orderId) =>
            {
                var p = me.M.Products.FirstOrDefault(x => x.Order == orderId);
                if (p == null)
                {
                    return Results.NotFound();
                }
                return Results.File(Media.Pdf(new[]
                {
                    "Receipt - order " + p.Order, "", "Customer: " + me.M.Salutation + " " + me.M.FullName + ", " + me.M.Credentials,
                    me.M.Address + ", " + me.M.City + ", " + me.M.State + " " + me.M.Zip, me.M.Email, "",
                    "Product: " + p.Name, "Ordered: " + p.Bought.ToString("MM/dd/yyyy", Store.Inv),
                    "Valid until: " + (p.Expires?.ToString("MM/dd/yyyy", Store.Inv) ?? "no end date"), p.Subscription ? "Type: subscription" : "Type: single lecture",
                }), "application/pdf", "receipt-" + p.Order + ".pdf");
            });
            api.MapGet("/api/purchase/v1/PurchaseStatusStart", (Me me, int lectureId) =>
            {
                var l = me.S.Lecture(lectureId);
                if (l == null)
                {
                    return Results.NotFound("No such lecture.");
                }
                if (Store.HasAccess(me.M, l))
                {
                    return Results.Conflict("The lecture is already available to this member.");
                }
                var p = new PurchaseRec { Id = Guid.NewGuid(), LectureId = l.Id, TransactionId = "TX" + me.S.NextId(), Status = "pending", Started = DateTime.Now };
                me.M.Purchases.Add(p);
                return Results.Ok(History(p));
            });
            api.MapGet("/api/purchase/v2/purchasestatuspending", (Me me) => Results.Ok(me.M.Purchases.Where(p => p.Status == "pending").Select(History)));
            api.MapGet("/api/purchase/v2/purchasestatuscomplete", (Me me) => Results.Ok(me.M.Purchases.Where(p => p.Status == "completed").Select(History)));
            api.MapPost("/api/purchase/v2/PurchaseStatusComplete", (Me me, PurchaseStatusCompleteRequest rq) =>
            {
                var p = me.M.Purchases.FirstOrDefault(x => x.Id == rq?.id && x.Status == "pending");
                if (p == null || p.TransactionId != rq.transactionId)
                {
                    return Results.NotFound("No pending purchase with that id and transaction.");
                }
                p.Status = "completed";
                p.Order = me.S.NextId();
                me.M.Products.Add(new ProductRec { Name = me.S.Lecture(p.LectureId).Plain, Order = p.Order, Bought = DateTime.Now });
                Store.Row(me.M, p.LectureId, true);
                return Results.Ok(History(p));
            });
            api.MapPost("/api/purchase/v1/PurchaseStatusCancel", (Me me, Guid purchaseId) =>
            {
                var p = me.M.Purchases.FirstOrDefault(x => x.Id == purchaseId && x.Status == "pending");
                if (p != null)
                {
                    p.Status = "cancelled";
                }
                return Results.Json(p == null ? 0 : 1);
            });
        }

        private static AuthenticationResult Fail(string error) => new AuthenticationResult { Success = false, Errors = new List<string> { error } };

        private static AuthenticationResult Done() => new AuthenticationResult { Success = true, Errors = new List<string>() };

        private static bool ResetMail(Store s, string email, string subject)
        {
            var m = s.Members.FirstOrDefault(x => string.Equals(x.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));
            if (m != null)
            {
                s.Outbox.Add((m.Email, subject, DateTime.Now));
            }
            return m != null;
        }

        private static bool StrongPassword(string p) =>
            p != null && p.Length >= 8 && p.Any(char.IsUpper) && p.Any(char.IsLower) && p.Any(char.IsDigit) && p.Any(c => !char.IsLetterOrDigit(c));

        private static DeviceRec Device(Me me, string id)
        {
            if (!me.S.Devices.TryGetValue(id, out var d))
            {
                d = me.S.Devices[id] = new DeviceRec { DeviceId = id };
            }
            if (me.M != null)
            {
                d.Member = me.M.Id;
            }
            return d;
        }

        private static IndividualLecturePurchaseHistory History(PurchaseRec p) =>
            new IndividualLecturePurchaseHistory { ID = p.Id, LectureId = p.LectureId, TransactionId = p.TransactionId, Status = p.Status, StartedDate = p.Started };

        /// <summary>The member's profile as the app reads it.</summary>
        public static Profile Profile(MemberRec m) => new Profile
        {
            Salutation = m.Salutation, Firstname = m.First, Lastname = m.Last, MiddleInitial = m.Mi, Credentials = m.Credentials, Email = m.Email,
            Phone = m.Phone, Address = m.Address, Address2 = m.Address2, City = m.City, State = m.State, Zip = m.Zip, Country = m.Country,
            County = m.County, Specialty = m.Specialty, media_type = m.Media, CDoptOut = m.CdOptOut, AutoArchiveOnLectureExpire = m.ArchiveOnExpire,
            AutoArchiveOnLecturePass = m.ArchiveOnPass, AutoArchiveLectureXMonthOldEnabled = m.ArchiveOldEnabled,
            AutoArchiveLectureXMonthOld = m.ArchiveOldMonths, CreditTrackerDefaultTimePeriod = m.Period,
        };

        private static IResult SaveProfile(Me me, UpdateProfileRequest rq)
        {
            var m = me.M;
            var changed = new HashSet<string>(rq?.PropertyChangedList ?? Array.Empty<string>(), StringComparer.OrdinalIgnoreCase);
            if (changed.Count == 0)
            {
                return Results.BadRequest("PropertyChangedList names no field.");
            }
            DateTime birth = default;
            if (changed.Contains("BirthDateString") && !DateTime.TryParse(rq.BirthDateString, Store.Inv, DateTimeStyles.None, out birth)
                && !DateTime.TryParse(rq.BirthDateString, CultureInfo.CurrentCulture, DateTimeStyles.None, out birth))
            {
                return Results.BadRequest("BirthDateString is not a date.");
            }
            if (changed.Contains("Specialty") && me.S.Specialty(rq.Specialty) == null || changed.Contains("Specialty2") && !string.IsNullOrEmpty(rq.Specialty2) && me.S.Specialty(rq.Specialty2) == null)
            {
                return Results.BadRequest("Unknown specialty.");
            }
            if (rq.ValidatePersonalInformation && new[] { ("address", rq.Address, m.Address), ("city", rq.City, m.City), ("state", rq.State, m.State), ("zipcode", rq.Zipcode, m.Zip) }
                .Any(f => string.IsNullOrWhiteSpace(changed.Contains(f.Item1) ? f.Item2 : f.Item3)))
            {
                return Results.BadRequest("Address, city, state and zip code are required.");
            }
            foreach (var name in changed)
            {
                switch (name.ToLowerInvariant())
                {
                    case "salutation": m.Salutation = rq.Salutation; break;
                    case "address": m.Address = rq.Address; break;
                    case "address2": m.Address2 = rq.Address2; break;
                    case "city": m.City = rq.City; break;
                    case "state": m.State = rq.State; break;
                    case "zipcode": case "zip": m.Zip = rq.Zipcode; break;
                    case "specialty": m.Specialty = me.S.Specialty(rq.Specialty).Name; break;
                    case "specialty2": m.Specialty2 = rq.Specialty2; break;
                    case "profesionaldesignation": m.Prof = rq.ProfesionalDesignation; break;
                    case "specialtycertified": m.Certified = rq.SpecialtyCertified; break;
                    case "boardcertified": m.Board = rq.BoardCertified; break;
                    case "birthdatestring": m.Birth = birth; break;
                    case "autoarchiveonlecturepass": m.ArchiveOnPass = rq.AutoArchiveOnLecturePass; break;
                    case "autoarchiveonlectureexpire": m.ArchiveOnExpire = rq.AutoArchiveOnLectureExpire; break;
                    case "autoarchivelecturexmontholdenabled": m.ArchiveOldEnabled = rq.AutoArchiveLectureXMonthOldEnabled; break;
                    case "autoarchivelecturexmonthold": m.ArchiveOldMonths = rq.AutoArchiveLectureXMonthOld; break;
                    case "credittrackerdefaulttimeperiod": m.Period = rq.CreditTrackerDefaultTimePeriod; break;
                    default: return Results.BadRequest("Unknown profile field: " + name);
                }
            }
            return Results.Ok();
        }

        /// <summary>Applies the member's auto-archive rules to the library; returns how many lectures it archived.</summary>
        public static int AutoArchive(Store s, MemberRec m)
        {
            var count = 0;
            int.TryParse(new string((m.ArchiveOldMonths ?? "").TakeWhile(char.IsDigit).ToArray()), out var months);
            foreach (var row in m.Library.Values.Where(r => !r.Archived))
            {
                var l = s.Lecture(row.Lecture);
                if (m.ArchiveOnExpire && Store.Expired(m, l) || m.ArchiveOnPass && row.Status == 3 || m.ArchiveOldEnabled && months > 0 && l.Pub < DateTime.Today.AddMonths(-months))
                {
                    row.Archived = true;
                    count++;
                }
            }
            return count;
        }

        private static AppFeatures Features(Store s, string appVersion)
        {
            var result = new AppFeatures();
            Version.TryParse(appVersion, out var version);
            foreach (var group in s.Features)
            {
                var target = typeof(AppFeatures).GetProperties().FirstOrDefault(p => string.Equals(p.Name, group.Key, StringComparison.OrdinalIgnoreCase));
                var list = (List<Feature>)target?.PropertyType.GetProperty("Features").GetValue(target.GetValue(result));
                foreach (var f in group.Value)
                {
                    // A flag is true/false, or the first app version that has the feature.
                    var on = f.Value.ValueKind == System.Text.Json.JsonValueKind.True
                        || f.Value.ValueKind == System.Text.Json.JsonValueKind.String && version != null && Version.TryParse(f.Value.GetString(), out var from) && version >= from;
                    list?.Add(new Feature { Name = f.Key, IsEnabled = on });
                }
            }
            return result;
        }
    }
}
