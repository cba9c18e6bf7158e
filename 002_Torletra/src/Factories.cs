/*
 * Gives one static entry point to the shared data extractor and address provider factories,
 * reading each Instance on every access.
 */
using Torletra.Helpers.AddressProviders;
using Torletra.Helpers.DataExtractors;

namespace Torletra
{
    public static class Factories
    {
        public static IDataExtractorFactory DataExtractor => DataExtractorFactory.Instance;
        public static IAddressProviderFactory AddressProvider => AddressProviderFactory.Instance;
    }
}
