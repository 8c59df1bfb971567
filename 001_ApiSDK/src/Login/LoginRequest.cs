using System;

namespace ApiSDK.Login
{
    /// <summary>
    /// The member's sign-in credentials.
    /// </summary>
    public class LoginRequest
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// The email address a password reset is sent to.
    /// </summary>
    public class ForgotPassRequest
    {
        public string Email { get; set; }
    }

    /// <summary>
    /// Whether a password reset was sent, with the server's message.
    /// </summary>
    public class ForgotpasswordResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// The phone's push registration: its id, push token, platform and app version.
    /// </summary>
    public class UserPhoneLogRequest
    {
        public string DeviceId { get; set; }
        public string DeviceToken { get; set; }
        public string Platform { get; set; }
        public string AppVersion { get; set; }
    }

    /// <summary>
    /// The time the phone last showed a notification.
    /// </summary>
    public class UpdateNotificationRequest
    {
        public string DeviceId { get; set; }
        public DateTime LastNotificationDate { get; set; }
    }

    /// <summary>
    /// Which notifications the member wants and when.
    /// </summary>
    public class NotificationScheduleRequest
    {
        public bool NotifyNewContent { get; set; }
        public bool NotifyYearCredits { get; set; }
        public string Time { get; set; }
        public string TimeZone { get; set; }
    }
}
