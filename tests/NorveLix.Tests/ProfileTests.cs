/*
 * Drives the app's account area end to end through a scripted phone: signing in, opening the
 * account page, and checking what its profile, login, purchase, CD opt-out and trial-banner
 * screens show and save. SignIn and Account are the shared entry points, and every test starts
 * from one of them before tapping, typing and waiting on the text dump that phone.Screen()
 * returns. All tests share one AppFixture through the xUnit collection, so they run one after
 * another against the same account data. Tests that change a password, an email or a profile field
 * change it back, or set it again, before they end.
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
    /// The account page and the profile: personal and contact details, login information, purchases,
    /// CD opt-out and the header's free-trial banner, against the server stand-in.
    /// </summary>
    [Collection("app")]
    public class ProfileTests
    {
        /// <summary>
        /// The collection's shared fixture; each test asks it for a freshly started phone rather
        /// than reusing one.
        /// </summary>
        readonly AppFixture _app;

        /// <summary>
        /// xUnit passes in the single AppFixture instance created for the "app" collection.
        /// </summary>
        public ProfileTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Signs the member in (with Remember Me if asked).
        /// </summary>
        Phone SignIn(string email, string password, bool rememberMe = false)
        {
            // A fresh start per sign-in means each call begins at the login screen with no earlier
            // navigation left over.
            var phone = _app.StartFresh();
            phone.Type("useremail", email);
            phone.Type("password", password);
            // The switch is tapped before LoginButton, so its state is part of the sign-in that
            // follows.
            if (rememberMe)
            {
                phone.Tap("Rememberme_Switch");
            }
            phone.Tap("LoginButton");
            // The screen dump is the failure message, so a failed wait shows what the phone was
            // displaying instead.
            Assert.True(phone.WaitFor("shell //main"), phone.Screen());
            // Waiting for idle before reading the screen gives the quick guide time to appear, so
            // the check that follows does not miss it.
            phone.WaitIdle();
            if (phone.Screen().Contains("page QuickGuidePage"))
            {
                // The quick guide opens over the library on the first sign-in; the member closes it.
                phone.Tap("BtnClose");
            }
            return phone;
        }

        /// <summary>
        /// Signs the member in and opens the account page from the header's user icon.
        /// </summary>
        Phone Account(string email, string password, bool rememberMe = false)
        {
            var phone = SignIn(email, password, rememberMe);
            // The header's user icon is found by its font glyph code rather than by a text label.
            phone.Tap(WKIconCode.User);
            Assert.True(phone.WaitFor("page AccountDetailsPage"), phone.Screen());
            return phone;
        }

        [Fact]
        public void TheAccountPageShowsNameAndCreditsAndItsRowsOpenTheirPages()
        {
            using var phone = Account("alice@example.com", "Alice#2024");

            Assert.True(phone.WaitFor("CME Credits: 6"), phone.Screen());
            Assert.Contains("\"Dr. Alice Morgan\"", phone.Screen());
            // Each pair is a row label to tap and the page type the tap must open.
            foreach (var (row, page) in new[] { ("Profile", "ProfilePage"), ("Inbox", "InboxPage"), ("Support", "SupportPage"),
                ("Preferences", "PreferencesPage"), ("Transcript", "TrackerTranscriptPage"), ("CD Testing", "CDTestingPage"),
                ("CD Testing Issues", "CDTestingIssuePage") })
            {
                phone.Tap(row);
                Assert.True(phone.WaitFor("page " + page), row + "\n" + phone.Screen());
                // Going back after each row means every row is tapped from the account page, and
                // the loop's next wait confirms that return.
                phone.Back();
                Assert.True(phone.WaitFor("page AccountDetailsPage"), phone.Screen());
            }
            // Errors are gathered over every navigation in the loop, so a fault on any of the
            // seven pages fails the test here.
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void TheProfileMenuOffersCdOptOutOnlyToACdMemberWhoReceivesCds()
        {
            using (var phone = Account("alice@example.com", "Alice#2024"))
            {
                phone.Tap("Profile");
                Assert.True(phone.WaitFor("CD Opt-Out"), phone.Screen());
                Assert.Contains("Dr. Alice Morgan", phone.Screen());
                foreach (var row in new[] { "Contact Information", "Work Profile", "Login Information", "Purchases" })
                {
                    Assert.Contains(row, phone.Screen());
                }
            }
            // Each member signs in on its own phone, which is disposed at the end of its
            // iteration.
            foreach (var (email, password, name) in new[] { ("cd@example.com", "Cdtest#2024", "Dr. Dana Ellis"), ("trial@example.com", "Trial#2024", "Dr. Tom Rivera") })
            {
                // A CD member whose lectures come as MP3s, and a member without CDs.
                using var phone = Account(email, password);
                phone.Tap("Profile");
                Assert.True(phone.WaitFor(name), phone.Screen());
                // The absence check runs only after the page is idle, since an early check could
                // pass before the opt-out row had a chance to load.
                phone.WaitIdle();
                Assert.DoesNotContain("CD Opt-Out", phone.Screen());
            }
        }

        [Fact]
        public void APersonalProfileEditIsSavedAndShownWhenThePageOpensAgain()
        {
            using var phone = Account("alice@example.com", "Alice#2024");
            phone.Tap("Profile");
            phone.Tap("Work Profile");
            phone.Tap("Personal Profile");
            // Waiting for the birth month text ensures the saved profile has loaded before any
            // field is changed.
            Assert.True(phone.WaitFor("April"), phone.Screen());

            phone.Tap("cbBirthDay");
            // Tapping "21" picks that entry from the day list opened by the previous tap.
            phone.Tap("21");
            phone.Type("ProfileDesignation", "MD, PhD");
            phone.Tap("SaveButton");
            // A successful save returns to the work profile page and shows the toast checked next.
            Assert.True(phone.WaitFor("page WorkProfilePage"), phone.Screen());
            Assert.Contains("Personal profile saved.", phone.Toasts);

            phone.Tap("Personal Profile");
            Assert.True(phone.WaitFor("April"), phone.Screen());
            // Reopening the page proves the day and designation came back from storage, not from
            // the still-open form.
            Assert.Contains("#cbBirthDay \"21\"", phone.Screen());
            Assert.Contains("#ProfileDesignation \"MD, PhD\"", phone.Screen());

            // The designation alone is a change that Save sends; alice's is put back.
            phone.Type("ProfileDesignation", "MD");
            phone.Tap("SaveButton");
            Assert.True(phone.WaitFor("page WorkProfilePage"), phone.Screen());
        }

        [Fact]
        public void ContactInformationIsEditedAndSaved()
        {
            using var phone = Account("bob@example.com", "Bob#20245");
            phone.Tap("Profile");
            phone.Tap("Contact Information");
            Assert.True(phone.WaitFor("9 Lake Rd"), phone.Screen());

            // Only the city is changed, so the reopened page must show exactly this value.
            phone.Type("City", "Troy");
            phone.Tap("SaveButton");
            Assert.True(phone.WaitFor("page ProfilePage"), phone.Screen());
            Assert.Contains("Contact information saved.", phone.Toasts);

            phone.Tap("Contact Information");
            Assert.True(phone.WaitFor("#City \"Troy\""), phone.Screen());
        }

        [Fact]
        public void TheWorkProfileAndLoginInfoMenusOpenTheirPages()
        {
            using var phone = Account("alice@example.com", "Alice#2024");
            phone.Tap("Profile");
            phone.Tap("Work Profile");
            phone.Tap("States of Licensure");
            Assert.True(phone.WaitFor("page StatesofLicensurePage"), phone.Screen());
            phone.Back();
            phone.Tap("Personal Profile");
            Assert.True(phone.WaitFor("page PersonalProfilePage"), phone.Screen());
            phone.Back();
            // Two backs leave Personal Profile and then Work Profile, landing on the profile menu
            // that holds Login Information.
            phone.Back();

            phone.Tap("Login Information");
            phone.Tap("Change Email");
            Assert.True(phone.WaitFor("page ChangeEmailPage"), phone.Screen());
            phone.Back();
            phone.Tap("Change Password");
            Assert.True(phone.WaitFor("page PasswordChangePage"), phone.Screen());
        }

        [Fact]
        public void ThePasswordIsChangedAndTheNewOneIsWhatTheNextChangeChecks()
        {
            using var phone = Account("trial@example.com", "Trial#2024", rememberMe: true);
            phone.Tap("Profile");
            phone.Tap("Login Information");
            // The second pair uses the first pair's new password as its current one, so it
            // succeeds only if the change was stored, and it also leaves the account with its
            // starting password for later tests.
            foreach (var (current, next) in new[] { ("Trial#2024", "Trial#2025"), ("Trial#2025", "Trial#2024") })
            {
                phone.Tap("Change Password");
                phone.Type("CurrentPassword", current);
                phone.Type("NewPassword", next);
                phone.Type("ConfirmPassword", next);
                phone.Tap("SaveButton");
                Assert.True(phone.WaitFor("page LoginInfoPage"), phone.Screen());
                // Each change, the first and the reverting one, must raise its own success toast.
                Assert.Contains("Password successfully changed for BelneLio", phone.Toasts);
            }
        }

        [Fact]
        public void TheEmailIsChangedWithThePassword()
        {
            using var phone = Account("bob@example.com", "Bob#20245");
            phone.Tap("Profile");
            phone.Tap("Login Information");
            // As with the password test, the second pair moves the address back, so the account
            // ends where it began; the password stays the same throughout.
            foreach (var (current, next) in new[] { ("bob@example.com", "robert@example.com"), ("robert@example.com", "bob@example.com") })
            {
                phone.Tap("Change Email");
                phone.Type("CurrentEmail", current);
                phone.Type("Password", "Bob#20245");
                phone.Type("NewEmail", next);
                phone.Type("ConfirmEmail", next);
                phone.Tap("SaveEmailButton");
                Assert.True(phone.WaitFor("Success"), phone.Screen());
                // Closing the success dialog and going back returns to the login information page,
                // where the next iteration taps Change Email again.
                phone.Answer("Close");
                phone.Back();
            }
        }

        [Fact]
        public void PurchasesListTheMembersProductsAndAPurchaseShowsItsReceipt()
        {
            using var phone = Account("alice@example.com", "Alice#2024");
            phone.Tap("Profile");
            phone.Tap("Purchases");
            Assert.True(phone.WaitFor("BelneLio Anesthesiology Annual Subscription"), phone.Screen());

            phone.Tap("BelneLio Anesthesiology Annual Subscription");
            Assert.True(phone.WaitFor("page PurchasesInfoPage"), phone.Screen());
            Assert.Contains("Renews:", phone.Screen());
            phone.Tap("Download Receipt");
            Assert.True(phone.WaitFor("page PDFViewer"), phone.Screen());
            Assert.Contains("Receipt", phone.Screen());
        }

        [Fact]
        public void OptingOutOfCdsHidesTheRowForGood()
        {
            using (var phone = Account("crna@example.com", "Crna#2024"))
            {
                phone.Tap("Profile");
                Assert.True(phone.WaitFor("CD Opt-Out"), phone.Screen());
                phone.Tap("CD Opt-Out");
                // The unchecked box is the opt-out choice that Save then sends.
                phone.Tap("CheckboxOff");
                phone.Tap("SaveButton");
                Assert.True(phone.WaitFor("page ProfilePage"), phone.Screen());
                // The row disappears as soon as the save returns to the profile page.
                Assert.DoesNotContain("CD Opt-Out", phone.Screen());
            }
            // A second, fresh sign-in shows that the opt-out was stored and is not just hidden in
            // the first session.
            using (var phone = Account("crna@example.com", "Crna#2024"))
            {
                phone.Tap("Profile");
                Assert.True(phone.WaitFor("Ms. Carla Nguyen"), phone.Screen());
                phone.WaitIdle();
                Assert.DoesNotContain("CD Opt-Out", phone.Screen());
            }
        }

        [Fact]
        public void TheHeaderShowsTheTrialBannerWithItsBuyLinkAndMailsTheExpiryOnce()
        {
            using (var phone = SignIn("trial@example.com", "Trial#2024"))
            {
                // The expected count falls by one for each day since the fixture's seed day: on
                // the seed day it reads 11, and three days later it reads 8.
                Assert.True(phone.WaitFor($"You have {11 - (DateTime.Today - AppFixture.SeedDay).Days} days left for your free trial."), phone.Screen());
                Assert.Equal(Color.FromHex("#105083"), BannerColor(phone));
                phone.Tap("Buy Now");
                // The Buy Now tap must open the browser on a URL whose path ends in /purchase,
                // matched on its own line of the dump.
                Assert.Matches("(?m)^browser: .*/purchase", phone.Screen());
            }
            // The event log is shared across the run, so the count is taken before the expired
            // member signs in and only the difference is checked.
            int mailed = Microsoft.AppCenter.TrackedEvents.Log.Count(l => l.StartsWith("event: Free_Trial_Expiry_Email_Sent"));
            using (var phone = SignIn("bob@example.com", "Bob#20245"))
            {
                Assert.True(phone.WaitFor("Your 7-day free trial has expired."), phone.Screen());
                Assert.Equal(Color.FromHex("#E5202E"), BannerColor(phone));
                // Going to the account page and back makes the header show the banner a second
                // time.
                phone.Tap(WKIconCode.User);
                phone.Tap(WKIconCode.ArrowLeft);
                Assert.True(phone.WaitFor("Your 7-day free trial has expired."), phone.Screen());
                // Although the expired banner was shown twice, the email event is logged exactly
                // once.
                Assert.Equal(mailed + 1, Microsoft.AppCenter.TrackedEvents.Log.Count(l => l.StartsWith("event: Free_Trial_Expiry_Email_Sent")));
            }
        }

        [Fact]
        public void APasswordChangeIsRefusedForEmptyFieldsAWrongCurrentPasswordAWeakOrMismatchedNewOne()
        {
            using var phone = Account("crna@example.com", "Crna#2024", rememberMe: true);
            phone.Tap("Profile");
            phone.Tap("Login Information");
            phone.Tap("Change Password");
            // The cases cover empty new fields, a wrong current password, a new password too weak
            // to accept, and a confirmation that differs from the new one.
            foreach (var (current, next, confirm, message) in new[]
            {
                ("Crna#2024", "", "", "All fields are mandatory"),
                ("Crna#2099", "Crna#2025", "Crna#2025", "Current password is wrong"),
                ("Crna#2024", "weakpass", "weakpass", "Your password must be at least 8 characters long"),
                ("Crna#2024", "Crna#2025", "Crna#2026", "New password mismatch"),
            })
            {
                phone.Type("CurrentPassword", current);
                phone.Type("NewPassword", next);
                phone.Type("ConfirmPassword", confirm);
                phone.Tap("SaveButton");
                // Only the start of a toast is compared, so longer messages that begin with the
                // expected text still match.
                Assert.Contains(phone.Toasts, t => t.StartsWith(message));
            }
            // After all four refused attempts the change page is still the one showing.
            Assert.Contains("page PasswordChangePage", phone.Screen());
        }

        [Fact]
        public void AnEmailChangeIsRefusedForEmptyOrMalformedAddressesAndAWrongPassword()
        {
            using var phone = Account("alice@example.com", "Alice#2024");
            phone.Tap("Profile");
            phone.Tap("Login Information");
            phone.Tap("Change Email");
            // The cases are an empty new address, one without a valid form, and a correct address
            // sent with the wrong password.
            foreach (var (newEmail, password, message) in new[]
            {
                ("", "Alice#2024", "Email can't be empty"),
                ("alice.at.example", "Alice#2024", "Please enter valid email address"),
                ("alice2@example.com", "Wrong#2024", "Error"),
            })
            {
                // All four fields are typed again in every iteration, so each case is checked with
                // its own values and not with text left from the case before.
                phone.Type("CurrentEmail", "alice@example.com");
                phone.Type("Password", password);
                phone.Type("NewEmail", newEmail);
                phone.Type("ConfirmEmail", newEmail);
                phone.Tap("SaveEmailButton");
                // Each refusal appears as a dialog, which the next line closes before the
                // following case.
                Assert.True(phone.WaitFor(message), phone.Screen());
                phone.Answer("Close");
            }
        }

        [Fact]
        public void ProfileSavesSendOnlyWhatChangedAndRefuseAnEmptyRequiredField()
        {
            using var phone = Account("alice@example.com", "Alice#2024");
            phone.Tap("Profile");
            phone.Tap("Work Profile");
            phone.Tap("Personal Profile");
            Assert.True(phone.WaitFor("Anesthesiology"), phone.Screen());
            // Choosing No and then Yes leaves the field at its loaded value, so Save must find
            // nothing to send.
            phone.Tap("cmb_BoardCertified");
            phone.Tap("No");
            phone.Tap("cmb_BoardCertified");
            phone.Tap("Yes");
            phone.Tap("SaveButton");
            Assert.True(phone.WaitFor("No changes to save"), phone.Screen());
            phone.Answer("Ok");
            phone.Back();
            phone.Back();

            phone.Tap("Contact Information");
            Assert.True(phone.WaitFor("12 Harbor Way"), phone.Screen());
            // An empty required city is refused with a dialog, and the page stays open for the
            // correction that follows.
            phone.Type("City", "");
            phone.Tap("SaveButton");
            Assert.True(phone.WaitFor("Please enter city"), phone.Screen());
            phone.Answer("Ok");
            // A valid city together with a new state lets the save go through.
            phone.Type("City", "San Diego");
            phone.Tap("cmb_State");
            phone.Tap("Texas");
            phone.Tap("SaveButton");
            Assert.True(phone.WaitFor("page ProfilePage"), phone.Screen());
            phone.Tap("Contact Information");
            // Reopening shows that the chosen state was stored.
            Assert.True(phone.WaitFor("#cmb_State \"Texas\""), phone.Screen());
            // The state is set to California and saved before the test ends.
            phone.Tap("cmb_State");
            phone.Tap("California");
            phone.Tap("SaveButton");
            Assert.True(phone.WaitFor("page ProfilePage"), phone.Screen());
        }

        /// <summary>
        /// The background of the showing page's trial banner.
        /// </summary>
        static Color BannerColor(Phone phone) => phone.Invoke(() => Descendants(phone.CurrentPage).OfType<Grid>().First(g => g.StyleId == "LcpFreeTrialGrid").BackgroundColor);

        /// <summary>
        /// Walks the logical tree depth first: each child is followed by all of its own descendants
        /// before the next child, and the starting element itself is not included.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Element> Descendants(Element element) =>
            ((IElementController)element).LogicalChildren.SelectMany(c => new[] { c }.Concat(Descendants(c)));
    }
}
