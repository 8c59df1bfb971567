/*
 * Holds the signed-in user's customer id, specialty and CRNA flag, read from claims by Initialize
 * and exposed on one shared instance for binding. Values stay null until Initialize completes.
 * Each setter raises PropertyChanged even when the value is unchanged.
 */
using System.ComponentModel;
using System.Threading.Tasks;
using NorveLix.Services;
using Microsoft.Extensions.DependencyInjection;
using NorveLix.Utils;
using ApiSDK;
using NorveLix.Resources;

namespace NorveLix.Utils
{
    public class UserAttributes : INotifyPropertyChanged
    {
        #region Private Fields
        private static readonly IMobileApi _mobileApi = App.ServiceProvider.GetService<IMobileApi>();
        private static UserAttributes _instance = null;
        /// <summary>
        /// Null until Initialize runs, then true or false.
        /// </summary>
        private bool? _isCRNAUser;
        private string _custId;
        private string specialty;
        #endregion
        #region Constructors
        private UserAttributes()
        {
        }
        #endregion
        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        #region Public Methods


        public static UserAttributes Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new UserAttributes();
                    return _instance;
                }
                else
                {
                    return _instance;
                }
            }
        }

        public bool? IsCRNAUser
        {
            get { return this._isCRNAUser; }
            set
            {
                _isCRNAUser = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsCRNAUser)));
            }
        }
        public string CustId
        {
            get { return this._custId; }
            set
            {
                _custId = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CustId)));
            }
        }

        public string Specialty
        {
            get { return specialty; }
            set
            {
                specialty = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Specialty)));
            }
        }


        public async Task<bool> Initialize()
        {
            // Claims are read one after another, so bound views see CustId and Specialty update
            // before IsCRNAUser.
            CustId = await Utility.GetClaimValue("CustomerId");
            Specialty = await Utility.GetClaimValue("Specialty");
            var userType = await Utility.GetClaimValue("ProfDesign");


            // This is an exact, case-sensitive match: "crna", any other value, or null all yield
            // false.
            if (userType == "CRNA")
            { IsCRNAUser = true; }
            else { IsCRNAUser = false; }

            // Always returns true. If a claim read throws, the returned task faults instead.
            return true;
        }

        #endregion
    }
}
