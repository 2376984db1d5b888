/*
 * Holds the shapes used when appointment slots are offered: a status object paired with a slot
 * list, in two parallel versions that differ only in the element types used for sessions and
 * slots. FutureAppointmentEditableStatus separately carries yes/no flags with matching message
 * texts. Every member is an auto-property with no logic, so lists and strings start null and flags
 * start false until a caller sets them.
 */
using System;
using System.Collections.Generic;

namespace PelriNo.Models
{
   public class ATTEND_OLPC_STATUS
    {
        public List<Get_Available_ApptSlots> AVAILABLESESSIONS { get; set; }
        public Boolean IS_FOLLOWUP { get; set; }
        public String LAST_ATT_DOCTOR_CODE { get; set; }
        public String LAST_ATT_DOCTOR_NAME { get; set; }
    }
    /// <summary>
    /// Its slot list uses AppointmentSchedule, the same row type that DentalBookingResponse lists.
    /// </summary>
    public class DentalApptSlotsMobile
    {
        public ATTEND_OLPC_STATUS OLPC_STATUS { get; set; }
        public List<AppointmentSchedule> slot { get; set; }
    }
    public class DentalApptSlotsMobileCerner
    {
        public ATTEND_OLPC_STATUS_CERNER OLPC_STATUS { get; set; }
        public List<SCHEDULING> slot { get; set; }
    }
    public class ATTEND_OLPC_STATUS_CERNER
    {
        public List<SCHEDULING> AVAILABLESESSIONS { get; set; }
        public Boolean IS_FOLLOWUP { get; set; }
        public String LAST_ATT_DOCTOR_CODE { get; set; }
        public String LAST_ATT_DOCTOR_NAME { get; set; }
    }
    /// <summary>
    /// Each flag has a matching Message property except IsFutureAppointmentResechedulable, and
    /// nothing links a flag to its text, so a caller must set both together.
    /// </summary>
    public class FutureAppointmentEditableStatus
    {
        public Boolean IsFutureAppointmentResechedulable { get; set; }
        public Boolean IsNotForResechedule { get; set; }
        public bool Editable { get; set; }
        public bool IsApptTiming { get; set; }
        public bool IsNotForCancellation { get; set; }
        public bool IsDentalSplClinic { get; set; }
        public String MessageResechedule { get; set; }
        public String MessageEditable { get; set; }
        public String MessageApptTiming { get; set; }
        public String MessageCancellation { get; set; }
        public String MessageDentalSplClinic { get; set; }
    }
}
