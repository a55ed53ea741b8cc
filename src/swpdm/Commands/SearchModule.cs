/*
 * Searches the vault by part of a name, lists the local paths of the hits and opens the chosen
 * file.
 */
using System.Collections.Generic;
using System.Linq;
using swpdm.common;
using SW.Common.ModuleBase;

namespace swpdm.Commands
{
    // Asks for a part of a name, lists the matching vault files and opens the chosen one
    public class SearchModule : SWPDMModuleBase
    {
        protected override void Execute(string[] args)
        {
            string namePart = ChoiceDialog.Ask("Search: part of a name", new string[0], "");
            // Cancel ends the command; an empty text is still passed to the search.
            if (namePart == null)
            {
                return;
            }
            List<string> found = Connection.Vault.Search(namePart).Select(f => f.LocalPath).ToList();
            if (found.Count == 0)
            {
                logger.Info($"No vault file matches {namePart}");
                return;
            }
            // The first hit is prefilled, so OK alone opens it; typed text is also accepted and
            // passed on as a path.
            string fileName = ChoiceDialog.Ask("Search results", found, found[0]);
            if (fileName != null)
            {
                OpenFromVault(fileName);
            }
        }
    }
}
