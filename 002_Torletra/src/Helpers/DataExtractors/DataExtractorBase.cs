/*
 * Base class for extractors that turn an Outlook object into key/value diagnostic pairs.
 * Subclasses build their own list in GetData and can append three MAPI address properties, read
 * through a property accessor and keyed by the name of the type argument.
 */
using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;
using Redemption;

namespace Torletra.Helpers.DataExtractors
{
    public abstract class DataExtractorBase<T> : IDataExtractor
    {
        public abstract IList<KeyValuePair<object, object>> GetData();

        protected virtual IList<KeyValuePair<object, object>> GetDiagnosticMapiProperties(_PropertyAccessor accessor)
        {
            var data = new List<KeyValuePair<object, object>>();

            if (accessor != null)
            {
                // Keys are prefixed with typeof(T).Name, so for T = Recipient the first key is
                // "Recipient.PR_SMTP_ADDRESS". The "as" casts leave a null value when a property
                // comes back as some other type.
                data.Add(new KeyValuePair<object, object>(typeof(T).Name + ".PR_SMTP_ADDRESS", COMHelper.GetPropertyNoThrow(accessor, MAPITags.PR_PrimarySMTPAddress) as string));
                data.Add(new KeyValuePair<object, object>(typeof(T).Name + ".PR_SMTP_ADDRESS_A", COMHelper.GetPropertyNoThrow(accessor, MAPITags.PR_PrimarySMTPAddress_A) as string));
                data.Add(new KeyValuePair<object, object>(typeof(T).Name + ".PR_EMS_AB_PROXY_ADDRESSES", COMHelper.GetPropertyNoThrow(accessor, MAPITags.PR_EMS_AB_PROXY_ADDRESSES) as string[]));
            }

            return data;
        }
    }
}
