/*
 * Exposes checkout as an add-in command, where the name below identifies it and each run creates a
 * new CheckOutModule and runs it with a null argument list.
 */
using SW.Common.ModuleBase;
using swpdmcommands;
using EwAPI;
using epdmconnector;
using swpdm.common;

namespace swe_pdm_addin.Commands
{
    public class CheckoutCommand : SWECommandBase
    {
        // Constructor
        public CheckoutCommand(ISweApplicationProxy sweConnection, IEpdmConnectionManager swpdmConnection)
            : base(sweConnection, swpdmConnection)
        {
        }

        public override string GetCommandName()
        {
            return "PdmConnectorCommandCheckout";
        }

        public override void RunCommand(CommandContext commandContext)
        {
            // A fresh instance per run means no module state is kept between checkouts.
            SWPDMModuleBase module = new CheckOutModule();
            module.Run(null);
        }
    }
}
