/*
 * Holds one record with a nullable REQ_ID and string fields; OBS_VALUE is text even when it holds
 * a number, so comparing it with REF_RANGE means parsing both.
 */
using System;

namespace PelriNo.Models
{
    public class OBX 
    {
        public Nullable<int> REQ_ID { get; set; }
        public string MRN { get; set; }
        public string OBS_TEXT { get; set; }
        public string OBS_VALUE { get; set; }
        public string UNITS_NAME { get; set; }
        public string REF_RANGE { get; set; }
        public string ABNORMAL_FLAGS { get; set; }
        public string VALUE_TYPE { get; set; }
        public string SET_ID { get; set; }
        public string DATETIME_OBSERVATION { get; set; }

    }
}
