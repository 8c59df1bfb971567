/*
 * Exercises the app's Android layer through a shared fixture that starts a headless phone or signs
 * a member in on one. Each test takes its own phone from AppFixture and drives it with pushes,
 * taps and typing. It then reads the outcome from the phone's rendered screen text, its request
 * log, the values stored in Preferences, or the renderers that Xamarin.Forms attached to elements.
 * Reads of Forms objects and renderers are wrapped in phone.Invoke. The Find helper walks the
 * logical child tree to reach controls that have no name to look up.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using NorveLix.Controls;
using NorveLix.Interfaces;
using NorveLix.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Platform = Xamarin.Forms.Platform.Android.Platform;
using Xunit;

namespace NorveLix.Tests
{
    /// <summary>
    /// The Android part: push notifications, the platform services and the app's identity.
    /// </summary>
    [Collection("app")]
    public class PlatformTests
    {
        /// <summary>
        /// Collection("app") makes xUnit hand the same AppFixture to every class in that collection
        /// and run those classes one after another, so state the fixture keeps is shared across
        /// these tests.
        /// </summary>
        readonly AppFixture _app;

        public PlatformTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public void APushMessageShowsItsNotificationAndTappingItHandsItsTypeOn()
        {
            // The using declaration disposes the phone when the test method returns, so no phone
            // outlives its test.
            using var phone = _app.StartFresh();
            string handedOn = null;
            // The handler must be attached before the push, or the event raised by opening the
            // notification would go unseen; it records the type string the event passes, and null
            // is returned only because Invoke<object> needs a value.
            phone.Invoke<object>(() =>
            {
                DependencyService.Get<INotificationReceiver>().NotificationReceived += (s, type) => handedOn = type;
                return null;
            });

            // On a fresh phone the first notification shown gets id 1, and the screen line carries
            // title, body and the channel it was posted on.
            phone.Push(new Dictionary<string, string> { { "title", "New lecture" }, { "body", "Heart failure update" }, { "notificationtype", "NewContent" } });
            string screen = phone.Screen();
            Assert.Contains("notification 1 \"New lecture\" \"Heart failure update\" channel=my_notification_channel", screen);

            // Opening notification 1 should raise NotificationReceived with the push's
            // notificationtype value, here "NewContent".
            phone.OpenNotification(1);
            Assert.Equal("NewContent", handedOn);
        }

        [Fact]
        public void APushWithoutItsTypeShowsNothing()
        {
            using var phone = _app.StartFresh();

            // Same title and body as the test above but no notificationtype key, and no
            // notification 1 may appear.
            phone.Push(new Dictionary<string, string> { { "title", "New lecture" }, { "body", "Heart failure update" } });

            Assert.DoesNotContain("notification 1", phone.Screen());
        }

        [Fact]
        public void ThePhoneRegistersItsPushTokenAndTiesItToTheSignedInMember()
        {
            using var phone = _app.SignIn("alice@example.com", "Alice#2024");

            // The token is stored at sign-in, but registration and the customer-id update finish
            // later, so each is polled for up to 5000 ms; the customer-id flag is stored as the
            // string "1", not a bool.
            Assert.NotEmpty(Preferences.Get(Constants.DeviceToken, ""));
            Assert.True(SpinWait.SpinUntil(() => Preferences.Get(Constants.DeviceRegistered, false), 5000));
            Assert.True(SpinWait.SpinUntil(() => Preferences.Get("isCustomerIdUpdated", "") == "1", 5000));
        }

        [Fact]
        public void TheDroidRenderersDrawTheControlsTheyWereWrittenFor()
        {
            using var phone = _app.SignIn("cd@example.com", "Cdtest#2024");

            // The renderer is checked by type name; the first MyListView found in the current
            // page's logical tree is used.
            Assert.Equal("MyListViewRendererDroid", phone.Invoke(() => Platform.GetRenderer(Find<MyListView>(phone.CurrentPage).First()).GetType().Name));

            phone.Tap("SortButton");
            // The sort list's native Control is an Android list view, whose vertical scrollbar
            // must be off.
            var sortList = phone.Invoke(() => (ListViewRenderer)Platform.GetRenderer(phone.CurrentPage.FindByName<SortByListView>("listView")));
            Assert.False(sortList.Control.VerticalScrollBarEnabled);
            phone.Tap("Cancel");

            phone.Tap("Search");
            phone.Type("SearchKeyword", "airway");
            phone.Submit("SearchKeyword");
            var bar = phone.Invoke(() => (SearchBarRenderer)Platform.GetRenderer(phone.CurrentPage.FindByName<MySearchBar>("SearchKeyword")));
            // The search bar's magnifier icon has no Forms handle, so it is looked up in the
            // native view by the platform resource id "android:id/search_mag_icon".
            var icon = (Android.Widget.ImageView)bar.Control.FindViewById(bar.Control.Resources.GetIdentifier("android:id/search_mag_icon", null, null));
            Assert.Equal(Color.FromHex("#146999").ToAndroid(), icon.ColorFilter);

            phone.Tap("Library");
            phone.Tap(NorveLix.Fonts.WKIconCode.User);
            phone.Tap("CD Testing");
            phone.Tap("Volume 35");
            // Only a MyLabel with a positive AutoSizeMaxTextSize is picked, since that is the
            // label whose auto-sizing the custom renderer carries to the native TextView.
            var label = phone.Invoke(() => Find<MyLabel>(phone.CurrentPage).First(l => l.AutoSizeMaxTextSize > 0));
            var labelView = phone.Invoke(() => ((LabelRenderer)Platform.GetRenderer(label)).Control);
            Assert.Equal("MyLabelRenderer", phone.Invoke(() => Platform.GetRenderer(label).GetType().Name));
            // The native range must be non-empty: minimum above zero and maximum above minimum.
            Assert.True(labelView.AutoSizeMaxTextSize > labelView.AutoSizeMinTextSize && labelView.AutoSizeMinTextSize > 0);
        }

        [Fact]
        public void TheAppsIdentityDrivesItsResourcesAndTheNameSentToTheServer()
        {
            using var phone = _app.SignIn("alice@example.com", "Alice#2024");

            // The same identity shows in three places: the AppManager flag, the AppName string
            // resource, and the app= query parameter on the library-lectures request the phone
            // logged.
            Assert.True(NorveLix.Utils.AppManager.Instance.IsBelneLioApp);
            Assert.Equal("BelneLio", NorveLix.Services.Resource.ResourceService.GetString("AppName"));
            Assert.Contains(phone.Requests, r => r.Contains("/api/MyLibrary/v2/GetLibraryLectures") && r.Contains("app=BelneLio"));
        }

        static IEnumerable<T> Find<T>(Element root) where T : Element
        {
            // Depth-first and pre-order: each logical child is yielded if it is a T, then its own
            // descendants follow; the root itself is never yielded, and the result is empty when
            // nothing matches.
            return ((IElementController)root).LogicalChildren.SelectMany(c => (c is T t ? new[] { t } : new T[0]).Concat(Find<T>(c)));
        }
    }
}
