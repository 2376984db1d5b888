/*
 * Holds a city lookup row with a nullable CITY_ID, two name strings and an IS_SMSA string.
 */
namespace PelriNo.Models
{
    public class LOOKUP_CITY_OM
    {
        public int? CITY_ID { get; set; }
        public string CITY_ENG { get; set; }
        public string CITY_ARAB { get; set; }
        public string IS_SMSA { get; set; }
    }
}
