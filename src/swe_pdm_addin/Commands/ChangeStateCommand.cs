/*
 * Wires the change-state action into the add-in's command framework under a fixed name, and each
 * run builds a new ChangeStateModule and starts it.
 */
using swpdmcommands;
using EwAPI;
using epdmconnector;
using swpdm.common;
using SW.Common.ModuleBase;

namespace swe_pdm_addin.Commands
{
    public class ChangeStateCommand : SWECommandBase
    {
        // Constructor
        public ChangeStateCommand(ISweApplicationProxy sweConnection, IEpdmConnectionManager swpdmConnection)
            : base(sweConnection, swpdmConnection)
        {
        }

        public override string GetCommandName()
        {
            return "PdmConnectorCommandChangeState";
        }

        public override void RunCommand(CommandContext commandContext)
        {
            SWPDMModuleBase module = new ChangeStateModule();
            // A null argument list is passed, so the module gets no parameters from this command.
            module.Run(null);
        }
    }
}
