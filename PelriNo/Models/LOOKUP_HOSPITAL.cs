/*
 * Holds four string fields per hospital lookup row; HOSPITALNO is a string, so leading zeros are
 * kept.
 */
namespace PelriNo.Models
{
    public class LOOKUP_HOSPITAL
    {
        public string HOSPITALNAME { get; set; }
        public string GROUPNAME { get; set; }
        public string HOSPITALNO { get; set; }
        public string AR_HOSP_NAME { get; set; }
    }
}
