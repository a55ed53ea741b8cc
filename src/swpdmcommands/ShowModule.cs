using System.Diagnostics;
using SW.Common.ModuleBase;

namespace swpdmcommands
{
    // Shows the active project's archive in Windows Explorer
    public class ShowModule : SWPDMModuleBase
    {
        protected override void Execute(string[] args)
        {
            Process.Start("explorer.exe", $"/select,\"{GetManagedFile().LocalPath}\"");
        }
    }
}
