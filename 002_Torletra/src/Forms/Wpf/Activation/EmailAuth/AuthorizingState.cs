/*
 * Two e-mail authorization states; Pending is 0 and so the default.
 */
using Torletra.Forms.Wpf.Activation.Wizard;

namespace Torletra.Forms.Wpf.Activation.EmailAuth
{
    public enum AuthorizingState
    {
        Pending,
        Activated
    }
}
