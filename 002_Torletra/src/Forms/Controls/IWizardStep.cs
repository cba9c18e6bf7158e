/*
 * Declares a step's lifecycle states and a step contract whose Execute runs with a
 * CancellationToken.
 */
using System.Threading;

namespace Torletra.Forms.Controls
{
    public enum StepState
    {
        Initialized,
        Executing,
        Successful,
        Timeout,
        Failed,
        Cancel
    }
    interface IWizardStep
    {
        void Execute(CancellationToken cancelToken);
    }
}
