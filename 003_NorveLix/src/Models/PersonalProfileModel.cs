/*
 * Plain holder for profile details: a description, primary and secondary specialty, board
 * certification and date of birth.
 */
using ApiSDK;
using System;

namespace NorveLix.Models
{
    public class PersonalProfileModel
    {
        public string Description { get; set; }
        public string Speciality { get; set; }
        public bool IsBoardCertified { get; set; }
        public string SecondarySpeciality { get; set; }
        public string BoardCertification { get; set; }
        public DateTime DOB { get; set; }
    }
}
