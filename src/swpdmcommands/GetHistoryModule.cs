/*
 * Shows the active project's vault file history in a message box, one entry per line.
 */
using System.Windows.Forms;
using SW.Common.ModuleBase;

namespace swpdmcommands
{
    public class GetHistoryModule : SWPDMModuleBase
    {
        protected override void Execute(string[] args)
        {
            MessageBox.Show(string.Join("\n", GetManagedFile().History), "History");
        }
    }
}
