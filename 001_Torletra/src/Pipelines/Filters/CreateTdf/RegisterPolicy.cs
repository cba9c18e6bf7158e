/*
 * Sends the message's Policy to AcmService.CreatePolicyAsync, using a service built from the
 * sender's settings. It first throws if the message, its sender settings or its policy is null.
 */
using System.Threading;
using System.Threading.Tasks;
using Torletra.Pipelines.Messages;
using Torletra.Services;
using Torletra.Util; // for ThrowIfNull

namespace Torletra.Pipelines.Filters.CreateTdf
{
    public class RegisterPolicy<T> : IAsyncFilter<CreateTdfMsg<T>> where T : new()
    {
        #region IAsyncFilter<CreateTdfMsg>

        public async Task ProcessAsync(CreateTdfMsg<T> message)
        {
            message.ThrowIfNull(nameof(message));
            message.SenderUserSetting.ThrowIfNull("message.UserSettings");
            message.Policy.ThrowIfNull("message.Policy");

            var acm = new AcmService(message.SenderUserSetting);
            // No cancellation is possible. ConfigureAwait(false) lets the continuation run without
            // the caller's synchronization context.
            await acm.CreatePolicyAsync(message.Policy, CancellationToken.None).ConfigureAwait(false);
        }

        #endregion
    }
}
