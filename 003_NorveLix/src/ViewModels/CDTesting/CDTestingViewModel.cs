/*
 * Loads CD volume groups and the issues of a chosen volume for binding. The constructor can start
 * the group load in the background. Setting SpecialtyVolumeObj or ShowAll starts a background
 * reload of the issue list: the issues are fetched for the volume, sorted newest first, filtered
 * when ShowAll is false, and counted into NoOfIssues. A shared counter lets only the newest of
 * overlapping issue loads write its result.
 */
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using NorveLix.ViewModels;
using NorveLix.Utils;
using ApiSDK.CDTesting;
using System.Collections.Generic;
using Syncfusion.DataSource.Extensions;
using System.Linq;

namespace NorveLix.ViewModels.CDTesting
{
    public class CDTestingViewModel : BaseViewModel
    {
        private ObservableCollection<CustomerIssuesGroup> customerIssuesGroups;

        public ObservableCollection<CustomerIssuesGroup> CustomerIssuesGroupObj
        {
            get { return customerIssuesGroups; }
            set
            {
                customerIssuesGroups = value;
                OnPropertyChanged("CustomerIssuesGroupObj");
            }
        }

        private ObservableCollection<CustomerIssueData> customerIssues;
        
        public ObservableCollection<CustomerIssueData> CustomerIssuesObj
        {
            get { return customerIssues; }
            set
            {
                customerIssues = value;
                OnPropertyChanged("CustomerIssuesObj");
            }
        }

        private string specialtyVolume;

        public string SpecialtyVolumeObj
        {
            get { return specialtyVolume; }
            set
            {
                specialtyVolume = value;
                // The reload runs in the background and is not awaited, so the change notification
                // below fires before the new list arrives.
                Task.Run(() =>
                {
                    GetCustomerIssuesObj();
                });
                OnPropertyChanged("SpecialtyVolumeObj");
            }
        }

        private int noOfIssues;
        public int NoOfIssues
        {
            get { return noOfIssues; }
            set
            {
                noOfIssues = value;
                OnPropertyChanged("NoOfIssues");
            }
        }

        private bool showAll = true;
        public bool ShowAll
        {
            get { return showAll; }
            set
            {
                showAll = value;
                // When this is false, the next load drops issues with Status 3; when it is true,
                // the next load keeps every status.
                Task.Run(() =>
                {
                    GetCustomerIssuesObj();
                });
                OnPropertyChanged("ShowAll");
            }
        }

        private string volume;
        public string VolumeStr
        {
            get { return volume; }
            set
            {
                volume = value;
                OnPropertyChanged("VolumeStr");
            }
        }
        /// <summary>
        /// Starts loading the volume groups unless <paramref name="loadGroups"/> is false (the volume page
        /// needs only the issues).
        /// </summary>
        public CDTestingViewModel(bool loadGroups = true)
        {
            if (loadGroups)
            {
                Task.Run(() =>
                {
                    GetCustomerIssuesGroupData();
                });
            }
        }


        public async void GetCustomerIssuesGroupData()
        {
            // The loading page is hidden after the try block, so it is dismissed whether the fetch
            // succeeds or its exception is caught and logged.
            await Utility.ShowLoadingPage();
            try
            {
                var obj = await _mobileApi.GetCustomerIssuesGroup();
                // A null or empty response leaves any earlier groups in place instead of clearing
                // them.
                if (obj != null && obj.Count > 0)
                {
                    CustomerIssuesGroupObj = obj.ToObservableCollection();
                }
            }
            catch (Exception ex)
            {
                ex.AnalyticsLogError("Error loading the CD volumes.");
            }
            await Utility.HideLoadingPage();
        }

        private int _issuesLoad;

        public async void GetCustomerIssuesObj()
        {
            // Only the latest of overlapping loads writes the list.
            var load = System.Threading.Interlocked.Increment(ref _issuesLoad);
            // Without a selected volume nothing is fetched, and the filter and count below apply
            // to the list already held.
            if (specialtyVolume != null)
            {
                try
                {
                    var obj = await _mobileApi.CustomerIssuesBySpecialtyVolume(specialtyVolume);
                    // Example: the volume changes twice quickly, so the two loads take tickets 1
                    // and 2. If load 1's response arrives after load 2 began, 1 != 2 and load 1
                    // returns without writing.
                    if (load != _issuesLoad)
                    {
                        return;
                    }
                    if (obj != null)
                    {
                        // Sorted newest first by CreationDate; the filter below sorts again after
                        // removing entries.
                        CustomerIssuesObj = obj.CustomerIssues.OrderByDescending(x => x.CreationDate).ToObservableCollection();
                    }
                }
                catch (Exception ex)
                {
                    ex.AnalyticsLogError("Error loading the issues of a CD volume.");
                }
            }
            
            if (CustomerIssuesObj != null && CustomerIssuesObj.Count > 0 && ShowAll == false)
            {
                CustomerIssuesObj = (CustomerIssuesObj.Where(x => x.Status != 3).OrderByDescending(x => x.CreationDate).ToList()).ToObservableCollection();
            }

            // The count is zero when no list has been loaded yet.
            NoOfIssues = CustomerIssuesObj?.Count ?? 0;

        }

        

    }
}
