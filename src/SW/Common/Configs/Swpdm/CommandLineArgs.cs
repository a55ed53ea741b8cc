/*
 * Holds the argument array given at construction; SetArgs replaces it with another.
 */
namespace SW.Common.Configs.Swpdm
{
    public class CommandLineArgs
    {
        public CommandLineArgs(string[] args)
        {
            SetArgs(args);
        }

        public string[] Args { get; private set; }

        public void SetArgs(string[] args)
        {
            Args = args;
        }
    }
}
