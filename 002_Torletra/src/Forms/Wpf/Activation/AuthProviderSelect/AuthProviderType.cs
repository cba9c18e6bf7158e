/*
 * Provider kinds. Undefined is 0, so a default-initialized value reads as Undefined.
 */
namespace Torletra.Forms.Wpf.Activation.AuthProviderSelect
{
    public enum AuthProviderType
    {
        Undefined = 0,

        Google = 1,
        Outlook = 2,
        Office365 = 3,
        Email = 4
    }
}
