/*
 * Empty subclass of BaseStepViewModel; its implicit constructor needs the base's parameterless
 * one.
 */
using Torletra.Forms.Wpf.Activation;

namespace Torletra.Forms.Wpf.Activation.Shared.TorletraV2
{
    public class GenericMockData : BaseStepViewModel
    {
        
    }
}
