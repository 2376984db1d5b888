/*
 * Describes one question by Q_ID, with two description strings and ACTIVATE and CATEGORY as plain
 * strings.
 */
namespace PelriNo.Models
{
    public class QS_QUESTIONS_OM
    {
        public string Q_ID { get; set; }
        public string Q_DESC { get; set; }
        public string Q_AR_DESC { get; set; }
        public string ACTIVATE { get; set; }
        public string CATEGORY { get; set; }
    }
}
