/*
 * A Name/Value string pair, with nothing restricting the allowed values.
 */
namespace PelriNo.Models
{
    public class Genders
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
