/*
 * Pairs an occupation code with its text, both as strings.
 */
namespace PelriNo.Models
{
    public class TBL_MST_OCCUPATION
    {
        public string OCCUPATION_CODE { get; set; }
        public string OCCUPATION { get; set; }
    }
}
