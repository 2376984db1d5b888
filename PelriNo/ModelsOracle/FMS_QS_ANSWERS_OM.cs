/*
 * Holds one answer per Q_ID and STAFF_ID, with CORRECT_ANSWER alongside; nothing here compares the
 * two. FMS_ID has the same decimal type as FMS_DATA_OM.FMS_ID.
 */
using System;

namespace PelriNo.Models
{
    public class FMS_QS_ANSWERS_OM
    {
        public string Q_ID { get; set; }
        public string ANSWER { get; set; }
        public string STAFF_ID { get; set; }
        public DateTime ANSWER_DATETIME { get; set; }
        public decimal FMS_ID { get; set; }
        public string CORRECT_ANSWER { get; set; }
        public string Q_MARKE { get; set; }
    }
}
