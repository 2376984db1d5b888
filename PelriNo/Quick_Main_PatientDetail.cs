/*
 * Defines PatientDetail, patient header data in which Age is text kept apart from the nullable
 * DOB, and an internal PatientInfo class with no members.
 */
using System;

namespace PelriNo.Models
{
    public class PatientDetail
    {
        public String Name { get; set; }
        public String MRN { get; set; }
        public String Age { get; set; }
        public String Gender { get; set; }
        public DateTime? DOB { get; set; }
        public DateTime? FileExpiryDate { get; set; }
        public String ImageUrl { get; set; }

    }

    class PatientInfo
    {
    }
}
