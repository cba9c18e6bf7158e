/*
 * Exposes one read-write user id string on the implementer.
 */
namespace Torletra.Interfaces
{
    public interface IUserId
    {
        string UserId { get; set;}
    }
}
