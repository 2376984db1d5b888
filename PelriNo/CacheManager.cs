/*
 * Declares CacheManager in the PelriNo.CommonClass namespace as a class with no members.
 */
using PelriNo.Models;

namespace PelriNo.CommonClass
{
    public class CacheManager
    {
    }
}
