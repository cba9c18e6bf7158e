// Stand-in for the TITUS classification SDK (not served): the interface a custom action implements
// so that TITUS can run it on an Outlook event.
using System.Collections.Generic;

namespace Titus.CustomAction.Interface
{
    public interface ITITUSCustomAction
    {
        string Name { get; }
        string ID { get; }
        string ImplementsInterfaceVersion { get; }
        int Timeout { set; }
        string ActionDefinition { get; }
        IList<string> ExecutionResultMessages { get; set; }

        bool Initialize(object parentApplication, string parentApplicationName, string parentApplicationVersion,
            string titusPEPName, string titusPEPVersion, string logPath, string tempPath);

        bool Execute(object parentObject, string parentObjectType, string eventName,
            Dictionary<string, List<string>> metadata, string additionalProperties, bool allowModifications);
    }
}
