/*
 * Pairs a specialty ID, held as a string, with its display name.
 */
namespace ApiSDK.Tracker
{
    public class RegistrationSpecialy
    {
        public RegistrationSpecialy()
        {
        }

        public string SpecialtyId { get; set; }
        public string SpecialtyName { get; set; }
    }
}
