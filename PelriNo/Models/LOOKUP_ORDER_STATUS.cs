/*
 * Maps an int ID, which defaults to 0, to status text held in three string forms.
 */
namespace PelriNo.Models
{
    public class LOOKUP_ORDER_STATUS
    {
        public int ID { get; set; }
        public string STATUS { get; set; }
        public string PHARMATAL_DRUG_STATUS { get; set; }
        public string STATUS_ARABIC { get; set; }
    }
}
