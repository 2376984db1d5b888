/*
 * Holds a code and two description strings, tagged with a TABLE_NAME string.
 */
namespace PelriNo.Models
{
    public class VIEW_ST_NATION
    {
        public string TABLE_NAME { get; set; }
        public string CODE { get; set; }
        public string DESC20 { get; set; }
        public string ADESC20 { get; set; }
    }
}
