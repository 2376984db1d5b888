/*
 * Declares an empty Faq class that holds no data.
 */
namespace PelriNo.Models
{
    public class Faq
    {
        public Faq()
        {

        }
    }
}
