// SOLIDWORKS Electrical API stand-in (EwAPI): SWE is a CAD host that can't be had here, so this holds
// only what the add-in calls and what the host example needs to play SWE. A project is its name and a
// text; its archive is a file that holds that text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EwAPI
{
    public enum EwErrorCode { EW_NO_ERROR, EW_UNDEFINED_ERROR, EW_OPERATION_CANCELED }
    public enum EwRibbonControlType { kControlButton }
    public enum EwRibbonButtonSize { kButtonSizeUndefined }
    public enum EwPdmType { kPdmNone, kPdmThirdParty }
    public class EwApplicationSettingsValue { }
    public class EwCommandContextX { }

    public interface IEwAddIn
    {
        bool connectToEwApi(EwApplicationX application);
        bool disconnectFromEwApi();
    }

    public interface EwAddIn : IEwAddIn { }

    public interface IEwCommandX
    {
        string getName(out EwErrorCode errorCode);
        string getDescription(out EwErrorCode errorCode);
        int getFlags(out EwErrorCode errorCode);
        EwErrorCode execute(EwCommandContextX context);
    }

    public interface EwCommandX : IEwCommandX { }

    public interface IEwCommandManagerX
    {
        EwErrorCode addCommand(EwCommandX command);
        EwErrorCode removeCommand(string name);
        object getParameterList(out EwErrorCode errorCode);
    }

    internal static class Answer
    {
        // The value, with EW_NO_ERROR when there is one
        public static T Found<T>(T value, out EwErrorCode errorCode)
        {
            errorCode = value == null ? EwErrorCode.EW_UNDEFINED_ERROR : EwErrorCode.EW_NO_ERROR;
            return value;
        }
    }

    public class EwCommandManagerX : IEwCommandManagerX
    {
        public readonly Dictionary<string, EwCommandX> Commands = new Dictionary<string, EwCommandX>();
        private string[] parameters;

        public EwErrorCode addCommand(EwCommandX command)
        {
            Commands[command.getName(out EwErrorCode errorCode)] = command;
            return errorCode;
        }

        public EwErrorCode removeCommand(string name) => Commands.Remove(name) ? EwErrorCode.EW_NO_ERROR : EwErrorCode.EW_UNDEFINED_ERROR;
        public object getParameterList(out EwErrorCode errorCode) => Answer.Found(parameters, out errorCode);

        // Runs a typed SWE command line: COMMAND [PARAMS...]
        public EwErrorCode runCommandLine(string line)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || !Commands.TryGetValue(words[0], out EwCommandX command))
            {
                return EwErrorCode.EW_UNDEFINED_ERROR;
            }
            parameters = words.Skip(1).ToArray();
            try
            {
                return command.execute(new EwCommandContextX());
            }
            finally
            {
                parameters = null;
            }
        }
    }

    public class EwRibbonX
    {
        public readonly List<EwRibbonTabX> Tabs = new List<EwRibbonTabX>();

        public EwRibbonTabX addTab(string name, out EwErrorCode errorCode)
        {
            Tabs.Add(new EwRibbonTabX { Name = name, Ribbon = this });
            return Answer.Found(Tabs.Last(), out errorCode);
        }

        public void removeTab(int index) => Tabs.RemoveAt(index);
    }

    public class EwRibbonTabX
    {
        public string Name;
        public EwRibbonX Ribbon;
        public readonly List<EwRibbonGroupX> Groups = new List<EwRibbonGroupX>();

        public EwRibbonGroupX addGroup(string name, out EwErrorCode errorCode)
        {
            Groups.Add(new EwRibbonGroupX { Name = name });
            return Answer.Found(Groups.Last(), out errorCode);
        }

        public int getGroupCount(out EwErrorCode errorCode) => Answer.Found(Groups.Count, out errorCode);
        public EwRibbonGroupX getGroupAt(int index, out EwErrorCode errorCode) => Answer.Found(Groups[index], out errorCode);
        public int getIndex(out EwErrorCode errorCode) => Answer.Found(Ribbon.Tabs.IndexOf(this), out errorCode);
    }

    public class EwRibbonGroupX
    {
        public string Name;
        public readonly List<EwRibbonControlX> Controls = new List<EwRibbonControlX>();

        public EwRibbonControlX addControl(EwRibbonControlType type, string commandName, out EwErrorCode errorCode)
        {
            Controls.Add(new EwRibbonControlX { Command = commandName });
            return Answer.Found(Controls.Last(), out errorCode);
        }

        public int getControlCount(out EwErrorCode errorCode) => Answer.Found(Controls.Count, out errorCode);
        public EwRibbonControlX getControlAt(int index, out EwErrorCode errorCode) => Answer.Found(Controls[index], out errorCode);
    }

    public class EwRibbonControlX
    {
        public string Command, Caption, Description, ToolTip, Icon;
        public bool Enabled = true;

        public void setDescription(string description) => Description = description;
        public EwErrorCode setCaption(string caption) => (Caption = caption) == null ? EwErrorCode.EW_UNDEFINED_ERROR : EwErrorCode.EW_NO_ERROR;
        public string getCaption(out EwErrorCode errorCode) => Answer.Found(Caption, out errorCode);
        public EwErrorCode setToolTip(string toolTip) => (ToolTip = toolTip) == null ? EwErrorCode.EW_UNDEFINED_ERROR : EwErrorCode.EW_NO_ERROR;
        public void setEnabled(bool enabled) => Enabled = enabled;

        // An error for a missing file
        public EwErrorCode setIconFromImage(string fileName, EwRibbonButtonSize size, int transparentColor)
        {
            Icon = File.Exists(fileName) ? fileName : null;
            return Icon == null ? EwErrorCode.EW_UNDEFINED_ERROR : EwErrorCode.EW_NO_ERROR;
        }
    }

    public class EwProjectX
    {
        public readonly string Name;
        public string Content = "";
        private readonly int id;

        public EwProjectX(int id, string name)
        {
            this.id = id;
            Name = name;
        }

        public int getID() => id;

        public EwErrorCode archive(string fileName)
        {
            File.WriteAllText(fileName, Content);
            return EwErrorCode.EW_NO_ERROR;
        }
    }

    public delegate void EwProjectEventHandler(EwProjectX project);

    public class EwApplicationX
    {
        public readonly EwRibbonX Ribbon = new EwRibbonX();
        public readonly EwCommandManagerX CommandManager = new EwCommandManagerX();
        public EwPdmType PdmType { get; private set; }
        private readonly List<EwProjectX> projects = new List<EwProjectX>();
        private EwProjectX current;
        private int lastId;

        public event EwProjectEventHandler ProjectOpened;
        public event EwProjectEventHandler ProjectSetActive;

        public EwRibbonX getEwRibbon(out EwErrorCode errorCode) => Answer.Found(Ribbon, out errorCode);
        public IEwCommandManagerX getEwCommandManager(out EwErrorCode errorCode) => Answer.Found(CommandManager, out errorCode);
        public EwProjectX getEwProjectCurrent(out EwErrorCode errorCode) => Answer.Found(current, out errorCode);
        public EwProjectX getEwProject(int id, out EwErrorCode errorCode) => Answer.Found(projects.Find(p => p.getID() == id), out errorCode);

        public EwErrorCode setEwPdmType(EwPdmType pdmType)
        {
            PdmType = pdmType;
            return EwErrorCode.EW_NO_ERROR;
        }

        // Creates or replaces the project of that name and makes it current: opening raises both events
        public EwProjectX openProject(string name, string content)
        {
            projects.RemoveAll(p => p.Name == name);
            projects.Add(current = new EwProjectX(++lastId, name) { Content = content });
            ProjectOpened?.Invoke(current);
            ProjectSetActive?.Invoke(current);
            return current;
        }

        // Opens a project archive: the project takes the archive's name
        public EwProjectX openProjectArchive(string fileName, out EwErrorCode errorCode)
        {
            string name = Path.GetFileName(fileName).Replace(".proj.tewzip", "");
            return Answer.Found(File.Exists(fileName) ? openProject(name, File.ReadAllText(fileName)) : null, out errorCode);
        }
    }
}
