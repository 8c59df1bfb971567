using System;
using HeadlessPhone;
using Xunit;

namespace NorveLix.Tests
{
    /// <summary>
    /// The audio player, opened as a member does: Library tab, tap a lecture's card. Members (seed): alice@
    /// (lecture 103 "Ultrasound-Guided Nerve Blocks" bookmarked at 35 s of 70 s; lecture 104 "Sepsis: The First
    /// Hour" never played, with a pre-test and a post-test).
    /// </summary>
    [Collection("app")]
    public class PlayerTests
    {
        readonly AppFixture _app;

        public PlayerTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void ACardTapOpensTheLecturePausedAtItsBookmark()
        {
            using var phone = SignInToLibrary();
            Assert.True(phone.WaitFor("Ultrasound-Guided Nerve Blocks"), phone.Screen());
            double progress = double.Parse(Between(Between(phone.Screen(), "\"Ultrasound-Guided Nerve Blocks\"", "#PlayImageButton"), "progress=", "\n"), System.Globalization.CultureInfo.InvariantCulture);
            Open(phone, "Ultrasound-Guided Nerve Blocks");
            string at = TimeSpan.FromSeconds(Math.Round(progress * 70)).ToString("hh\\:mm\\:ss");
            Assert.True(phone.WaitFor("#LectureStatus \"" + at + "\""), phone.Screen());
            System.Threading.Thread.Sleep(1500);
            string screen = phone.Screen();

            Assert.Contains("#LectureStatus \"" + at + "\"", screen);
            Assert.Contains("#LectureName \"Ultrasound-Guided Nerve Blocks\"", screen);
            Assert.Contains("#LectureTotalDur \"00:01:10\"", screen);
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void SkipsMoveTheBookmarkAndSpeedCycles()
        {
            using var phone = OpenLecture("Managing the Difficult Airway");
            // The paused player has settled once its time reads the same twice.
            string previous = null, current = null;
            for (int i = 0; i < 10 && (current == null || current != previous); i++)
            {
                previous = current;
                System.Threading.Thread.Sleep(700);
                current = Between(phone.Screen(), "#LectureStatus \"", "\"");
            }

            var start = TimeSpan.Parse(current);
            phone.Tap("ForwardButton");
            Assert.True(phone.WaitFor("#LectureStatus \"" + (start + TimeSpan.FromSeconds(30)).ToString("hh\\:mm\\:ss") + "\""), phone.Screen());
            phone.Tap("RewindButton");
            Assert.True(phone.WaitFor("#LectureStatus \"" + (start + TimeSpan.FromSeconds(15)).ToString("hh\\:mm\\:ss") + "\""), phone.Screen());

            var speeds = new System.Collections.Generic.List<string>();
            for (int i = 0; i < 5; i++)
            {
                phone.Tap("SpeedButton");
                speeds.Add(Between(phone.Screen(), "#SpeedButton \"", "\""));
            }

            Assert.Equal(new[] { "1.25x", "1.5x", "2x", "0.5x", "1x" }, speeds);
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void PreTestAnswerEnablesSubmitAndSubmittingShowsThePeersResponses()
        {
            using var phone = OpenLecture("Sepsis: The First Hour");
            phone.Tap("Pre-test");
            Assert.True(phone.WaitFor("Somewhat"), phone.Screen());
            Assert.Contains("#PreTestSubmitBtn \"SUBMIT\" (disabled)", phone.Screen());

            phone.Tap("Somewhat");
            Assert.DoesNotContain("(disabled)", Between(phone.Screen(), "#PreTestSubmitBtn", "\n"));
            phone.Tap("PreTestSubmitBtn");
            phone.WaitIdle();

            Assert.True(phone.WaitFor("Peers: 100% of members answered \\\"Somewhat\\\"."), phone.Screen());
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void PostTestFailedIsRetakenAndPassedEarningTheCredit()
        {
            using var phone = SignInToLibrary();
            double credits = double.Parse(Between(phone.Screen(), "#CreditScoreValue \"", "\""), System.Globalization.CultureInfo.InvariantCulture);
            Open(phone, "Sepsis: The First Hour");
            phone.Tap("Post-test");
            Assert.True(phone.WaitFor("Lactate"), phone.Screen());
            phone.Tap("Give broad-spectrum antibiotics");
            phone.Tap("5 mL/kg");
            phone.Tap("Lactate");
            phone.Tap("PostTestSubmitBtn");
            Assert.True(phone.WaitFor("You scored 67% (2 of 3)"), phone.Screen());

            phone.Tap("PostTestRetakeBtn");
            Assert.True(phone.WaitFor("PostTestSubmitBtn"), phone.Screen());
            phone.Tap("30 mL/kg");
            phone.Tap("PostTestSubmitBtn");
            phone.WaitIdle();
            string screen = phone.Screen();

            Assert.Contains("The post-test was already passed.", screen);
            Assert.DoesNotContain("PostTestRetakeBtn", screen);
            phone.Tap("MinimizeButton");
            Assert.True(phone.WaitFor("#CreditScoreValue \"" + (credits + 1.25).ToString("0.0#", System.Globalization.CultureInfo.InvariantCulture) + "\""), phone.Screen());
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void NextAndPreviousMoveAlongTheLibraryList()
        {
            using var phone = OpenLecture("Opioid-Sparing Anesthesia");
            phone.Tap("PlayNextButton");
            CloseDisclosures(phone);
            Assert.True(phone.WaitFor("#LectureName \"Managing the Difficult Airway\""), phone.Screen());
            phone.Tap("PlayPreviousButton");
            CloseDisclosures(phone);
            Assert.True(phone.WaitFor("#LectureName \"Opioid-Sparing Anesthesia\""), phone.Screen());
            Assert.Empty(phone.Errors);
        }

        [Fact]
        public void PlayRunsPauseHoldsAndTheMiniPlayerRestoresThePlayer()
        {
            using var phone = OpenLecture("Preventing Medical Errors");
            System.Threading.Thread.Sleep(1000);
            string start = Between(phone.Screen(), "#LectureStatus \"", "\"");
            phone.Tap("playpauseimage");
            System.Threading.Thread.Sleep(2500);
            phone.Tap("playpauseimage");
            string paused = Between(phone.Screen(), "#LectureStatus \"", "\"");
            System.Threading.Thread.Sleep(1500);
            Assert.NotEqual(start, paused);
            Assert.Equal(paused, Between(phone.Screen(), "#LectureStatus \"", "\""));

            phone.Tap("MinimizeButton");
            Assert.True(phone.WaitFor("#lblSummary \"Preventing Medical Errors\""), phone.Screen());
            phone.Tap("lblSummary");
            Assert.True(phone.WaitFor("#LectureStatus \"" + paused + "\""), phone.Screen());
            Assert.Empty(phone.Errors);
        }

        static void CloseDisclosures(Phone phone)
        {
            if (phone.WaitFor("page MoreInformationPage", TimeSpan.FromSeconds(3)))
            {
                phone.Tap("btnClose");
            }
        }

        static string Between(string text, string start, string end)
        {
            int a = text.IndexOf(start, StringComparison.Ordinal);
            Assert.True(a >= 0, text);
            a += start.Length;
            int b = text.IndexOf(end, a, StringComparison.Ordinal);
            return b < 0 ? text.Substring(a) : text.Substring(a, b - a);
        }

        Phone OpenLecture(string name)
        {
            return Open(SignInToLibrary(), name);
        }

        Phone SignInToLibrary()
        {
            var phone = _app.SignIn("alice@example.com", "Alice#2024");
            if (phone.WaitFor("page QuickGuidePage", TimeSpan.FromSeconds(3)))
            {
                phone.Tap("BtnClose");
            }

            Assert.True(phone.WaitFor("#CreditScoreValue"), phone.Screen());
            return phone;
        }

        static Phone Open(Phone phone, string name)
        {
            Assert.True(phone.WaitFor(name), phone.Screen());
            phone.Tap(name);
            CloseDisclosures(phone);

            Assert.True(phone.WaitFor("#LectureName"), phone.Screen());
            return phone;
        }
    }
}
