/*
 * Wraps a single string, BEFUND_ASCII_TEXT, which is null until assigned.
 */
namespace PelriNo.Models
{
    public class RadTestResultsText
    {
        public string BEFUND_ASCII_TEXT { get; set; }
    }
}
