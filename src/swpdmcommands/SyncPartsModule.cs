using System.IO;
using System.Linq;
using PdmStub;
using SW.Common.ModuleBase;

namespace swpdmcommands
{
    // The vault's Parts folder: gets the latest of each vault file the user has not checked out, adds each local file the vault lacks
    public class SyncPartsModule : SWPDMModuleBase
    {
        protected override void Execute(string[] args)
        {
            PdmVault vault = Connection.Vault;
            string partsFolder = Directory.CreateDirectory(Path.Combine(vault.RootFolder, "Parts")).FullName + Path.DirectorySeparatorChar;
            int updated = 0, added = 0;
            foreach (PdmFile file in vault.Search("").Where(f => f.LocalPath.StartsWith(partsFolder) && f.LockedBy != Connection.UserName))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file.LocalPath));
                file.GetVersion(Connection.UserName, file.Version);
                updated++;
            }
            foreach (string fileName in Directory.GetFiles(partsFolder, "*", SearchOption.AllDirectories).Where(f => vault.GetFile(f) == null))
            {
                vault.AddFile(fileName, Connection.UserName, "Sync parts");
                added++;
            }
            logger.Info($"Sync parts: {updated} updated from the vault, {added} added to the vault");
        }
    }
}
