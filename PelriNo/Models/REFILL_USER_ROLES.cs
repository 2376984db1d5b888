/*
 * Describes one role with a decimal AUTO_ID and ROLE_ID and ROLE_DESC strings.
 */
namespace PelriNo.Models
{
    public class REFILL_USER_ROLES_DM
    {
        public decimal AUTO_ID { get; set; }

        public string ROLE_ID { get; set; }

        public string ROLE_DESC { get; set; }

    }
}
