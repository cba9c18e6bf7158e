/*
 * Copies sender and file details into the message's Policy and marks it active. RegisterPolicy in
 * this document sends message.Policy, so the fields set here only reach that request if this
 * filter runs first.
 */
using System.Threading.Tasks;
using Torletra.Json.Services;
using Torletra.Pipelines.Messages;

namespace Torletra.Pipelines.Filters.CreateTdf
{
    public class PopulatePolicy<T> : IAsyncFilter<CreateTdfMsg<T>>, IFilter<CreateTdfMsg<T>> where T : new()
    {
        #region IAsyncFilter<CreateTdfMsg>

        public async Task ProcessAsync(CreateTdfMsg<T> message)
        {
            Process(message);
        }
        #endregion

        #region IFilter<CreateTdfMsg>

        public void Process(CreateTdfMsg<T> message)
        {
            try
            {
                // A null anywhere along this chain, or a null Policy or SimplePolicy, raises an
                // exception that the catch below wraps.
                message.Policy.Owner = message.SenderUserSetting.UserSettingsBundle.AppIdBundle.UserId;
                message.Policy.DisplayName = message.FileName;
                message.Policy.SimplePolicy.State = StateOption.Active;
            }
            catch (System.Exception ex)
            {
                // The original exception is kept as the inner exception.
                throw new System.ApplicationException("Could not populate policy from CreateTdfMsg.", ex);
            }
        }

        #endregion
    }
}
