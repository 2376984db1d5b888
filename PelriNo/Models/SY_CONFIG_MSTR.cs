/*
 * Holds one hospital's header text: a numeric HOSP_CODE with a title, name, three address lines
 * and phone.
 */
using System;

namespace PelriNo.Models
{
    public class SY_CONFIG_MSTR_OM
    {
        /// <summary>
        /// Int16 limits codes to the range -32768 to 32767.
        /// </summary>
        public Int16 HOSP_CODE { get; set; }
        public string TITLE_LINE { get; set; }
        public string HOSP_NAME { get; set; }
        public string HOSP_ADDR_1 { get; set; }
        public string HOSP_ADDR_2 { get; set; }
        public string HOSP_ADDR_3 { get; set; }
        public string HOSP_PHONE { get; set; }
    }
}
