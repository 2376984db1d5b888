/*
 * Holds one answer record as strings plus a nullable ANSWER_DATETIME, which reads null when not
 * set.
 */
using System;

namespace PelriNo.Models
{
   public class Get_Dental_Checklist_Answer
    {
        public string PATNO { get; set; }
        public string P_SCALE { get; set; }
        public string ANSWER { get; set; }
        public string Q_ID { get; set; }
        public string Q_DESC { get; set; }
        public Nullable<DateTime> ANSWER_DATETIME { get; set; }
        public string Q_AR_DESC { get; set; }


    }
}
