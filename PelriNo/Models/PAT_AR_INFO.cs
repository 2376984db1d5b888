/*
 * Holds one patient's name parts and work details as ten strings. NAME is stored separately, and
 * nothing here builds it from G_NAME, F_NAME, GF_NAME and L_NAME.
 */
namespace PelriNo.Models
{
    public class PAT_AR_INFO
    {
        public string PATNO { get; set; }
        public string G_NAME { get; set; }
        public string F_NAME { get; set; }
        public string GF_NAME { get; set; }
        public string L_NAME { get; set; }
        public string OCCUPATION { get; set; }
        public string W_PLACE { get; set; }
        public string RANK { get; set; }
        public string UNIT { get; set; }
        public string NAME { get; set; }
    }
}
