/*
 * Pairs one MD_POSITION_CODE with its MD_POSITION_DESCRIPTION text.
 */
namespace PelriNo.Models
{
    public class STX_DOC_POSN_OM
    {
        public string MD_POSITION_CODE { get; set; }
        public string MD_POSITION_DESCRIPTION { get; set; }
    }
}
