/*
 * Declares KeyAccess as a data class with no members.
 */
namespace QuareNex.v2.Data
{
    public class KeyAccess
    {
    }
}
