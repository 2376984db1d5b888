/*
 * Records one ANSWER string to question Q_ID for a PATNO within SURVEY_ID. Its non-nullable date
 * and id default to DateTime.MinValue and 0.
 */
using System;

namespace PelriNo.Models
{
    public class QS_ANSWERS_OM
    {
        public string Q_ID { get; set; }
        public string ANSWER { get; set; }
        public string PATNO { get; set; }
        public DateTime ANSWER_DATETIME { get; set; }
        public decimal SURVEY_ID { get; set; }
    }
}
