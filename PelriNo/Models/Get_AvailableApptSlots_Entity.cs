/*
 * Defines the payload for listing available appointment slots: Get_Available_ApptSlots_Bussiness
 * bundles a status string, several lists, the Slot list and a ServerDatesandTime snapshot.
 * AppointmentSchedule is a separate slot row used by the dental responses. All members are plain
 * auto-properties, so lists stay null until assigned.
 */
using System;
using System.Collections.Generic;

namespace PelriNo.Models
{
    /// <summary>
    /// Refill dates appear twice, as nullable DateTime and as string; nothing keeps each pair in
    /// step, so both must be set.
    /// </summary>
    public class ServerDatesandTime
    {
        public String   TodayDate { get; set; }
        public String  TomorrowDate { get; set; }
        public  Boolean CheckAppTime { get; set; }
        public int GetCurrentTime { get; set; }
        public DateTime? RefillStartDate { get; set; }
        public DateTime? RefillNextDate { get; set; }
        public String RefillStart_Date { get; set; }
        public String RefillNext_Date { get; set; }
    }
    public class Get_Available_ApptSlots_Bussiness
    {
        public String Status { get; set; }
        public List<PATIENT_CLINIC_OM> Pat_Clinic { get; set; }
        public List <APS_HEALTH_CENTER_M_OM> HealthCenterList { get; set; }
        public List<Slot> slot { get; set; }
        public List<Clinic_Info> ClinicInfoList { get; set; }
        public ServerDatesandTime ServerDateTime { get; set; }
    }
    public class AppointmentSchedule
    {
        public String Daily_Doctor_Ses { get; set; }
        public String Date_Sched { get; set; }
        public String Date_ID { get; set; }
        public string APPT_TIME { get; set; }
        public String Start_Time { get; set; }
        public String End_Time{ get; set; }
        public String Status { get; set; }
        public String Doctor_Name { get; set; }
        public String Doctor_ID { get; set; }

        public String Color { get; set; }
        /// <summary>
        /// Defaults to false, so a row reads as unavailable unless a caller sets it.
        /// </summary>
        public Boolean Available { get; set; }
        public String APPT_DATETIME { get; set; }
        public String PATNO { get; set; }
        public bool ISFOLLOWUP { get; set; }
    }
}
