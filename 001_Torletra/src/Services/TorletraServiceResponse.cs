/*
 * Pairs a call's result with optional error HTML to show the user.
 */
namespace Torletra.Services
{
    public class TorletraServiceResponse<TResult>
    {
        public TResult Result { get; set; }
        public string ErrorHtml { get; set; }
    }
}
