// SOLIDWORKS PDM vault stand-in: the vault server and its client can't be had here. The vault views
// are the sub-folders of PDM_VIEWS (default ~/PDM); a view folder is the vault's local root. Files,
// versions, locks, workflow states and history are kept in memory, one vault per view for the whole process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PdmStub
{
    public class PdmVault
    {
        private static readonly Dictionary<string, PdmVault> vaults = new Dictionary<string, PdmVault>();
        private readonly List<PdmFile> files = new List<PdmFile>();
        public string RootFolder { get; private set; }

        private static string ViewsFolder => Environment.GetEnvironmentVariable("PDM_VIEWS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDM");

        public static List<string> GetVaultNames(bool loggedInOnly)
        {
            if (loggedInOnly)
            {
                return vaults.Keys.ToList();
            }
            return Directory.Exists(ViewsFolder) ? Directory.GetDirectories(ViewsFolder).Select(Path.GetFileName).ToList() : new List<string>();
        }

        // Logs the user in to the vault; parentWnd is the window for the login's prompts (0: none)
        public static PdmVault Login(string vaultName, string userName, int parentWnd)
        {
            string root = Path.Combine(ViewsFolder, vaultName);
            if (!Directory.Exists(root))
            {
                throw new InvalidOperationException($"No local view of the vault {vaultName} in {ViewsFolder}");
            }
            if (!vaults.TryGetValue(vaultName, out PdmVault vault))
            {
                vaults[vaultName] = vault = new PdmVault { RootFolder = root };
            }
            return vault;
        }

        public PdmFile GetFile(string localPath)
        {
            return files.Find(f => f.LocalPath == Path.GetFullPath(localPath));
        }

        public PdmFile AddFile(string localPath, string userName, string comment)
        {
            // IDs here are the vault's file count plus one, counted within this process; a real
            // vault gives each file its ID from the vault database.
            var file = new PdmFile(files.Count + 1, Path.GetFullPath(localPath));
            file.AddVersion(userName, comment);
            files.Add(file);
            return file;
        }

        public List<PdmFile> Search(string namePart)
        {
            return files.Where(f => Path.GetFileName(f.LocalPath).IndexOf(namePart, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }
    }

    public class PdmFile
    {
        // From state, transition, to state
        private static readonly string[][] workflow =
        {
            new[] { "Work in progress", "Submit for approval", "Pending approval" },
            new[] { "Pending approval", "Approve", "Approved" },
            new[] { "Pending approval", "Reject", "Work in progress" },
            new[] { "Approved", "Change required", "Work in progress" },
        };
        private readonly List<byte[]> versions = new List<byte[]>();

        public int ID { get; }
        public string LocalPath { get; }
        public string LockedBy { get; private set; }
        public string State { get; private set; } = "Work in progress";
        public List<string> History { get; } = new List<string>();
        public int Version => versions.Count;
        public string[] Transitions => workflow.Where(t => t[0] == State).Select(t => t[1]).ToArray();

        public PdmFile(int id, string localPath)
        {
            ID = id;
            LocalPath = localPath;
        }

        public void CheckOut(string userName)
        {
            Refuse(LockedBy != null && LockedBy != userName, $"is checked out by {LockedBy}");
            LockedBy = userName;
        }

        public void CheckIn(string userName, string comment)
        {
            Refuse(LockedBy != userName, "is not checked out by " + userName);
            AddVersion(userName, comment);
            LockedBy = null;
        }

        public void UndoCheckOut(string userName)
        {
            Refuse(LockedBy != userName, "is not checked out by " + userName);
            LockedBy = null;
            File.WriteAllBytes(LocalPath, versions.Last());
        }

        public void GetVersion(string userName, int version)
        {
            Refuse(LockedBy == userName, "is checked out by " + userName);
            Refuse(version < 1 || version > Version, $"has no version {version}");
            File.WriteAllBytes(LocalPath, versions[version - 1]);
        }

        public void ChangeState(string userName, string transition, string comment)
        {
            Refuse(LockedBy != null, $"is checked out by {LockedBy}");
            string[] step = workflow.FirstOrDefault(t => t[0] == State && t[1] == transition);
            Refuse(step == null, $"has no transition {transition} from {State}");
            State = step[2];
            History.Add($"{transition} -> {State}\t{userName}\t{DateTime.Now:g}\t{comment}");
        }

        internal void AddVersion(string userName, string comment)
        {
            versions.Add(File.ReadAllBytes(LocalPath));
            History.Add($"Version {Version}\t{userName}\t{DateTime.Now:g}\t{comment}");
        }

        private void Refuse(bool refused, string reason)
        {
            if (refused)
            {
                throw new InvalidOperationException($"{Path.GetFileName(LocalPath)} {reason}");
            }
        }
    }
}
