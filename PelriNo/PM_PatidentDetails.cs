/*
 * Holds patient display data, whose ToString returns Name, and PatientRights, an ID with two
 * description strings, DescEN and DescAR.
 */
using System;

namespace PelriNo.Models
{
    public class PatDemographicData
    {
        public String Name { get; set; }
        public String Location { get; set; }
        public String ImageUrl { get; set; }
        /// <summary>
        /// Returns Name unchanged, so an unset Name yields null.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }


    public class PatientRights
    {
        public String ID { get; set; }
        public String DescEN { get; set; }
        public String DescAR { get; set; }
    }
}
