/*
 * Holds a question row with two description strings and an unchecked ACTIVATE string.
 */
namespace PelriNo.Models
{
    public class QUESTION_OM
    {
        public string Q_ID { get; set; }
        public string Q_DESC { get; set; }
        public string Q_AR_DESC { get; set; }
        public string ACTIVATE { get; set; }
    }
}
