/*
 * Holds one answer record; ANSWER_DATETIME and SURVEY_ID are non-nullable, so when unset they read
 * DateTime.MinValue and 0.
 */
using System;

namespace PelriNo.Models
{
   public class Get_Survey_Answers
    {
        public string Q_ID { get; set; }
        public string ANSWER { get; set; }
        public string PATNO { get; set; }
        public DateTime ANSWER_DATETIME { get; set; }
        public decimal SURVEY_ID { get; set; }
        public string QUESTION { get; set; }
    }
}
