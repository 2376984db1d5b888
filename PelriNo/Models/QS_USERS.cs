/*
 * Holds a staff row of strings plus a nullable ADDED_DATE, which stays null when no date is set.
 */
using System;

namespace PelriNo.Models
{
    public class QS_USERS
    {
        public string STAFF_ID { get; set; }
        public string ACCESS_LEVEL { get; set; }
        public string ADDED_BY { get; set; }
        public DateTime? ADDED_DATE { get; set; }
        public string STAFF_NAME { get; set; }
    }
}
