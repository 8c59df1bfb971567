/*
 * Maps one lecture record from the API onto a flat object. JSON keys are slash-separated paths
 * such as "Lecture/Name", which are read through the FlattenNestedJSONConverter set on the class.
 * Most keys use DefaultValueHandling.Populate, so a key that is absent takes the value from its
 * DefaultValue attribute. Write-only "Custom" setters take raw values and derive the readable
 * fields: comma-joined guid lists, the first speaker's name, the purchased flag, and (from code,
 * since those setters are JsonIgnore) parsed dates. The download state and progress fields exist
 * only on the client and never go through JSON.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using System.Linq;
using ApiSDK;
using Refit;
using NorveLix.Utils;
using Syncfusion.DataSource.Extensions;
using Syncfusion.XForms.TabView;
using NorveLix.Services;
using Xamarin.Forms;
using NorveLix.Converters;
using ApiSDK.MyLibrary;
using ApiSDK.Search;
using NorveLix.Services.API_Services;
using NorveLix.Views.MainContent.Library;
using Microsoft.Extensions.DependencyInjection;

namespace NorveLix.Models
{
    [JsonObject]
    [JsonConverter(typeof(FlattenNestedJSONConverter<Lecture>))]
    public class Lecture
    {
        /// <summary>
        /// Marked Required.Always, as are LectureID, Lecture/IsCrna and Lecture/ProductId. Under
        /// Newtonsoft's contract rules, a missing or null value for any of these is an error rather
        /// than a default.
        /// </summary>
        [JsonProperty("accessstatus", Required = Required.Always)]
        public int access_status { get; set; }

        [JsonProperty("LectureID", Required = Required.Always)]
        public long lecture_id { get; set; }

        [JsonProperty("Lecture/Acknowledgement", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue("")]
        public string acknowledgement { get; set; }

        /// <summary>
        /// This key has no default handling, so if it is absent the field stays at
        /// DateTime.MinValue, the DateTime default. The expiration, update and publication dates
        /// work the same way.
        /// </summary>
        [JsonProperty("DateAdded")]
        public DateTime added_date { get; set; }

        [JsonIgnore]
        public string CustomAddedDate
        {
            // Sets added_date from text in code, because the property is JsonIgnore. A null is
            // turned into an empty string before Utility.FormatDateFromString parses it.
            // CustomexpirationDate, CustomLastUpdatedDate and CustompublicationDate follow the
            // same pattern for their fields.
            set
            {
                string dateStr = value != null ? value : "";
                added_date = Utility.FormatDateFromString(dateStr);
            }
        }

        [JsonProperty("isarchived", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue(false)]
        public bool archived { get; set; }

        [JsonProperty("Bookmark", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue(0)]
        public long bookmark { get; set; }

        /// <summary>
        /// customer_rating comes from Lecture/Rating and rating comes from Lecture/AvgRating. Both
        /// are 0 when their key is absent.
        /// </summary>
        [JsonProperty("Lecture/Rating", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue(0)]
        public double customer_rating { get; set; }

        [JsonProperty("Lecture/Credits", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue(0)]
        public double credits { get; set; }

        [JsonProperty("Lecture/Disclaimers", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue("")]
        public string disclaimers { get; set; }

        [JsonProperty("EvaluationPending")]
        public bool evaluation_pending { get; set; }

        [JsonProperty("Lecture/ExpirationDate")]
        public DateTime expiration_date { get; set; }

        [JsonIgnore]
        public string CustomexpirationDate
        {
            set
            {
                string dateStr = value != null ? value : "";
                expiration_date = Utility.FormatDateFromString(dateStr);
            }
        }

        /// <summary>
        /// Taken as the single string sent, unlike the qualifier, speaker and topic guids, which
        /// are built from arrays by the Custom setters.
        /// </summary>
        [JsonProperty("Lecture/institution/guid", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue("")]
        public string institution_guids { get; set; }

        [JsonProperty("Lecture/IsPartOfBoardReview", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue(false)]
        public bool is_board_review { get; set; }

        [JsonProperty("Lecture/IsCoBranded", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue(false)]
        public bool is_cobranded { get; set; }

        [JsonProperty("Lecture/IsCrna", Required = Required.Always)]
        public bool is_crna { get; set; }

        /// <summary>
        /// Client-side download flags that are never read from or written to JSON. IsDownload
        /// starts true, while IsDownloading and IsDownloaded start false.
        /// </summary>
        [JsonIgnore]
        public bool IsDownload { get; set; } = true;

        [JsonIgnore]
        public bool IsDownloading { get; set; }

        [JsonIgnore]
        public bool IsDownloaded { get; set; }

        [JsonProperty("Lecture/IsFreeContent", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue(false)]
        public bool IsFreeContent { get; set; }

        [JsonProperty("Lecture/IsNew", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue(false)]
        public bool IsNew { get; set; }

        [JsonProperty("Lecture/Updated")]
        public DateTime last_updated { get; set; }

        [JsonIgnore]
        public string CustomLastUpdatedDate
        {
            set
            {
                string dateStr = value != null ? value : "";
                last_updated = Utility.FormatDateFromString(dateStr);
            }
        }

        [JsonProperty("Lecture/LectureADFID", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue("")]
        public string LectureADFID { get; set; }

        [JsonProperty("Lecture/LectureItemID", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue("")]
        public string LectureItemID { get; set; }

        [JsonProperty("Lecture/Length", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue(0)]
        public long Length { get; set; }

        [JsonProperty("Lecture/Name", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue("")]
        public string name { get; set; }

        /// <summary>
        /// objectives, suggested_reading and summary fall back to placeholder sentences, not empty
        /// strings, when their key is absent.
        /// </summary>
        [JsonProperty("Lecture/Education_Objectives", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue("This lecture does not have eductation objectives.")]
        public string objectives { get; set; }

        [JsonProperty("Lecture/ProductId", Required = Required.Always)]
        public string product_id { get; set; }

        [JsonProperty("Lecture/PublicationDate")]
        public DateTime publication_date { get; set; }

        [JsonIgnore]
        public string CustompublicationDate
        {
            set
            {
                string dateStr = value != null ? value : "";
                publication_date = Utility.FormatDateFromString(dateStr);
            }
        }

        [JsonIgnore]
        public int PurchaseState { get; set; }

        [JsonProperty("PurchaseState")]
        public int CustomPurchaseState
        {
            // Write-only: the raw state from JSON sets both PurchaseState and purchased. Only 2
            // counts as purchased. For example, 1 keeps PurchaseState 1 with purchased false, and
            // 0 or any negative value stores 0 with purchased false.
            set
            {
                if (value > 0)
                {
                    this.PurchaseState = value;
                    this.purchased = (this.PurchaseState == 2) ? true : false;
                }
                else
                {
                    this.PurchaseState = 0;
                    this.purchased = false;
                }
            }
        }

        /// <summary>
        /// progress exists only on the client. purchased has no JSON key of its own and is set
        /// through CustomPurchaseState.
        /// </summary>
        [JsonIgnore]
        public double progress { get; set; }

        [JsonIgnore]
        public bool purchased { get; set; }

        /// <summary>
        /// Comma-joined guid list built by CustomQualifiersGuids and never read from JSON directly.
        /// </summary>
        [JsonIgnore]
        public string qualifies_guids { get; set; }

        [JsonProperty("Lecture/Qualifies")]
        public ArrayList CustomQualifiersGuids
        {
            // Collects each qualifier's guid, reading the "guid" key first and "Guid" only when
            // that is null. Entries with neither key are skipped. For the elements guid a, Guid b,
            // and one with only a name, the result is "a,b". A null or empty array gives an empty
            // string. The foreach casts each element to IDictionary.
            set
            {
                ArrayList objValue = new ArrayList();
                ArrayList qualifiers = value;
                if (qualifiers != null && qualifiers.Count > 0)
                {
                    foreach (IDictionary item in qualifiers)
                    {
                        if (item["guid"] != null)
                        {
                            objValue.Add(item["guid"]);
                        }
                        else if (item["Guid"] != null)
                        {
                            objValue.Add(item["Guid"]);
                        }
                    }
                    this.qualifies_guids = string.Join(",", objValue.ToArray());
                }
                else
                {
                    this.qualifies_guids = "";
                }

            }
        }


        [JsonProperty("Lecture/AvgRating", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue(0)]
        public double rating { get; set; }

        [JsonIgnore]
        public string speaker_guids { get; set; }

        [JsonProperty("Lecture/speakers")]
        public ArrayList CustomspeakerGuids
        {
            // Fills two fields from the same array: speaker_guids, built with the same rule as
            // qualifies_guids, and speakers, the display name of the first speaker only.
            set
            {
                ArrayList objValue = new ArrayList();
                ArrayList speakers = value;
                string strSpeaker;
                if (speakers != null && speakers.Count > 0)
                {
                    foreach (IDictionary item in speakers)
                    {
                        if (item["guid"] != null)
                        {
                            objValue.Add(item["guid"]);
                        }
                        else if (item["Guid"] != null)
                        {
                            objValue.Add(item["Guid"]);
                        }
                    }
                    this.speaker_guids = string.Join(",", objValue.ToArray());
                }
                else
                {
                    this.speaker_guids = "";
                }

                // Reads "speakerName" from the first element and falls back to "SpeakerName" when
                // it is null. With three speakers, only the first name is kept. A null or empty
                // array gives "No Speakers".
                if (value != null && value.Count > 0)
                {
                    if ((value[0]  as IDictionary)["speakerName"] != null)
                    {
                        strSpeaker =  (string) (value[0] as IDictionary)["speakerName"];
                    }
                    else
                    {
                        strSpeaker =  (string) (value[0] as IDictionary)["SpeakerName"];
                    }
                }
                else
                {
                    strSpeaker = "No Speakers";
                }

                this.speakers = strSpeaker;
            }
        }

        /// <summary>
        /// Holds the first speaker's name or "No Speakers", and is set only by CustomspeakerGuids.
        /// </summary>
        [JsonIgnore]
        public string speakers { get; set; }

        [JsonProperty("Lecture/Specialty/Acronym", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue("")]
        public string specialty_acronym { get; set; }

        [JsonProperty("Lecture/Specialty/Color", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue("")]
        public string specialty_color { get; set; }

        /// <summary>
        /// Unlike the acronym and color, the specialty guid and name have no default, so an absent
        /// key leaves them null.
        /// </summary>
        [JsonProperty("Lecture/Specialty/guid")]
        public string specialty_guid { get; set; }

        [JsonProperty("Lecture/Specialty/Name")]
        public string specialty_name { get; set; }

        [JsonProperty("status", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue(0)]
        public int status { get; set; }

        [JsonProperty("Lecture/Suggested_Reading", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue("This lecture does not have suggested readings.")]
        public string suggested_reading { get; set; }

        [JsonProperty("Lecture/Summary", DefaultValueHandling = DefaultValueHandling.Populate)]
        [DefaultValue("This lecture does not have a summary.")]
        public string summary { get; set; }

        [JsonIgnore]
        public string topic_guids { get; set; }

        [JsonProperty("Lecture/Topics")]
        public ArrayList CustomTopicGuid
        {
            // Uses the same guid-joining rule as CustomQualifiersGuids and writes the result to
            // topic_guids.
            set
            {
                ArrayList objValue = new ArrayList();
                ArrayList topics = value;
                if (topics != null && topics.Count > 0)
                {
                    foreach (IDictionary item in topics)
                    {

                        if (item["guid"] != null)
                        {
                            objValue.Add(item["guid"]);
                        }
                        else if (item["Guid"] != null)
                        {
                            objValue.Add(item["Guid"]);
                        }
                    }
                    this.topic_guids = string.Join(",", objValue.ToArray());
                }
                else
                {
                    this.topic_guids = "";
                }
            }
        }
    }
}
