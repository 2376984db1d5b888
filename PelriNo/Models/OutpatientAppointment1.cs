/*
 * Groups request and response shapes for rescheduling, refill submission, and general or dental
 * booking. The reschedule and booking types come in pairs that share a layout and differ only in
 * one member's type, such as SCHEDULING versus APS_APPT_DETL_OM, or Slot versus
 * AppointmentSchedule. None of them hold logic.
 */
using System;
using System.Collections.Generic;

namespace PelriNo.Models
{
    public class APPOINTMENT_RESCHEDULE_CERNER
    {
        public APS_APPT_DETL_OM CurrentApptDate { get; set; }
        public SCHEDULING NewApptData { get; set; }
    }
    public class APPOINTMENT_RESCHEDULE
    {
        public APS_APPT_DETL_OM CurrentApptDate { get; set; }
        public APS_APPT_DETL_OM NewApptData { get; set; }
    }
    public class SUBMITREFILLORDER
    {
        /// <summary>
        /// Holds a MEDICATION_REFILL_ORDER_OM, not an instance of the REFILLORDER class that shares
        /// this property's name.
        /// </summary>
        public MEDICATION_REFILL_ORDER_OM REFILLORDER { get; set; }
        public List<OP_RX_DETL> OP_RX_DETL { get; set; }
    }

    public class Slot
    {
        public String Date_ID { get; set; }
        public String Doctor_ID { get; set; }
        public String Doctor_Sess_ID { get; set; }
        public String Daily_Doctor_Ses { get; set; }
        public String Clinic_ID { get; set; }
        public String Doc_Pattern_No { get; set; }
        public String Team_ID { get; set; }
        public String Session_Type { get; set; }
        public String Full_Flag { get; set; }
        public String Start_Time { get; set; }
        public String End_Time { get; set; }
        /// <summary>
        /// An int, so it reads 0 when nothing is assigned; Appointment_Start_Time and
        /// Appointment_Start_Time_Display are separate strings, and nothing here derives one from
        /// the other.
        /// </summary>
        public int Slot_Gap { get; set; }
        public String Appointment_Date { get; set; }
        public String Appointment_Start_Time { get; set; }
        public String Appointment_Start_Time_Display { get; set; }
        public String Appointment_End_Time { get; set; }
        public String Color { get; set; }
        public Boolean Available { get; set; }
    }
    public class GeneralBookingResponse
    {
        public String Status { get; set; }
        public bool IsFutureAppointment { get; set; }
        public List<Slot> slot { get; set; }
    }
    public class DentalBookingResponse
    {
        public String Status { get; set; }
        public bool IsFutureAppointment { get; set; }
        public List<AppointmentSchedule> slot { get; set; }
    }
}
