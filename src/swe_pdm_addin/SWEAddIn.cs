/*
 * Hosts the PDM connector in the host application as a COM-visible add-in. connectToEwApi builds
 * the application proxy and one PDM connection manager, sets the host's PDM link to third party,
 * adds a ribbon tab of grouped buttons, registers every SWECommandBase subclass found by
 * reflection and subscribes to project events. The project events keep a SweDesignModel of the
 * active project, and UpdateRibbonToProjectState enables the file-bound buttons only when that
 * model has a positive EPDM file id. disconnectFromEwApi removes commands and tab while the proxy
 * is still set, and the static COM functions add or delete the add-in's registry keys.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using EwAPI;
using epdmconnector;
using epdmconnector.Swe;
using Microsoft.Win32;
using SW.Common.Configs;
using SW.Common.Helpers;
using SW.Common.Interfaces;
using SW.Common.Logger;
using swe_pdm_addin.Commands;

namespace swe_pdm_addin
{
    [Guid("67531103-c33f-4c30-95f2-4b03927009fe")]
    [ComVisible(true)]
    public class SWEAddIn : EwAddIn, IEwAddIn
    {
        #region Variable

        /// <summary>
        /// Filled in step by AddButtonToSWERibbon, so the name at index i belongs to the control at
        /// index i; both lists are static and shared by every instance of the add-in.
        /// </summary>
        public static List<EwRibbonControlX> buttonControlList = new List<EwRibbonControlX>();
        public static List<String> buttonControlNames = new List<String>();
        /// <summary>
        /// Relative to HKLM and HKCU; the registration functions append the class GUID in braces,
        /// such as {67531103-c33f-4c30-95f2-4b03927009fe}.
        /// </summary>
        private const string ADD_IN_REGISTRY_PATH = @"SOFTWARE\SolidWorks\SolidWorks Electrical\Addins\";
        private ISweApplicationProxy _sweConnection;
        private IEpdmConnectionManager _swpdmConnection;
        private EwRibbonTabX connectorTab;
        private EwRibbonGroupX filesGroup;
        private EwRibbonGroupX versionGroup;
        private EwRibbonGroupX exploreGroup;
        private EwRibbonGroupX propertiesGroup;
        private EwRibbonGroupX historyGroup;
        private EwRibbonGroupX statesGroup;
        private EwRibbonGroupX infoGroup;
        private EwApplicationSettingsValue applicationSettingsValue;
        public int activeProjectCount = 0;
        /// <summary>
        /// Model of the project last made active; replaced on each ProjectSetActive event and
        /// created on demand by UpdateRibbonToProjectState while still null.
        /// </summary>
        public SweDesignModel ActiveProjectDesignModel = null;
        private ILog logger = LogManager.GetLogger("SWEAddin");

        #endregion

        #region Private methods

        /// <summary>
        /// Runs before the ribbon and commands are set up in connectToEwApi, so the host's own PDM
        /// link is switched to third party before any connector command can run.
        /// </summary>
        private void DisableNativePDMIntegration()
        {
            logger.Debug("Disabling native SW-SWPDM integration. Setting link option to 3rd party");
            SweHelper.CheckSWEError(_sweConnection.SweApplication.setEwPdmType(EwPdmType.kPdmThirdParty), "Disabling native SW - SWPDM integration", false);           
        }

        /// <summary>
        /// Only resets the proxy's project reference and counts the open; ActiveProjectDesignModel
        /// keeps pointing at the previously active project until ProjectSetActive fires.
        /// </summary>
        private void OpenProjectHandler(EwProjectX pprojectx)
        {
            logger.Debug($"OpenProjectHandler called. Active project is {pprojectx.getID()}");
            if (_sweConnection == null)
            {
                return;
            }
            _sweConnection.ResetProjectReference();
            activeProjectCount++;
            // Don't enable menus when a new project opens. Switching or setting project set the active DesignModel, that can than be used to enable or disable menu options
        }

        private void SetActiveProjectHandler(EwProjectX pProjectX)
        {
            logger.Debug($"SetActiveProjectHandler called. Active project is {pProjectX.getID()}");
            if (_sweConnection == null)
            {
                return;
            }
            _sweConnection.ResetProjectReference();
            // A new model per activation, so the EpdmFileId checked next belongs to this project
            // rather than the previous one.
            ActiveProjectDesignModel = new SweDesignModel(pProjectX.getID(), null, _sweConnection);
            UpdateRibbonToProjectState();
        }

        /// <summary>
        /// Compares each control's caption with controlName by exact, case-sensitive string
        /// equality and returns the first match in group order, or null when none matches. Since
        /// captions come from resources, callers pass the resolved caption, not a resource key.
        /// </summary>
        private EwRibbonControlX FindControlInGroup(string controlName, EwRibbonGroupX ribbonGroup)
        {
            EwErrorCode ewResult;
            for (int i = 0; i < ribbonGroup.getControlCount(out ewResult); i++)
            {
                EwRibbonControlX ribbonControl = ribbonGroup.getControlAt(i, out ewResult);
                if (ribbonControl.getCaption(out ewResult).Equals(controlName)) {
                    return ribbonControl;
                }
            }
            return null;
        }

        /// <summary>
        /// Searches the tab's groups in creation order, Files first and Admin last, so a caption
        /// shared by two groups resolves to the control in the earlier group. connectorTab must
        /// already exist, which CreateRibbon ensures.
        /// </summary>
        private EwRibbonControlX FindControlInRibbon(string controlName)
        {
            EwErrorCode ewResult;
            // Loop over ribbon groups
            for (int i = 0; i < connectorTab.getGroupCount(out ewResult); i++)
            {
                // Loop over group children, find control by caption
                EwRibbonControlX ctrl = FindControlInGroup(controlName, connectorTab.getGroupAt(i, out ewResult));
                if (ctrl != null)
                {
                    return ctrl;
                }
            }
            return null;
        }

        /// <summary>
        /// A caption found in no group is skipped silently, so a missing resource or renamed button
        /// leaves its state untouched instead of failing.
        /// </summary>
        private void UpdateControlEnabledState(string controlName, bool enabled)
        {
            EwRibbonControlX ctrl = FindControlInRibbon(controlName);
            if (ctrl != null)
            {
                logger.Debug($"Setting button {controlName} enabled to {enabled}");
                ctrl.setEnabled(enabled);
            }
        }


        /// <summary>
        /// Enables eight project-bound buttons only for a managed project and always enables
        /// check-in; the Open, Search, Sync Parts and Select Vault buttons are left as they are.
        /// For example, an EpdmFileId of 0 disables the eight, while 42 enables them.
        /// </summary>
        private void UpdateRibbonToProjectState()
        {
            bool bIsManaged = false;

            EwErrorCode ewResult = EwErrorCode.EW_UNDEFINED_ERROR;
            // Covers the case where no ProjectSetActive event has fired yet: the host's current
            // project, if any, becomes the active model.
            if (ActiveProjectDesignModel == null)
            {
                EwProjectX currentProjx = _sweConnection.SweApplication.getEwProjectCurrent(out ewResult);
                if (currentProjx != null)
                {
                    ActiveProjectDesignModel = new SweDesignModel(currentProjx.getID(), null, _sweConnection);                   
                }
            }


            // With no current project the model stays null and bIsManaged stays false, which
            // disables the eight buttons.
            if (ActiveProjectDesignModel != null)
            {
                bIsManaged = ActiveProjectDesignModel.EpdmFileId > 0;
            }


            UpdateControlEnabledState(ResourceHelper.GetResourceString("sweBtnCheckout"), bIsManaged);
            UpdateControlEnabledState(ResourceHelper.GetResourceString("sweBtnUndoCheckout"), bIsManaged);
            UpdateControlEnabledState(ResourceHelper.GetResourceString("sweBtnGetLatestVersion"), bIsManaged);
            UpdateControlEnabledState(ResourceHelper.GetResourceString("sweBtnGetVersion"), bIsManaged);
            UpdateControlEnabledState(ResourceHelper.GetResourceString("sweBtnShow"), bIsManaged);
            UpdateControlEnabledState(ResourceHelper.GetResourceString("sweBtnShowCard"), bIsManaged);
            UpdateControlEnabledState(ResourceHelper.GetResourceString("sweBtnChangeState"), bIsManaged);
            UpdateControlEnabledState(ResourceHelper.GetResourceString("sweBtnGetHistory"), bIsManaged);

            // Check-in starts disabled through SetButtonStateInRibbon and becomes usable at the
            // first ribbon update, whatever the project's managed state.
            UpdateControlEnabledState(ResourceHelper.GetResourceString("sweBtnCheckin"), true);
        }

        /// <summary>
        /// Does nothing without a proxy. Builds the tab and then seven groups, each with its
        /// buttons in display order; every addGroup result goes through SweHelper.CheckSWEError
        /// before the group is used. The Admin group is kept only in a local, unlike the other
        /// groups.
        /// </summary>
        private void CreateRibbon()
        {
            if (_sweConnection == null)
            {
                return;
            }
            logger.Debug("Creating SWE ribbon");
            EwErrorCode ewResult = EwErrorCode.EW_UNDEFINED_ERROR;
            EwRibbonX ribbon = _sweConnection.SweApplication.getEwRibbon(out ewResult);
            SweHelper.CheckSWEError(ewResult, "Get SWE Ribbon");
            // The tab caption is a literal rather than a resource; RemoveSWPDMTab later finds the
            // tab through the stored connectorTab, not through this caption.
            connectorTab = ribbon.addTab("SOLIDWORKS PDM", out ewResult);
            SweHelper.CheckSWEError(ewResult, "Add Ribbon Tab");

            filesGroup = connectorTab.addGroup(ResourceHelper.GetResourceString("sweRibFile"), out ewResult);
            SweHelper.CheckSWEError(ewResult, "Add Files Group");
            // Arguments are the command name given to addControl, the caption and hint resource
            // keys, and the icon file's base name next to the assembly.
            AddButtonToSWERibbon(filesGroup, "PdmConnectorCommandOpen", "sweBtnOpen", "sweBtnOpenHint", "open");            
            AddButtonToSWERibbon(filesGroup, "PdmConnectorCommandCheckout", "sweBtnCheckout", "sweBtnCheckoutHint", "checkout");            
            AddButtonToSWERibbon(filesGroup, "PdmConnectorCommandUndoCheckout", "sweBtnUndoCheckout", "sweBtnUndoCheckoutHint", "undocheckout");
            AddButtonToSWERibbon(filesGroup, "PdmConnectorCommandCheckin", "sweBtnCheckin", "sweBtnCheckinHint", "checkin");

            versionGroup = connectorTab.addGroup(ResourceHelper.GetResourceString("sweRibVersion"), out ewResult);
            SweHelper.CheckSWEError(ewResult, "Add Version Group");
            AddButtonToSWERibbon(versionGroup, "PdmConnectorGetLatestVersion", "sweBtnGetLatestVersion", "sweBtnGetLatestVersionHint", "getlatest");
            AddButtonToSWERibbon(versionGroup, "PdmConnectorGetVersion", "sweBtnGetVersion", "sweBtnGetVersionHint", "getversion");

            exploreGroup = connectorTab.addGroup(ResourceHelper.GetResourceString("sweRibExplore"), out ewResult);
            SweHelper.CheckSWEError(ewResult, "Add Explore Group");
            AddButtonToSWERibbon(exploreGroup, "PdmConnectorCommandSearch", "sweBtnSearch", "sweBtnSearchHint", "search");
            AddButtonToSWERibbon(exploreGroup, "PdmConnectorCommandShow", "sweBtnShow", "sweBtnShowHint", "show");

            propertiesGroup = connectorTab.addGroup(ResourceHelper.GetResourceString("sweRibProperties"), out ewResult);
            SweHelper.CheckSWEError(ewResult, "Add Properties Group");
            AddButtonToSWERibbon(propertiesGroup, "PdmConnectorCommandShowDatacard", "sweBtnShowCard", "sweBtnShowCardHint", "show_datacard");

            historyGroup = connectorTab.addGroup(ResourceHelper.GetResourceString("sweRibHistory"), out ewResult);
            SweHelper.CheckSWEError(ewResult, "Add History Group");
            AddButtonToSWERibbon(historyGroup, "PdmConnectorGetHistory", "sweBtnGetHistory", "sweBtnGetHistoryHint", "gethistory");

            
            statesGroup = connectorTab.addGroup(ResourceHelper.GetResourceString("sweRibStates"), out ewResult);
            SweHelper.CheckSWEError(ewResult, "Add States Group");
            AddButtonToSWERibbon(statesGroup, "PdmConnectorCommandChangeState", "sweBtnChangeState", "sweBtnChangeStateHint", "changestate");

            EwRibbonGroupX adminGroup = connectorTab.addGroup(ResourceHelper.GetResourceString("sweRibAdmin"), out ewResult);
            SweHelper.CheckSWEError(ewResult, "Add Admin Group");
            AddButtonToSWERibbon(adminGroup, "PdmConnectorCommandSyncParts", "sweBtnSyncParts", "sweBtnSyncPartsHint", "sync_parts");
            AddButtonToSWERibbon(adminGroup, "PdmConnectorCommandSelectVault", "sweBtnSelectVault", "sweBtnSelectVaultHint", "vault");
        }

        /// <summary>
        /// Adds one button, records it in the static lists, sets hint, caption, tooltip and icon,
        /// then applies the initial disabled state. The caption set here is what FindControlInGroup
        /// later matches, so UpdateRibbonToProjectState must resolve the same resource keys.
        /// </summary>
        private static void AddButtonToSWERibbon(EwRibbonGroupX ribbonGroup, string commandName, string resCaption, string resTooltip, string icoFileName)
        {
            string currentDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            EwErrorCode ewResult;
            EwRibbonControlX ribbonControl = ribbonGroup.addControl(EwRibbonControlType.kControlButton, commandName, out ewResult);
            SweHelper.CheckSWEError(ewResult, $"Add Button {commandName}");

            buttonControlList.Add(ribbonControl);
            buttonControlNames.Add(commandName);

            ribbonControl.setDescription(ResourceHelper.GetResourceString(resTooltip));
            SweHelper.CheckSWEError(ewResult, "Set Description");

            string caption = ResourceHelper.GetResourceString(resCaption);
            // The same text serves as caption and tooltip; the hint resource goes to the
            // description instead.
            ewResult = ribbonControl.setCaption(caption);
            SweHelper.CheckSWEError(ewResult, "Set Caption");
            ewResult = ribbonControl.setToolTip(caption);
            SweHelper.CheckSWEError(ewResult, "Set Tooltip");
            // For example, icoFileName "checkout" gives checkout.ico in the directory holding this
            // assembly.
            string iconFileName = Path.Combine(currentDirectory, icoFileName + ".ico");
            LogManager.GetLogger("SWEAddin").Debug($"Setting icon for command {resCaption} to {iconFileName}");
            ewResult = ribbonControl.setIconFromImage(iconFileName, EwRibbonButtonSize.kButtonSizeUndefined,
                0xffffff);
            SweHelper.CheckSWEError(ewResult, "Set Icon", false);

            SetButtonStateInRibbon(ribbonControl, commandName);
        }

        /// <summary>
        /// The nine names listed are the eight project-bound commands plus check-in; each starts
        /// disabled until UpdateRibbonToProjectState runs, and every other button keeps its default
        /// state.
        /// </summary>
        private static void SetButtonStateInRibbon(EwRibbonControlX btn, String commandName)
        {
            // Disable some button for now
            if
                (
                commandName == "PdmConnectorCommandCheckout" ||
                commandName == "PdmConnectorCommandUndoCheckout" ||
                commandName == "PdmConnectorCommandCheckin" ||
                commandName == "PdmConnectorGetLatestVersion" ||
                commandName == "PdmConnectorGetVersion" ||
                commandName == "PdmConnectorCommandShow" ||
                commandName == "PdmConnectorCommandShowDatacard" ||
                commandName == "PdmConnectorCommandChangeState" ||
                commandName == "PdmConnectorGetHistory"
                )
            {
                btn.setEnabled(false);
            }
        }

        /// <summary>
        /// Instantiates every type in this assembly that derives from SWECommandBase and adds it to
        /// the host's command manager, so a new command needs no registration code of its own. Each
        /// such type needs a constructor taking the proxy and the connection manager, or
        /// Activator.CreateInstance throws; SWECommandBase itself is excluded because IsSubclassOf
        /// is false for the type itself.
        /// </summary>
        private void RegisterCommands()
        {
            logger.Debug("Registering commands");
            EwErrorCode ewResult = EwErrorCode.EW_UNDEFINED_ERROR;

            // Get the command manager

            IEwCommandManagerX commandManager = _sweConnection.SweApplication.getEwCommandManager(out ewResult);
            SweHelper.CheckSWEError(ewResult, "Get Command Manager");
            Assembly currentAsm = Assembly.GetExecutingAssembly();
            // All commands created here share this add-in's single proxy and PDM connection
            // manager.
            foreach (Type t in currentAsm.GetTypes())
            {
                if (t.IsSubclassOf(typeof(SWECommandBase)))
                {
                    // Create the command instance..
                    EwCommandX commandObj = Activator.CreateInstance(t, new object[] { _sweConnection, _swpdmConnection }) as EwCommandX;

                    if (commandObj != null)
                    {
                        logger.Debug($"Registering SWE command {commandObj.getName(out ewResult)}");
                        ewResult = commandManager.addCommand(commandObj);
                        SweHelper.CheckSWEError(ewResult, "Registration of command");
                    }
                }
            }
        }

        #endregion

        #region Public Property

        public string CurrentDirectory => Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

        #endregion

        #region IEwAddIn members

        /// <summary>
        /// The ribbon is built before the project events are subscribed, because the handlers call
        /// UpdateRibbonToProjectState, which dereferences connectorTab. Returns true once the setup
        /// calls complete.
        /// </summary>
        public bool connectToEwApi(EwApplicationX ewApplication)
        {
            logger.Debug("SWE- SWPDM Connector AddIn started");
            _sweConnection = new SweApplicationProxy(ewApplication);
            _swpdmConnection = new EpdmConnectionManager(null, 0, null);

            DisableNativePDMIntegration();
            CreateRibbon();
            RegisterCommands();
            ewApplication.ProjectOpened += OpenProjectHandler;
            ewApplication.ProjectSetActive += SetActiveProjectHandler;

            return true;
        }

        /// <summary>
        /// Commands and the tab are removed before the connections are dropped, since both removal
        /// steps go through _sweConnection. The event handlers stay subscribed; with the proxy set
        /// to null they return early.
        /// </summary>
        public bool disconnectFromEwApi()
        {
            logger.Debug("SWE- SWPDM Connector AddIn finished");

            RemoveCommandsFromCommandManager();
            RemoveSWPDMTab();

            _swpdmConnection = null;
            _sweConnection = null;

            return true;
        }

        /// <summary>
        /// Creates a throwaway instance of each command type just to read its name, then removes
        /// the registered command by that name; the same constructor rule as in RegisterCommands
        /// applies.
        /// </summary>
        private void RemoveCommandsFromCommandManager()
        {            
            EwErrorCode ewResult = EwErrorCode.EW_UNDEFINED_ERROR;
            Assembly currentAsm = Assembly.GetExecutingAssembly();
            IEwCommandManagerX commandManager = _sweConnection.SweApplication.getEwCommandManager(out ewResult);

            foreach (Type t in currentAsm.GetTypes())
            {
                if (t.IsSubclassOf(typeof(SWECommandBase)))
                {
                    // Create the command instance..
                    EwCommandX commandObj = Activator.CreateInstance(t, new object[] { _sweConnection, _swpdmConnection }) as EwCommandX;

                    if (commandObj != null)
                    {
                        string commandName = commandObj.getName(out ewResult);
                        logger.Debug($"Removing SWE command {commandName}");
                        ewResult = commandManager.removeCommand(commandName);
                        SweHelper.CheckSWEError(ewResult, "SWE Command removed.");
                    }
                }
            }
        }

        /// <summary>
        /// Leaves the tab in place when the ribbon can't be obtained. Otherwise it removes the tab
        /// at connectorTab's current index, so CreateRibbon must have run.
        /// </summary>
        private void RemoveSWPDMTab()
        {
            EwErrorCode ewResult = EwErrorCode.EW_UNDEFINED_ERROR;
            EwRibbonX ribbon = _sweConnection.SweApplication.getEwRibbon(out ewResult);
            if (ribbon == null || ewResult != EwErrorCode.EW_NO_ERROR)  
            {
                return;
            }
            logger.Debug("Removing SOLIDWORKS PDM Tab");
            ribbon.removeTab(connectorTab.getIndex(out ewResult));
            SweHelper.CheckSWEError(ewResult, "Removed SOLIDWORKS PDM Ribbon Tab");
        }

        #endregion
        #region COM Registration
        // Called only when the dll is registered
        [ComRegisterFunction]
        public static void RegisterFunction(Type t)
        {
            // Runs during COM registration of the DLL: under HKLM it creates the add-in key with a
            // default value of 0, a description, a title and the DLL's path, and under HKCU it
            // sets StartUp to 1. Any exception, for example from lacking write access to HKLM, is
            // printed to the console and does not propagate out of the function.
            try
            {
                /////// Register the DLL in the HKLM
                RegistryKey rk1 = Registry.LocalMachine;

                /////// Register the key 
                string addInPath = ADD_IN_REGISTRY_PATH + t.GUID.ToString("B");                
                RegistryKey RK_Key = rk1.CreateSubKey(addInPath);
                RK_Key.SetValue(null, 0);
                RK_Key.SetValue("Description", "SOLIDWORKS PDM integration add-in");
                RK_Key.SetValue("Title", "SOLIDWORKS PDM integration");
                RK_Key.SetValue("Path", Assembly.GetExecutingAssembly().Location);

                RegistryKey rk2 = Registry.CurrentUser;
                // The HKCU key uses the same relative path, so both hives hold a key named by the
                // class GUID.
                RegistryKey RK_Key2 = rk2.CreateSubKey(addInPath);
                RK_Key2.SetValue("StartUp", 1, RegistryValueKind.DWord); // Visible in the SE Add-in manager (Tools>AddIn)
            }
            catch (NullReferenceException nre)
            {
                Console.WriteLine("There was a problem registering this dll. \n\"" + nre.Message + "\"");
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

        }

        // Called only when unregistration
        [ComUnregisterFunction]
        public static void UnregisterFunction(Type t)
        {
            // Deletes the HKLM key first and the HKCU key second; DeleteSubKey throws when a key
            // is missing, so a failure on HKLM skips the HKCU deletion, and the error is only
            // printed.
            try
            {
                RegistryKey RKey1 = Registry.LocalMachine;
                RegistryKey RKey2 = Registry.CurrentUser;
                String addInPath = ADD_IN_REGISTRY_PATH + t.GUID.ToString("B");

                RKey1.DeleteSubKey(addInPath);
                RKey2.DeleteSubKey(addInPath);
            }
            catch (NullReferenceException nre)
            {
                Console.WriteLine("There was a problem unregistering this dll: " + nre.Message);
            }
            catch (Exception e)
            {
                Console.WriteLine("There was a problem unregistering this dll: " + e.Message);
            }
        }
        #endregion
    }
}
