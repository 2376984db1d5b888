/*
 * Holds four string fields for one pickup location; none is validated, and LOC_ID comparisons are
 * textual, not numeric.
 */
namespace PelriNo.Models
{
    public class MEDICATION_PICKUP_LOCATION
    {
        public string LOC_ID { get; set; }
        public string LOC_DESC { get; set; }
        public string LOC_ARDESC { get; set; }
        public string MASTER_LOC { get; set; }
    }
}
