/*
 * Exposes opening as a command, and unlike the other module-running commands in this folder it
 * forwards a parameter list to its module instead of null.
 */
using SW.Common.ModuleBase;
using swpdmcommands;
using epdmconnector;
using swpdm.common;

namespace swe_pdm_addin.Commands
{
    public class OpenCommand : SWECommandBase
    {
        // Constructor
        public OpenCommand(ISweApplicationProxy sweConnection, IEpdmConnectionManager swpdmConnection)
            : base(sweConnection, swpdmConnection)
        {
        }

        public override string GetCommandName()
        {
            return "PdmConnectorCommandOpen";
        }

        public override void RunCommand(CommandContext commandContext)
        {
            SWPDMModuleBase module = new OpenModule();
            // The arguments come from getParameterList, inherited from SWECommandBase, and go to a
            // new OpenModule on each run.
            module.Run(getParameterList());
        }
    }
}
