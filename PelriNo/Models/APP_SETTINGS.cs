/*
 * Groups named settings as strings only, with no defaults and no parsing, so any setting that is
 * never assigned stays null. Callers that need a number, a time or a flag must convert the text
 * themselves and handle a null or unparsable value.
 */
namespace PelriNo.Models
{
   public class APP_SETTINGS
    {
        public string REST_API { get; set; }
        public string CLINIC_NOT_FOR_CANCEL { get; set; }
        public string CLINIC_NOT_FOR_RESCHED { get; set; }
        public string DENTAL_SPECIAL_CLINIC { get; set; }
        /// <summary>
        /// BEGIN_TIME_OPEN and END_TIME_OPEN are stored as text; nothing here checks their format
        /// or that the begin value comes before the end value.
        /// </summary>
        public string BEGIN_TIME_OPEN { get; set; }
        public string END_TIME_OPEN { get; set; }
        public string STOP_DENTAL_SERVICE { get; set; }
        public string SERVERTYPE { get; set; }
        public string SMSTESTINGNO { get; set; }
        public string CVASICKLEAVEPSMMCDIRECTORTITLE { get; set; }
        public string CVASICKLEAVEPSMMCDIRECTORNAME { get; set; }
        public string PSMMCRXSTARTCODE { get; set; }
        public string PRIMARYCARERXSTARTCODE { get; set; }
        public string ALWAZARATRXSTARTCODE { get; set; }
        public string ONLYAVAILABLEAPPTSLOTGC { get; set; }
        public string ONLYAVAILABLEAPPTSLOTDENTAL { get; set; }
        public string RAMADANWORKINGDAYS { get; set; }
        public string SUBPATH { get; set; }
        public string ANDROIDAPPVERSION { get; set; }
        public string IPHONEVERSION { get; set; }
        public string HOMECARERXSTARTCODE { get; set; }
        public string ALMANARRXSTARTCODE { get; set; }
        public string AREEJARXSTARTCODE { get; set; }
        public string MAROOJRXSTARTCODE { get; set; }
        public string SOUTHERNRXSTARTCODE { get; set; }
    }
}
