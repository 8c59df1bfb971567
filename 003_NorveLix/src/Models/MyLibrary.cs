/*
 * One set of library lectures plus a total count. Both keys are Required.Always, and each element
 * is read through the converter attached to Lecture.
 */
using System.Collections.ObjectModel;
using ApiSDK;
using NorveLix.Utils;
using Newtonsoft.Json;
using Refit;
using Syncfusion.DataSource.Extensions;
using Xamarin.Essentials;
using NorveLix.Services;

namespace NorveLix.Models
{
    [JsonObject]
    public class MyLibrary
    {
        [JsonProperty("Lectures", Required = Required.Always)]
        public ObservableCollection<Lecture> lectures { get; set; }

        [JsonProperty("Total", Required = Required.Always)]
        public long total { get; set; }
    }
}
