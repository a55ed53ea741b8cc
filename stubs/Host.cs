// SOLIDWORKS Electrical host example: plays SWE's part for an add-in, and no more.
// "register DLL" / "unregister DLL" do what regasm does; with no arguments it loads the add-ins
// registered for SWE and runs the lines it reads (see the README).
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace EwAPI
{
    public static class Host
    {
        private const string AddInsKey = @"SOFTWARE\SolidWorks\SolidWorks Electrical\Addins\";

        [STAThread]
        public static void Main(string[] args)
        {
            if (args.Length == 2)
            {
                Type attribute = args[0] == "register" ? typeof(ComRegisterFunctionAttribute) : typeof(ComUnregisterFunctionAttribute);
                foreach (Type type in Assembly.LoadFrom(args[1]).GetTypes())
                {
                    // Only the static methods marked with the attribute are called, each with its
                    // type as the argument; regasm also writes the COM class entries for the
                    // assembly's types, which this host never writes.
                    type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).Where(m => m.IsDefined(attribute)).ToList().ForEach(m => m.Invoke(null, new object[] { type }));
                }
                return;
            }
            var application = new EwApplicationX();
            RegistryKey addInsKey = Registry.LocalMachine.OpenSubKey(AddInsKey);
            var addIns = (addInsKey?.GetSubKeyNames() ?? new string[0])
                .Where(guid => Equals(Registry.CurrentUser.OpenSubKey(AddInsKey + guid)?.GetValue("StartUp"), 1))
                .Select(guid => (IEwAddIn)Activator.CreateInstance(Assembly.LoadFrom((string)addInsKey.OpenSubKey(guid).GetValue("Path")).GetTypes().First(t => t.GUID == new Guid(guid))))
                .Where(addIn => addIn.connectToEwApi(application)).ToList();
            Console.WriteLine($"{addIns.Count} add-in(s) connected");
            string line;
            while ((line = Console.ReadLine()) != null && line != "quit")
            {
                RunLine(application, line);
            }
            addIns.ForEach(addIn => addIn.disconnectFromEwApi());
        }

        private static void RunLine(EwApplicationX application, string line)
        {
            string[] words = line.Split(new[] { ' ' }, 2);
            EwProjectX project = application.getEwProjectCurrent(out EwErrorCode errorCode);
            if (words[0] == "new")
            {
                application.openProject(words.Last(), "");
            }
            else if (words[0] == "edit" && project != null)
            {
                project.Content = words.Length > 1 ? words[1] : "";
            }
            else if (words[0] == "project")
            {
                Console.WriteLine(project == null ? "no project" : $"{project.Name}: {project.Content}");
            }
            else if (words[0] == "ribbon")
            {
                foreach (EwRibbonTabX tab in application.Ribbon.Tabs)
                {
                    Console.WriteLine(tab.Name);
                    foreach (EwRibbonGroupX group in tab.Groups)
                    {
                        Console.WriteLine("  " + group.Name);
                        group.Controls.ForEach(c => Console.WriteLine($"    {c.Caption} ({c.Description}){(c.Enabled ? "" : " disabled")}{(c.Icon == null ? " no icon" : "")}"));
                    }
                }
            }
            else
            {
                Console.WriteLine($"{words[0]}: {application.CommandManager.runCommandLine(line)}");
            }
        }
    }
}
