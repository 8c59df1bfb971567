/*
 * Signs seeded members in, opens the credit tracker and drives its tabs, editors, transcript and
 * preferences through the phone driver. Assertions then run on screen snapshots, toasts and saved
 * files. Each test signs in through the Tracker helper, which hands back a phone already showing
 * loaded tracker data. Many tests take a Screen snapshot, first undo what they changed on the
 * server, and only then assert. That way a failing assert still leaves the seed as the other tests
 * expect it.
 */
using System;
using System.IO;
using System.Linq;
using HeadlessPhone;
using NorveLix.Fonts;
using NorveLix.Resources;
using NorveLix.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace NorveLix.Tests
{
    /// <summary>
    /// The credit tracker: the CME/CE and MOC tabs, other credits, the CME/CE and MOC profiles, the transcript,
    /// states of licensure from the profile, the default time period and the header's credit badge. Members
    /// (seed): alice@ (California with 5 other credits, Texas; MOC in Anesthesiology), crna@ (Texas only),
    /// bob@ (no state), trial@ (Florida). Each part of the server state a test changes is changed by that test
    /// only: crna's other credits and default period, bob's states (added and removed again), trial's states,
    /// alice's MOC specialty (set back).
    /// </summary>
    [Collection("app")]
    public class TrackerTests
    {
        /// <summary>
        /// Computed once, when the class is first used, and placed into the This Year labels. For a
        /// year Y the label reads This Year (01/01/Y - 12/31/Y).
        /// </summary>
        static readonly string Year = DateTime.Today.Year.ToString();
        readonly AppFixture _app;

        public TrackerTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Signs the member in and shows the tracker tab.
        /// </summary>
        Phone Tracker(string email, string password)
        {
            var phone = _app.SignIn(email, password);
            Assert.True(phone.WaitFor("shell //main"), phone.Screen());
            // The shell may already show the tracker. Tapping the tab only when it is not shown
            // keeps the helper valid for either start page.
            if (!phone.Screen().Contains("page TrackerPage"))
            {
                phone.Tap("Tracker");
            }

            // "Credits earned:" shows up once the tracker data has loaded, so callers get a screen
            // they can assert on straight away. The caller owns the returned phone and disposes
            // it.
            Assert.True(phone.WaitFor("Credits earned:"), phone.Screen());
            return phone;
        }

        [Fact]
        public void TheCmeTabShowsCreditsByStateAndPeriodAndEarnMoreCreditsOpensReadyForTesting()
        {
            using var phone = Tracker("alice@example.com", "Alice#2024");
            // California is alice's first state, so the opening view is California's reporting
            // cycle with its requirement of 50.
            Assert.True(phone.WaitFor("Required credits: 50"), phone.Screen());
            string reporting = phone.Screen();

            phone.Tap("cbCMEDateRange");
            phone.Tap("This Year");
            Assert.True(phone.WaitFor("Credits earned this year"), phone.Screen());
            string thisYear = phone.Screen();
            // Switching to Texas is checked after the snapshots are taken. Texas requires 48, and
            // alice's 5 other credits belong to California, so Other drops to 0.
            phone.Tap("cbCMEStates");
            phone.Tap("Texas");

            Assert.Contains("#cbCMEStates \"California\"", reporting);
            Assert.Contains("#cbCMEDateRange \"Reporting Cycle (", reporting);
            Assert.Contains("\"Other: 5\"", reporting);
            Assert.Contains("Credits remaining:", reporting);
            Assert.Contains($"#cbCMEDateRange \"This Year (01/01/{Year} - 12/31/{Year})\"", thisYear);
            // The remaining count appears only for a reporting cycle, not for This Year.
            Assert.DoesNotContain("Credits remaining:", thisYear);
            Assert.True(phone.WaitFor("Required credits: 48"), phone.Screen());
            Assert.Contains("\"Other: 0\"", phone.Screen());

            phone.Tap("Earn More Credits");
            Assert.True(phone.WaitFor("page ReadyForTestingPage"), phone.Screen());
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void TheMocTabShowsTheBoardsCreditsForTheChosenPeriod()
        {
            using var phone = Tracker("alice@example.com", "Alice#2024");

            phone.Tap("MOC");
            Assert.True(phone.WaitFor("MOCA 2.0 Part 2 credits in Anesthesiology"), phone.Screen());
            string cycle = phone.Screen();
            phone.Tap("cbMOCDateRange");
            phone.Tap("This Year");

            // These values belong to alice's seeded Anesthesiology board: 250 credits over a
            // 10-year cycle.
            Assert.Contains("Required Credits: 250", cycle);
            Assert.Contains("Credits earned in the current cycle", cycle);
            Assert.Contains("Certification cycle: 10 years", cycle);
            Assert.True(phone.WaitFor("Credits earned this year"), phone.Screen());
        }

        [Fact]
        public void AnOtherCreditIsAddedEditedAndDeletedForTheState()
        {
            using var phone = Tracker("crna@example.com", "Crna#2024");

            phone.Tap("Other Credits");
            phone.Tap("+ Add Source");
            phone.Type("SourceEntry", "Grand rounds");
            // The first save must show as "Other: 7" on the tracker. The reopened form is then
            // changed to 9, which checks that an edit replaces the value and does not add a second
            // row.
            phone.Type("CreditsEntry", "7");
            phone.Tap("Save");
            Assert.True(phone.WaitFor("\"Other: 7\""), phone.Screen());

            phone.Tap("Other Credits");
            Assert.True(phone.WaitFor("Grand rounds"), phone.Screen());
            phone.Type("CreditsEntry", "9");
            phone.Tap("Save");
            Assert.True(phone.WaitFor("\"Other: 9\""), phone.Screen());

            phone.Tap("Other Credits");
            phone.Tap("Remove");
            Assert.Contains(AppResource.SystemDeletedSuccessfully, phone.Toasts);
            // rows=0 shows the list is empty after Remove. This leaves crna with no other credits
            // again, and the refusal test below relies on that.
            Assert.Contains("rows=0", phone.Screen());
            phone.Tap(WKIconCode.ArrowLeft);
            Assert.True(phone.WaitFor("\"Other: 0\""), phone.Screen());
        }

        [Fact]
        public void AStateAddedToTheCmeProfileFromTheTrackerBringsItsRequirement()
        {
            using var phone = Tracker("bob@example.com", "Bob#20245");

            phone.Tap("Edit Profile");
            phone.Tap("+ Add New State");
            phone.Tap("California");
            phone.Tap("Washington");
            phone.Tap("Save");
            // Washington's requirement is 200, and the state combo shows the new state at once.
            Assert.True(phone.WaitFor("Required credits: 200"), phone.Screen());
            Assert.Contains("#cbCMEStates \"Washington\"", phone.Screen());

            phone.Tap("Edit Profile");
            // Removing the state puts bob back to having no state. The no-state test and the
            // duplicate-state test both expect that.
            phone.Tap("Remove");
            phone.Tap(WKIconCode.ArrowLeft);
            Assert.True(phone.WaitFor("Add a state of licensure"), phone.Screen());
        }

        [Fact]
        public void TheMocProfilesSpecialtyChangesTheMocTab()
        {
            using var phone = Tracker("alice@example.com", "Alice#2024");
            phone.Tap("MOC");

            SetMocSpecialty(phone, "Emergency Medicine");
            Assert.True(phone.WaitFor("MyEMCert points in Emergency Medicine"), phone.Screen());
            string changed = phone.Screen();
            // The specialty is set back before any assert runs, using the snapshot from Emergency
            // Medicine, so alice's MOC profile returns to Anesthesiology even when an assert
            // fails.
            SetMocSpecialty(phone, "Anesthesiology");

            Assert.Contains("Required Points: 100", changed);
            Assert.Contains("Certification cycle: 5 years", changed);
            // The save toast is taken from the list of toasts, since both saves add one.
            Assert.Contains("Saved successfully.", phone.Toasts);
            Assert.True(phone.WaitFor("MOCA 2.0 Part 2 credits in Anesthesiology"), phone.Screen());
        }

        [Fact]
        public void TheMocProfileShowsTheMembersBoard()
        {
            using var phone = Tracker("alice@example.com", "Alice#2024");
            phone.Tap("MOC");
            phone.Tap("Edit Profile");
            Assert.True(phone.WaitFor("page TrackerEditMOCProfilePage"), phone.Screen());
            Assert.True(phone.WaitFor("#ABMSBoardCertfiedNameCombo \"American Board of Anesthesiology\""), phone.Screen());
        }

        /// <summary>
        /// The phone must already be on the MOC tab. The wait for the profile page makes sure the
        /// combo exists before it is tapped.
        /// </summary>
        void SetMocSpecialty(Phone phone, string specialty)
        {
            phone.Tap("Edit Profile");
            Assert.True(phone.WaitFor("page TrackerEditMOCProfilePage"), phone.Screen());
            phone.Tap("SpecialityNameCombo");
            phone.Tap(specialty);
            phone.Tap("Save");
        }

        [Fact]
        public void TheTranscriptOfASpecialtyAndPeriodIsDownloadedSavedAndShared()
        {
            using var phone = Tracker("alice@example.com", "Alice#2024");

            phone.Tap("Transcript");
            Assert.True(phone.WaitFor("alice@example.com"), phone.Screen());
            phone.Tap("cbSpecialties");
            phone.Tap("Anesthesiology");
            phone.Type("StartDateEntry", $"01-01-{Year}");
            phone.Tap("Download Transcript");
            Assert.True(phone.WaitFor("page PDFViewer"), phone.Screen());
            phone.Tap("Save");
            // The last toast is read before Share is tapped, so it is the save message that holds
            // the file path.
            string saved = phone.Toasts.Last();
            // The Share button's text is read from the running app's resources through Invoke, so
            // the tap matches whatever text that resource holds.
            phone.Tap(phone.Invoke(() => (string)Xamarin.Forms.Application.Current.Resources["Share"]));

            Assert.StartsWith("The PDF has been saved to ", saved);
            string pdf = File.ReadAllText(saved.Substring("The PDF has been saved to ".Length));
            // The end date is left untouched and defaults to today. With the start typed as the
            // first day of the year, the period runs from 01/01 of this year to today.
            Assert.Contains($"Period: 01/01/{Year} - {DateTime.Today:MM/dd/yyyy}   Specialty: Anesthesiology", pdf);
            // (?m) lets ^ match at the start of any line in the screen dump, not just at its
            // beginning.
            Assert.Matches("(?m)^share-file: .*Transcript\\.pdf", phone.Screen());
        }

        [Fact]
        public void StatesOfLicensureAreAddedEditedAndDeletedFromTheProfile()
        {
            using var phone = Tracker("trial@example.com", "Trial#2024");
            phone.Tap(WKIconCode.User);
            phone.Tap("Profile");
            phone.Tap("Work Profile");

            phone.Tap("States of Licensure");
            phone.Tap("+ Add New State");
            phone.Tap("California");
            phone.Tap("Washington");
            phone.Tap("Save");
            phone.Tap("States of Licensure");
            string added = phone.Screen();
            // The licence id entry is edited on the reopened editor. Its new value must be shown
            // the next time the editor opens.
            phone.Type("ME12345", "ME-777");
            phone.Tap("Save");
            phone.Tap("States of Licensure");
            string edited = phone.Screen();
            phone.Tap("Remove");
            phone.Tap("States of Licensure");

            // Once saved, a state's combo is shown disabled, so an existing row cannot change its
            // state.
            Assert.Contains("SfComboBox \"Washington\" (disabled)", added);
            Assert.Contains("MyEntry \"ME-777\"", edited);
            Assert.Contains(AppResource.SystemDeletedSuccessfully, phone.Toasts);
            // One row remains, and Florida is gone from it, so Remove took Florida and Washington
            // is left.
            Assert.Contains("rows=1", phone.Screen());
            Assert.DoesNotContain("Florida", phone.Screen());
        }

        [Fact]
        public void TheDefaultTimePeriodChosenInPreferencesIsTheTrackersFirstPeriod()
        {
            // The first phone is disposed before the second sign-in, so the preference has to come
            // from the server and not from the open session.
            using (var phone = Tracker("crna@example.com", "Crna#2024"))
            {
                Assert.Contains("#cbCMEDateRange \"Reporting Cycle (", phone.Screen());
                phone.Tap(WKIconCode.User);
                phone.Tap("Preferences");
                phone.Tap("Credit Tracker");
                phone.Tap("cbCMEDateRange");
                phone.Tap("This Year");
                phone.Tap("SaveTrackerButton");
                Assert.Contains("Credit Tracker preference saved successfully", phone.Toasts);
            }

            using var again = Tracker("crna@example.com", "Crna#2024");
            // After the preference is saved, a new sign-in opens on This Year instead of the
            // reporting cycle that the first phone showed.
            Assert.True(again.WaitFor($"#cbCMEDateRange \"This Year (01/01/{Year}"), again.Screen());
            Assert.Contains("Credits earned this year", again.Screen());
        }


        [Fact]
        public void TheHeaderBadgeShowsTheMembersCreditsAndLeadsToTheTracker()
        {
            using var phone = Tracker("alice@example.com", "Alice#2024");

            Assert.True(phone.WaitFor("#CreditScoreValue \"6.0\""), phone.Screen());
            // Search leaves the tracker, so reaching TrackerPage proves it was the badge tap that
            // led back.
            phone.Tap("Search");
            phone.Tap("CreditScoreValue");
            Assert.True(phone.WaitFor("page TrackerPage"), phone.Screen());
        }

        [Fact]
        public void WithoutALicensedStateOnlyThisYearsOwnCreditsShowAndOtherCreditsDoNotOpen()
        {
            using var phone = Tracker("bob@example.com", "Bob#20245");
            // Taken right after the helper returns. The disabled Other Credits button is then
            // awaited separately because it may render later.
            string screen = phone.Screen();

            Assert.True(phone.WaitFor("#btnOtherCreditsCME \"Other Credits\" (disabled)"), phone.Screen());

            Assert.Contains("Add a state of licensure to see its required credits.", screen);
            Assert.Contains($"#cbCMEDateRange \"This Year (01/01/{Year} - 12/31/{Year})\" (disabled)", screen);
            // With no state there is no state combo, and the period combo is fixed to This Year
            // and disabled.
            Assert.DoesNotContain("#cbCMEStates", screen);
            Assert.Contains("page TrackerPage", phone.Screen());
        }

        [Fact]
        public void OtherCreditsSaveOnlyAfterAnEditAndTheServerRefusesACreditWithoutCredits()
        {
            using var phone = Tracker("crna@example.com", "Crna#2024");

            phone.Tap("Other Credits");
            string opened = phone.Screen();
            phone.Tap("+ Add Source");
            phone.Type("SourceEntry", "No credits given");
            phone.Tap("Save");
            string refused = phone.Screen();
            // Removing the refused row brings crna's other credits back to none, which the rows=0
            // check confirms.
            phone.Tap("Remove");

            // Save stays disabled until something in the form is edited.
            Assert.Contains("SfButton \"Save\" (disabled)", opened);
            Assert.Contains(AppResource.SystemSomethingWrongMessage, phone.Toasts);
            // After the refusal the add page stays open with the entry kept.
            Assert.Contains("page TrackerAddOtherCreditsPage", refused);
            Assert.Contains("rows=0", phone.Screen());
        }

        [Fact]
        public void AStateTwiceOrWithoutItsLicenceIdIsNotSaved()
        {
            using var phone = Tracker("bob@example.com", "Bob#20245");

            phone.Tap("Edit Profile");
            phone.Tap("+ Add New State");
            // Adding two rows without choosing a state gives both the same default state, so Save
            // is refused with the already-exists toast.
            phone.Tap("+ Add New State");
            phone.Tap("Save");
            Assert.Contains(AppResource.StateAlreadyExist, phone.Toasts);
            // Going back drops the unsaved rows, so the next edit starts again from bob having no
            // state.
            phone.Tap(WKIconCode.ArrowLeft);

            phone.Tap("Edit Profile");
            phone.Tap("+ Add New State");
            // A single new row without a licence id is sent, the server refuses it, and the CME/CE
            // profile editor stays open.
            phone.Tap("Save");
            Assert.Contains(AppResource.SystemSomethingWrongMessage, phone.Toasts);
            Assert.Contains("page TrackerEditCMECEProfilePage", phone.Screen());
        }

        [Fact]
        public void TheTranscriptNeedsBothDatesInItsFormat()
        {
            using var phone = Tracker("alice@example.com", "Alice#2024");
            phone.Tap("Transcript");
            Assert.True(phone.WaitFor("alice@example.com"), phone.Screen());

            // An empty start date is caught before any request is made, with the select-dates
            // toast. A start date typed year first is not in the entry's format and instead ends
            // in the generic error. Both attempts leave the transcript page open.
            phone.Type("StartDateEntry", "");
            phone.Tap("Download Transcript");
            phone.Type("StartDateEntry", $"{Year}/01/01");
            phone.Tap("Download Transcript");

            Assert.Contains("Please select start date & end date.", phone.Toasts);
            Assert.Contains(AppResource.SystemSomethingWrongMessage, phone.Toasts);
            Assert.Contains("page TrackerTranscriptPage", phone.Screen());
        }
    }
}
