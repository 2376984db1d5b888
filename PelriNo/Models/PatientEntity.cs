/*
 * Builds the dental patient view: DentalPatient wraps patient details, lists of Appointment
 * entries, and three DentalStatusMessage records, each with a suspended flag and two message
 * texts. Each Appointment pairs a patient number and name with one APS_APPT_DETL_OM.
 */
using System;
using System.Collections.Generic;

namespace PelriNo.Models
{
    public class DentalPatient
    {
        public PI_PAT_DETL_1_AND_2 PatientInfo { get; set; }
        /// <summary>
        /// Set independently of RelatedAppt; nothing checks that it matches whether that list has
        /// items.
        /// </summary>
        public bool HasAppointment { get; set; }
        public List<Appointment> RelatedAppt { get; set; }
        public List<Appointment> RelatedSpecialAppt { get; set; }
        public bool DenatlServiceStopped { get; set; }
        public DentalStatusMessage CancellationInfo { get; set; }
        public DentalStatusMessage DNAInfo { get; set; }
        public DentalStatusMessage PreviosDentalHygienistApptInfo { get; set; }
        public bool IsDentalRabetLive { get; set; }
    }
    public class Appointment
    {
        public String PatientNo { get; set; }
        public String PatientName { get; set; }
        public APS_APPT_DETL_OM Appointments { get; set; }
    }
    public class DentalStatusMessage
    {
       public bool Suspended { get; set; }
       public string Message { get; set; }
       public string MessageMj { get; set; }
    }
}
