/*
 * Covers the account-side screens: Preferences and their saved settings, the inbox, support,
 * feedback, the quick guide and feature tags. Most tests sign in through Account, which waits for
 * the main shell and opens AccountDetailsPage from the header's user icon. The feedback and
 * contact tests instead start a fresh phone and reach support from the sign-in side. Settings are
 * checked by saving, leaving and reopening the page. The screen text shows a switch's state as
 * "[x]" or "[ ]" after its #name, and the helpers Chosen and Titles parse that text.
 */
using System;
using System.Linq;
using HeadlessPhone;
using NorveLix.Fonts;
using NorveLix.Services;
using Xamarin.Forms;
using Xunit;

namespace NorveLix.Tests
{
    /// <summary>
    /// Preferences, the inbox, support, feedback and the quick guide, against the server stand-in.
    /// </summary>
    [Collection("app")]
    public class PreferencesTests
    {
        readonly AppFixture _app;

        public PreferencesTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Signs the member in and opens the account page from the header's user icon.
        /// </summary>
        Phone Account(string email, string password)
        {
            var phone = _app.SignIn(email, password);
            // The header's icon exists only once the shell has reached //main, so tapping earlier
            // could miss it.
            Assert.True(phone.WaitFor("shell //main"), phone.Screen());
            phone.Tap(WKIconCode.User);
            Assert.True(phone.WaitFor("page AccountDetailsPage"), phone.Screen());
            return phone;
        }

        [Fact]
        public void PreferencesShowTheirRowsAndTheFingerprintSwitchIsKept()
        {
            using var phone = Account("alice@example.com", "Alice#2024");
            phone.Tap("Preferences");
            Assert.True(phone.WaitFor("Push Notifications"), phone.Screen());
            foreach (var row in new[] { "My Interests", "Auto-archiving", "Auto Play", "Credit Tracker", "CD Testing Volume" })
            {
                Assert.Contains(row, phone.Screen());
            }

            // The fingerprint switch writes straight to Preferences under Constants.TouchIDStatus;
            // leaving and reopening Preferences must still show it ticked.
            phone.Tap("StateSwitch");
            Assert.True(Xamarin.Essentials.Preferences.Get(Constants.TouchIDStatus, false));
            phone.Back();
            phone.Tap("Preferences");
            Assert.Contains("#StateSwitch [x]", phone.Screen());
        }

        [Fact]
        public void AutoArchivingByPublicationDateIsSavedWithTheChosenMonth()
        {
            using var phone = Account("cdnew@example.com", "Cdnew#2024");
            phone.Tap("Preferences");
            phone.Tap("Auto-archiving");
            // StateSwitch_3 is the publication-date option; its month comes from cbCMEDateRange
            // and is kept only after SaveButton.
            phone.Tap("StateSwitch_3");
            phone.Tap("cbCMEDateRange");
            phone.Tap("6 Months Old");
            phone.Tap("SaveButton");
            Assert.True(phone.WaitFor("page PreferencesPage"), phone.Screen());
            Assert.Contains("Auto archive preference saved successfully", phone.Toasts);

            phone.Tap("Auto-archiving");
            // Reopening must show both the chosen month and the ticked option, so the saved value
            // is read back rather than left over from the screen.
            Assert.True(phone.WaitFor("#cbCMEDateRange \"6 Months Old\""), phone.Screen());
            Assert.Contains("#StateSwitch_3 [x]", phone.Screen());
        }

        [Fact]
        public void AnInterestPickedIsSavedAndShownChosenNextTime()
        {
            using var phone = Account("cdnew@example.com", "Cdnew#2024");
            phone.Tap("Preferences");
            phone.Tap("My Interests");
            Assert.True(phone.WaitFor("Cardiology"), phone.Screen());
            phone.Tap("Cardiology");
            phone.Tap("Save");
            Assert.True(phone.WaitFor("page PreferencesPage"), phone.Screen());
            Assert.Contains("Areas of Interests saved successfully", phone.Toasts);

            phone.Tap("My Interests");
            Assert.True(phone.WaitFor("Cardiology"), phone.Screen());
            // After saving one tap, Cardiology must be the only interest shown chosen.
            Assert.Equal(new[] { "Cardiology" }, Chosen(phone));
        }

        [Fact]
        public void UntickingOneInterestAndTickingAnotherSavesTheTappedOnes()
        {
            using var phone = Account("crna@example.com", "Crna#2024");
            phone.Tap("Preferences");
            phone.Tap("My Interests");
            Assert.True(phone.WaitFor("Trauma"), phone.Screen());
            // Each tap toggles: Pain Management goes off and Trauma goes on, leaving Trauma as the
            // only choice.
            phone.Tap("Pain Management");
            phone.Tap("Trauma");
            phone.Tap("Save");
            Assert.True(phone.WaitFor("page PreferencesPage"), phone.Screen());
            phone.Tap("My Interests");
            Assert.True(phone.WaitFor("Trauma"), phone.Screen());
            Assert.Equal(new[] { "Trauma" }, Chosen(phone));

            // The member's interests go back as the seed has them.
            phone.Tap("Trauma");
            phone.Tap("Pain Management");
            phone.Tap("Save");
            Assert.True(phone.WaitFor("page PreferencesPage"), phone.Screen());
        }

        /// <summary>
        /// The interests whose radio button shows checked.
        /// </summary>
        static string[] Chosen(Phone phone)
        {
            // For each line holding "SfRadioButton [x]", the interest's name is the first quoted
            // text two lines below; for example, with "SfRadioButton [x]" at line i and Label
            // "Trauma" at i+2, the result is Trauma. The bound check skips a match on either of
            // the last two lines.
            var lines = phone.Screen().Split('\n');
            return lines.Select((l, i) => (l, i)).Where(x => x.l.Contains("SfRadioButton [x]") && x.i + 2 < lines.Length)
                .Select(x => lines[x.i + 2].Split('"')[1]).ToArray();
        }

        [Fact]
        public void AutoplayIsSwitchedAndStaysSwitched()
        {
            using var phone = Account("cdcrna@example.com", "Cdcrna#2024");
            phone.Tap("Preferences");
            phone.Tap("Auto Play");
            Assert.True(phone.WaitFor("#StateSwitch_AutoPlay"), phone.Screen());
            // The state is read first, so the test holds whichever way the account starts; the
            // reopened page must show the opposite.
            bool before = phone.Screen().Contains("#StateSwitch_AutoPlay [x]");
            phone.Tap("StateSwitch_AutoPlay");
            phone.Tap("SaveButton");
            Assert.True(phone.WaitFor("page PreferencesPage"), phone.Screen());
            Assert.Contains("Autoplay preference saved successfully", phone.Toasts);

            phone.Tap("Auto Play");
            Assert.True(phone.WaitFor("#StateSwitch_AutoPlay " + (before ? "[ ]" : "[x]")), phone.Screen());
        }

        [Fact]
        public void PushNotificationsAreScheduledAtTheChosenTime()
        {
            using var phone = Account("alice@example.com", "Alice#2024");
            phone.Tap("Preferences");
            phone.Tap("Push Notifications");
            // The new-content switch turns on, and the chosen 7:00 PM time is kept across a
            // reopen.
            phone.Tap("StateSwitch_newcontent");
            phone.Tap("cbTimeRange");
            phone.Tap("7:00 PM");
            phone.Tap("SaveButton");
            Assert.True(phone.WaitFor("page PreferencesPage"), phone.Screen());

            phone.Tap("Push Notifications");
            Assert.True(phone.WaitFor("#cbTimeRange \"7:00 PM\""), phone.Screen());
            Assert.Contains("#StateSwitch_newcontent [x]", phone.Screen());
        }

        [Fact]
        public void TheCdTestingVolumeRowLeadsToTheIssuesOfAVolume()
        {
            using var phone = Account("alice@example.com", "Alice#2024");
            phone.Tap("Preferences");
            phone.Tap("CD Testing Volume");
            Assert.True(phone.WaitFor("Volume 35"), phone.Screen());
            phone.Tap("Volume 35");
            Assert.True(phone.WaitFor("2 issues"), phone.Screen());
            Assert.Contains("AN Volume 35, Issue 1:Airway and Ventilation", phone.Screen());
        }

        [Fact]
        public void InboxMessagesOpenAndTheReadMarkIsKept()
        {
            using var phone = Account("alice@example.com", "Alice#2024");
            phone.Tap("Inbox");
            // The title count tracks unread messages: 3 before, 2 after one is opened, and still 2
            // after leaving and coming back.
            Assert.True(phone.WaitFor("Inbox (3)"), phone.Screen());
            phone.Tap("Your CD volume 35 has shipped");
            Assert.True(phone.WaitFor("page InboxDetailPage"), phone.Screen());
            Assert.Contains("Issue 2 of volume 35 is now available for testing.", phone.Screen());
            phone.Back();
            Assert.True(phone.WaitFor("Inbox (2)"), phone.Screen());
            phone.Back();
            phone.Tap("Inbox");
            Assert.True(phone.WaitFor("Inbox (2)"), phone.Screen());
        }

        [Fact]
        public void TheInboxSortsOldestOrNewestFirstAndShowsOnlyTheMembersMessages()
        {
            using var phone = Account("trial@example.com", "Trial#2024");
            phone.Tap("Inbox");
            Assert.True(phone.WaitFor("Your free trial"), phone.Screen());
            Assert.DoesNotContain("Your CD volume 35 has shipped", phone.Screen());
            // The default order is newest first; choosing Oldest reverses the three titles.
            // Another member's message must not appear.
            Assert.Equal(new[] { "Your free trial", "New lecture: Heart Failure Update 2025", "Welcome to BelneLio" }, Titles(phone));

            phone.Tap("lblSort");
            phone.Tap("Oldest");
            Assert.True(phone.WaitFor("#lblSort \"Oldest\""), phone.Screen());
            Assert.Equal(new[] { "Welcome to BelneLio", "New lecture: Heart Failure Update 2025", "Your free trial" }, Titles(phone));
        }

        /// <summary>
        /// Takes the first quoted text on every #lblMessageTitle line, in screen order.
        /// </summary>
        static string[] Titles(Phone phone) => phone.Screen().Split('\n').Where(l => l.Contains("#lblMessageTitle")).Select(l => l.Split('"')[1]).ToArray();

        [Fact]
        public void SupportOffersFaqsEmailAndACall()
        {
            using var phone = Account("alice@example.com", "Alice#2024");
            phone.Tap("Support");
            phone.Tap("Frequently Asked Questions (FAQs)");
            // An FAQ answer is hidden until its question is tapped.
            Assert.DoesNotContain("Pass the posttest with a score", phone.Screen());
            phone.Tap("How do I earn credit?");
            Assert.Contains("Pass the posttest with a score", phone.Screen());
            phone.Back();

            phone.Tap("Email us");
            // The phone records the email request as one line, ending in a newline because the
            // body is empty.
            Assert.Contains("email: to=support@belnelio.example subject=BelneLio app support body=\n", phone.Screen());
            phone.Tap("Call us");
            // Answer picks the number from the sheet, and the dial line holds only the digits,
            // with the leading + kept for the international number.
            phone.Answer("US & Canada: (800) 555-0100");
            Assert.Contains("dial: 8005550100\n", phone.Screen());
        }

        [Fact]
        public void FeedbackIsSentFromTheLoginSidesSupportPage()
        {
            // A fresh phone is not signed in, so support is reached from the sign-in screen's
            // Forgot Password link.
            using var phone = _app.StartFresh();
            Assert.True(phone.WaitFor("Forgot Password?"), phone.Screen());
            phone.Tap("Forgot Password?");
            phone.Tap("NEED FURTHER ASSISTANCE?");
            Assert.True(phone.WaitFor("page ContactSupportPage"), phone.Screen());
            phone.Tap("Send Feedback");
            Assert.True(phone.WaitFor("page SendFeedbackPage"), phone.Screen());
            phone.Type("Sendfeddbackcontent", "Please add a sleep timer.");
            phone.Tap("Submit");
            Assert.True(phone.WaitFor("Feedback sent successfully to the support team"), phone.Screen());
        }

        [Fact]
        public void ContactSupportEmailsOrCallsTheChosenNumber()
        {
            using var phone = _app.StartFresh();
            Assert.True(phone.WaitFor("Forgot Password?"), phone.Screen());
            phone.Tap("Forgot Password?");
            phone.Tap("NEED FURTHER ASSISTANCE?");
            phone.Tap("Email Us");
            Assert.Contains("email: to=support@belnelio.example subject=BelneLio app support body=\n", phone.Screen());
            phone.Tap("Call Us");
            phone.Answer("International: +1 (555) 555-0100");
            Assert.Contains("dial: +15555550100\n", phone.Screen());
        }

        [Fact]
        public void QuickGuideFromSupportShowsTheGuidesImagesAndCloses()
        {
            using var phone = Account("alice@example.com", "Alice#2024");
            phone.Tap("Support");
            phone.Tap("Quick Guide");
            // Waits until the carousel has its 4 rows, so the view model's images are loaded
            // before they are read.
            Assert.True(phone.WaitFor("CarouselView rows=4"), phone.Screen());
            var images = phone.Invoke(() => ((NorveLix.ViewModels.QuickGuide.QuickGuideViewModel)phone.CurrentPage.BindingContext).QuickGuideImageCollection.Select(i => i.ImageURL).ToList());
            Assert.Equal(4, images.Count);
            // None of the image URLs may carry "-dark".
            Assert.All(images, url => Assert.DoesNotContain("-dark", url));

            // The member pages through the images; the indicator follows.
            phone.Swipe("0");
            // Two swipes in the default direction move from position 0 to 2, and the IndicatorView
            // follows; one swipe with left false goes back to 1.
            phone.Swipe("0");
            Assert.Contains("CarouselView rows=4 position=2", phone.Screen());
            Assert.Equal(2, phone.Invoke(() => phone.CurrentPage.FindByName<IndicatorView>("indicatorView").Position));
            phone.Swipe("0", left: false);
            Assert.Contains("position=1", phone.Screen());

            phone.Tap("BtnClose");
            Assert.True(phone.WaitFor("page SupportPage"), phone.Screen());
        }

        [Fact]
        public void TheQuickGuideOpensOverTheLibraryOnlyOnTheFirstUse()
        {
            // closeQuickGuide false keeps the guide open, so its first showing can be seen over
            // LibraryPage.
            using var phone = _app.SignIn("trial@example.com", "Trial#2024", closeQuickGuide: false);
            Assert.True(phone.WaitFor("page QuickGuidePage"), phone.Screen());
            Assert.Contains("shell //main/LibraryPage/QuickGuidePage", phone.Screen());
            Assert.Contains("CarouselView rows=4", phone.Screen());
            phone.Tap("BtnClose");
            Assert.True(phone.WaitFor("page LibraryPage"), phone.Screen());

            phone.Tap("Playlists");
            phone.Tap("Library");
            // Switching tabs and back must not reopen the guide once it has been closed.
            phone.WaitIdle();
            Assert.DoesNotContain("QuickGuidePage", phone.Screen());
        }

        [Fact]
        public void TheScheduleShowsOnlyWithANotificationOnAndFeatureTagsNameAGroupAndAFeature()
        {
            using (var phone = Account("crna@example.com", "Crna#2024"))
            {
                phone.Tap("Preferences");
                phone.Tap("Push Notifications");
                // The time picker shows only while a notification switch is on: turning one on
                // shows it, and turning it off hides it again.
                Assert.DoesNotContain("cbTimeRange", phone.Screen());
                phone.Tap("StateSwitch_yearCredits");
                Assert.Contains("cbTimeRange", phone.Screen());
                phone.Tap("StateSwitch_yearCredits");
                Assert.DoesNotContain("cbTimeRange", phone.Screen());

                // The row asks for "Profile:PushNotification"; a tag names a group and a feature of the server's list.
                foreach (var (tag, on) in new[] { ("Profile:PushNotification", true), ("profile:pushnotification", true), ("Profile:Inbox", false),
                    ("Preview:PushNotification", false), ("PushNotification", false), ("Library:downloads", true) })
                {
                    // IsFeatureEnabled yields a task, and its Result is read. The cases show that
                    // the group:feature match ignores case, that a tag needs both parts, and that
                    // a wrong group or feature is off.
                    Assert.Equal(on, phone.Invoke(() => NorveLix.Utils.FeaturesManager.Instance.IsFeatureEnabled(tag)).Result);
                }
            }
        }

        [Fact]
        public void EmptyFeedbackIsRefusedByTheServer()
        {
            using var phone = _app.StartFresh();
            Assert.True(phone.WaitFor("Forgot Password?"), phone.Screen());
            phone.Tap("Forgot Password?");
            phone.Tap("NEED FURTHER ASSISTANCE?");
            phone.Tap("Send Feedback");
            // Submitting with nothing typed must bring an Error alert saying "Something went
            // wrong".
            phone.Tap("Submit");
            Assert.True(phone.WaitFor("Something went wrong"), phone.Screen());
            Assert.Contains("alert \"Error\"", phone.Screen());
        }
    }
}
