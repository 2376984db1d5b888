/*
 * Holds an inquiry row with string ID, TYPE and CONTENT for a PATNO; DATETIME is nullable.
 */
using System;

namespace PelriNo.Models
{
    public class INQUIRY_OM
    {
        public string ID { get; set; }
        public string TYPE { get; set; }
        public string CONTENT { get; set; }
        public DateTime? DATETIME { get; set; }
        public string PATNO { get; set; }
    }
}
