using System;
using System.Collections.Generic;

namespace ApiSDK
{
    /// <summary>
    /// The member's contact details and preferences as the server keeps them.
    /// </summary>
    public class Profile : ContactInformation
    {
        public string Specialty { get; set; }
        public string media_type { get; set; }
        public bool? CDoptOut { get; set; }
        public bool AutoArchiveOnLectureExpire { get; set; }
        public bool AutoArchiveOnLecturePass { get; set; }
        public bool AutoArchiveLectureXMonthOldEnabled { get; set; }
        public string AutoArchiveLectureXMonthOld { get; set; }
        public string CreditTrackerDefaultTimePeriod { get; set; }
    }

    /// <summary>
    /// The member's professional profile: designation, specialties, board certification and birth date.
    /// BirthDate is DateTime.MinValue while unset.
    /// </summary>
    public class PersonalProfile
    {
        public string profesionalDesignation { get; set; }
        public List<BoardItem> AllSpecialities { get; set; }
        public string Speciality { get; set; }
        public string SecodarySpeciality { get; set; }
        public bool SpecialtyCertified { get; set; }
        public List<BoardItem> Boards { get; set; }
        public string AmbsBoardCertification { get; set; }
        public DateTime BirthDate { get; set; }
    }

    /// <summary>
    /// A named choice of a profile list (a board or a specialty) with its stored value.
    /// </summary>
    public class BoardItem
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// The profile fields a page changed; PropertyChangedList names them so the server updates only those.
    /// </summary>
    public class UpdateProfileRequest
    {
        public string Salutation { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zipcode { get; set; }
        public string Specialty { get; set; }
        public string Specialty2 { get; set; }
        public string ProfesionalDesignation { get; set; }
        public bool SpecialtyCertified { get; set; }
        public string BoardCertified { get; set; }
        public string BirthDateString { get; set; }
        public bool AutoArchiveOnLecturePass { get; set; }
        public bool AutoArchiveOnLectureExpire { get; set; }
        public bool AutoArchiveLectureXMonthOldEnabled { get; set; }
        public string AutoArchiveLectureXMonthOld { get; set; }
        public string CreditTrackerDefaultTimePeriod { get; set; }
        public string[] PropertyChangedList { get; set; }
        public bool ValidatePersonalInformation { get; set; }
    }

    /// <summary>
    /// The contact part of the profile, as the contact page shows and edits it.
    /// </summary>
    public class ContactInformation
    {
        public string Salutation { get; set; }
        public string Firstname { get; set; }
        public string Lastname { get; set; }
        public string MiddleInitial { get; set; }
        public string Credentials { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        public string County { get; set; }
    }

    /// <summary>
    /// A state the member is licensed in, with the licence id and the next reporting date.
    /// IsNew marks a row not yet saved; IsEdited a saved row changed on the device.
    /// </summary>
    public class StateOfLicensureForProfile
    {
        public int StateId { get; set; }
        public string StateName { get; set; }
        public string StateAbrv { get; set; }
        public string StateLicenceId { get; set; }
        public DateTime? ReportingDueDate { get; set; }
        public bool RequireStateLicenceId { get; set; }
        public bool IsNew { get; set; }
        public bool IsEdited { get; set; }
    }

    /// <summary>
    /// The member's new email address, confirmed, with the password that allows the change.
    /// </summary>
    public class ChangeUsername
    {
        public ChangeUsername(string password, string confirmEmail, string newEmail)
        {
            Password = password;
            ConfirmEmail = confirmEmail;
            NewEmail = newEmail;
        }

        public string Password { get; set; }
        public string ConfirmEmail { get; set; }
        public string NewEmail { get; set; }
    }

    /// <summary>
    /// Whether the email address was changed.
    /// </summary>
    public class ChangeUserNameResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// The current password and the new one, twice.
    /// </summary>
    public class ChangePassword
    {
        public ChangePassword(string currentPassword, string newPassword, string confirmPassword)
        {
            CurrentPassword = currentPassword;
            NewPassword = newPassword;
            ConfirmPassword = confirmPassword;
        }

        public string CurrentPassword { get; set; }
        public string NewPassword { get; set; }
        public string ConfirmPassword { get; set; }
    }

    /// <summary>
    /// Whether the password was changed.
    /// </summary>
    public class ChangePasswordResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Ties this phone (app id and device id) to the signed-in member for push messages.
    /// </summary>
    public class UpdateCustomerIDRequest
    {
        public UpdateCustomerIDRequest(string appId, string deviceId, bool isLoggedOut)
        {
            AppId = appId;
            DeviceId = deviceId;
            IsLoggedOut = isLoggedOut;
        }

        public string AppId { get; set; }
        public string DeviceId { get; set; }
        public bool IsLoggedOut { get; set; }
    }

    /// <summary>
    /// The member's interests (practice scopes), each marked when chosen.
    /// </summary>
    public class UserPreferencesDto
    {
        public List<Scope> PracticeScopes { get; set; }
    }

    /// <summary>
    /// A practice scope and whether the member chose it as an area of interest.
    /// </summary>
    public class Scope
    {
        public string Name { get; set; }
        public bool IsAreaOfInterest { get; set; }
    }

    /// <summary>
    /// The names of the areas of interest the member chose.
    /// </summary>
    public class AreaOfInterest
    {
        public string[] AreaOfInterests { get; set; }
    }
}
