/*
 * Holds one choice row under a Q_ID, with two description strings.
 */
namespace PelriNo.Models
{
    public class FMS_QS_CHOICES_OM
    {
        public string CH_ID { get; set; }
        public string Q_ID { get; set; }
        public string CH_DESC { get; set; }
        public string CH_AR_DESC { get; set; }
    }
}
