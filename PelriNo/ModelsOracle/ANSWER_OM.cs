/*
 * Ties an answer string to a Q_ID and PATNO; ANSWER_DATETIME is non-nullable and defaults to
 * DateTime.MinValue.
 */
using System;

namespace PelriNo.Models
{
    public class ANSWER_OM
    {
        public string Q_ID { get; set; }
        public string ANSWER1 { get; set; }
        public string PATNO { get; set; }
        public DateTime ANSWER_DATETIME { get; set; }
    }
}
