/*
 * Defines a command with a single Execute method that callers run.
 */
namespace Game.Core
{
    public interface ICommand
    {
        void Execute();
    }
}
