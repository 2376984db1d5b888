/*
 * Declares an internal class with no members, state or behavior.
 */
namespace PelriNo.BusinessLogics
{
    class AllergyHistoryRepository
    {
    }
}
