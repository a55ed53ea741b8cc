/*
 * Gets a chosen version of the active project's vault archive and reopens it in SWE. With no
 * arguments, a dialog lists versions 1 to the latest with the latest preset, and Cancel stops the
 * job; any argument at all takes the latest.
 */
using System.Linq;
using PdmStub;
using swpdm.common;
using SW.Common.ModuleBase;

namespace swpdmcommands
{
    // ["latest"]: gets the latest version; no arguments: asks which version
    public class GetVersionModule : SWPDMModuleBase
    {
        protected override void Execute(string[] args)
        {
            PdmFile file = GetManagedFile();
            int version = file.Version;
            if (args == null || args.Length == 0)
            {
                string answer = ChoiceDialog.Ask("Get version", Enumerable.Range(1, file.Version).Select(v => v.ToString()), version.ToString());
                if (answer == null)
                {
                    return;
                }
                version = int.Parse(answer);
            }
            file.GetVersion(Connection.UserName, version);
            Reopen(file.LocalPath);
        }
    }
}
