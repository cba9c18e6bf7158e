/*
 * Extends the email-auth sample, whose constructor runs first and fills Store; this constructor
 * then turns on IsDelayedMode.
 */
namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    public class EmailAuthStepDelayedMockData : EmailAuthStepMockData
    {
        public EmailAuthStepDelayedMockData()
        {
            IsDelayedMode = true;
        }
    }
}
