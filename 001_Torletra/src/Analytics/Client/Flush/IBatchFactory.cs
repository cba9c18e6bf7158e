/*
 * Turns a whole list of actions into one Batch through Create.
 */
using System.Collections.Generic;
using Torletra.Analytics.Client.Model;
using Torletra.Analytics.Model;

namespace Torletra.Analytics.Client.Flush
{
    internal interface IBatchFactory
    {
        Batch Create(List<BaseAction> actions);
    }
}
