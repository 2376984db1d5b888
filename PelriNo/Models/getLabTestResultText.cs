/*
 * Wraps a single string, TEXT, which is null until assigned.
 */
namespace PelriNo.Models
{
    public  class getLabTestResultText
    {
        public string TEXT { get; set; }
    }
}
