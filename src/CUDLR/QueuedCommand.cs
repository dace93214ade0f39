/*
 * Pairs a command with its argument strings; copying this struct copies only the array reference,
 * so both copies share one args array.
 */
namespace CUDLR
{
    internal struct QueuedCommand
    {
        public CommandAttribute command;
        public string[] args;
    }
}
