using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ApiSDK;
using ApiSDK.MyLibrary;
using Microsoft.AppCenter.Crashes;
using Microsoft.Extensions.DependencyInjection;

namespace NorveLix.Utils
{
    /// <summary>
    /// Extensions used across the app: error reporting and loading a lecture's long texts.
    /// </summary>
    public static class UtilityExtension
    {
        /// <summary>
        /// Reports the exception with a message saying what the app was doing.
        /// </summary>
        public static void AnalyticsLogError(this Exception ex, string message)
        {
            Crashes.TrackError(ex, new Dictionary<string, string> { { "Message", message } });
        }

        /// <summary>
        /// Fills the lazily loaded texts of the lecture (speakers, summary, objectives, ...) from the
        /// server once; true when they are there.
        /// </summary>
        public static async Task<bool> LoadLibraryProperties(this LibraryForSP lecture)
        {
            if (lecture == null || lecture.IsFullyInitialized)
            {
                return lecture != null;
            }
            try
            {
                var full = await App.ServiceProvider.GetService<IMobileApi>().GetLibraryLectureByID(lecture.LectureId);
                lecture.LectureDisclaimers = full.LectureDisclaimers;
                lecture.LectureSpeakers = full.LectureSpeakers;
                lecture.LectureSpecialty = full.LectureSpecialty;
                lecture.LectureSummary = full.LectureSummary;
                lecture.LectureEducationObjectives = full.LectureEducationObjectives;
                lecture.LectureAcknowledgement = full.LectureAcknowledgement;
                lecture.LectureSuggestedReading = full.LectureSuggestedReading;
                lecture.SpeakerCredentials = full.SpeakerCredentials;
                lecture.IsFullyInitialized = true;
                return true;
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error while loading the lecture's details.");
                return false;
            }
        }
    }
}
