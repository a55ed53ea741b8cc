/*
 * Exposes search as an add-in command under a fixed name, and each run creates a new SearchModule
 * and starts it with a null argument list, so the module receives no input from here.
 */
using SW.Common.ModuleBase;
using swpdm.Commands;
using swpdmcommands;
using EwAPI;
using epdmconnector;
using swpdm.common;

namespace swe_pdm_addin.Commands
{
    public class SearchCommand : SWECommandBase
    {
        // Constructor
        public SearchCommand(ISweApplicationProxy sweConnection, IEpdmConnectionManager swpdmConnection)
            : base(sweConnection, swpdmConnection)
        {
        }

        public override string GetCommandName()
        {
            return "PdmConnectorCommandSearch";
        }

        public override void RunCommand(CommandContext commandContext)
        {
            SWPDMModuleBase module = new SearchModule();
            module.Run(null);
        }
    }
}
