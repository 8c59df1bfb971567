/*
 * Receives a search keyword through Shell query parameters and exposes it as a bindable property.
 * Shell calls `ApplyQueryAttributes` when it navigates to the page.
 */
using NorveLix.Utils;
using ApiSDK;
using ApiSDK.DiscoverabilitySearch;
using ApiSDK.MyLibrary;
using NorveLix.Resources;
using NorveLix.Services;
using NorveLix.Views.Cells;
using NorveLix.Views.Player;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using System.Web;

namespace NorveLix.ViewModels.Search
{
    public class SearchResultsPageViewModel : BaseViewModel, IQueryAttributable
    {

        private string keyword;
        public string Keyword
        {
            get { return keyword; }
            set {
                keyword = value;
                OnPropertyChanged("Keyword");
            }
        }

        /// <summary>
        /// Reads the "keyword" parameter and URL-decodes it, so encoded text such as
        /// "heart%20health" becomes "heart health". A missing key throws `KeyNotFoundException`,
        /// which is caught and logged, and the previous keyword is kept.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            try
            {
                string keyword = HttpUtility.UrlDecode(query["keyword"]);
                if (keyword != null)
                {
                    this.Keyword = keyword;
                    
                }
             }
             catch (Exception exp)
             {
                exp.AnalyticsLogError("Error while applying Filter Attributes Search.");
            }
        }


        public SearchResultsPageViewModel()
        {
          
        }
    }
}
