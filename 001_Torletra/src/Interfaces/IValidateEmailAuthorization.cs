/*
 * Adds an authorization URL string to the sender settings inherited from IUserSettings.
 */
namespace Torletra.Interfaces
{
    public interface IValidateEmailAuthorization : IUserSettings
    {
        string AuthorizationUrl { get; set;}
    }
}
