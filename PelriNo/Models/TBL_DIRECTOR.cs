/*
 * Holds one DIRECTOR_NAME under a decimal COL_ID.
 */
namespace PelriNo.Models
{
    public class TBL_DIRECTOR_OM
    {
        public decimal COL_ID { get; set; }
        public string DIRECTOR_NAME { get; set; }
    }
}
