/*
 * Holds one device registration row of device, app and registration details, all as strings except
 * the numeric AUTO_ID.
 */
namespace PelriNo.Models
{
    public class PUSHNOTIFICATIONDEVICEID
    {
        /// <summary>
        /// This is a non-nullable long, so a new instance reads 0 until a value is assigned.
        /// </summary>
        public long AUTO_ID { get; set; }
        public string DEVICE_ID { get; set; }
        public string DEVICE_OS { get; set; }
        public string DEVICE_NAME { get; set; }
        public string DEVICE_MANUFACTURER { get; set; }
        public string DEVICE_INFO { get; set; }
        public string OTHER_DETAILS { get; set; }
        public string APP_NAME { get; set; }
        public string APP_VERSION { get; set; }
        public string APP_PACKAGE { get; set; }
        public string REGISTRATION_DATETIME { get; set; }
    }
}
