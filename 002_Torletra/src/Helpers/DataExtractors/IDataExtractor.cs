/*
 * An extractor returns key/value pairs as a list, which may hold repeated keys. A generic factory
 * creates one extractor per object.
 */
using System.Collections.Generic;

namespace Torletra.Helpers.DataExtractors
    {
        public interface IDataExtractor
        {
            IList<KeyValuePair<object, object>> GetData();
        }

        public interface IDataExtractorFactory
        {
            IDataExtractor Create<T>(T forObject);
        }
    }
