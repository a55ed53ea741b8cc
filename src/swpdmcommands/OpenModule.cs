using System.Linq;
using swpdm.common;
using SW.Common.ModuleBase;

namespace swpdmcommands
{
    // [path]: opens that vault file; no arguments: asks among the vault's projects
    public class OpenModule : SWPDMModuleBase
    {
        protected override void Execute(string[] args)
        {
            string fileName = args != null && args.Length > 0 ? args[0]
                : ChoiceDialog.Ask("Open", Connection.Vault.Search(".proj.tewzip").Select(f => f.LocalPath), "");
            if (fileName != null)
            {
                OpenFromVault(fileName);
            }
        }
    }
}
