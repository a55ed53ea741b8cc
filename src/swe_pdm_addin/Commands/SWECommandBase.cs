/*
 * Base for the add-in's ribbon commands: a subclass supplies a name and a RunCommand body, and the
 * base answers the host's name, description and flag queries. On execute it rejects the call while
 * another command runs, clears its cached parameter list, fetches a fresh one from the host's
 * command manager, wraps it in a CommandContext and runs the subclass. A static flag shared by all
 * command instances carries the running state between calls, and exceptions from RunCommand are
 * logged rather than passed to the host.
 */
using System;
using EwAPI;
using epdmconnector;
using epdmconnector.Swe;
using SW.Common.Configs.Swpdm;
using SW.Common.Exceptions;
using SW.Common.Helpers;
using SW.Common.Interfaces;
using SW.Common.Logger;

namespace swe_pdm_addin.Commands
{
    /// <summary>
    /// Carries the host's parameter list into RunCommand; InitCommandContext fills Parameters
    /// through SetArgs before each run.
    /// </summary>
    public class CommandContext
    {
        public CommandLineArgs Parameters = new CommandLineArgs(null);
    }

    public abstract class SWECommandBase : EwCommandX, IEwCommandX
    {
        public const bool isPreventDuplicateCommands = true;
        /// <summary>
        /// Static, so a command in progress blocks every other SWECommandBase subclass, not only a
        /// second call of itself.
        /// </summary>
        public static bool isInsideCommandExecution = false;
        private string[] parameters;
        protected ISweApplicationProxy sweConnection;
        protected IEpdmConnectionManager swpdmConnection;
        protected ILog logger;

        public abstract string GetCommandName();
        public abstract void RunCommand(CommandContext commandContext);

        protected SWECommandBase(ISweApplicationProxy sweConnection, IEpdmConnectionManager swpdmConnection) 
        {
            logger = LogManager.GetLogger(nameof(SWECommandBase));
            this.sweConnection = sweConnection;
            this.swpdmConnection = swpdmConnection;            
        }

        public string getName(out EwErrorCode errorCode)
        {
            errorCode = EwErrorCode.EW_NO_ERROR;
            return GetCommandName();
        }

        public string getDescription(out EwErrorCode errorCode)
        {
            errorCode = EwErrorCode.EW_NO_ERROR;
            // The command name doubles as the resource key, so each subclass needs a resource
            // entry under its own name.
            return ResourceHelper.GetResourceString(GetCommandName());
        }

        public int getFlags(out EwErrorCode errorCode)
        {
            errorCode = EwErrorCode.EW_NO_ERROR;
            return 18874368;
        }

        protected void ResetParamList()
        {
            parameters = null;
        }

        /// <summary>
        /// Fetched lazily and cached until ResetParamList; when the command manager can't be
        /// obtained, null is returned and the next call tries again.
        /// </summary>
        public string[] getParameterList()
        {
            if (parameters == null)
            {
                EwErrorCode ewResult = EwErrorCode.EW_UNDEFINED_ERROR;
                IEwCommandManagerX commandManager = sweConnection.SweApplication.getEwCommandManager(out ewResult);
                if (ewResult != EwErrorCode.EW_NO_ERROR || commandManager == null)
                {
                    return parameters;
                }
                parameters = (string[])commandManager.getParameterList(out ewResult);
            }

            return parameters;
        }

        private CommandContext InitCommandContext()
        {
            CommandContext commandContext = new CommandContext();
            commandContext.Parameters.SetArgs(getParameterList());
            return commandContext;

        }

        public EwErrorCode execute(EwCommandContextX commandContextX)
        {
            EwErrorCode ewResult = EwErrorCode.EW_NO_ERROR;
            try
            {
                // A rejected call returns canceled to the host and, through the finally block,
                // leaves the flag set for the command already running.
                if (isInsideCommandExecution)
                {
                    logger.Info("Another command is already running. Cannot execute command now");
                    ewResult = EwErrorCode.EW_OPERATION_CANCELED;
                    return ewResult;
                }

                logger.Info("----------------------------------------------");
                logger.Info($"Executing command {GetCommandName()}");
                                
                isInsideCommandExecution = true;                
                // Clearing the cache first makes InitCommandContext read the parameters of this
                // call rather than those of an earlier one.
                ResetParamList(); //Will be updated by GetParameters()
                RunCommand(InitCommandContext());                
                logger.Info($"Executing of the command {GetCommandName()} complete");
            } 
            catch (Exception e)
            {
                logger.Error($"{e}");
            }
            finally
            {
                // When user clicks on cancel button op CheckInForm
                // Cancel button triggers command again to open file obtain dialog.
                // Dont reset this flag until the command sequence is complete
                if (ewResult != EwErrorCode.EW_OPERATION_CANCELED) 
                {
                    // Reached for every execution that got past the guard, including one whose
                    // RunCommand threw, because ewResult turns canceled only on the early-return
                    // path.
                    isInsideCommandExecution = false;
                }
            }
            
            // No-error is returned even when RunCommand threw; only the rejected call above
            // reports canceled.
            return EwErrorCode.EW_NO_ERROR;
        }
    }
}
