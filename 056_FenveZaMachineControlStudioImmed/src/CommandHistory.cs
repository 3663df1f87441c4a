namespace FenveZa.MachineControlStudio.ImmediateWindow
{
    using System.Collections.Generic;

    /// <summary>
    /// The commands entered in the immediate window, stepped through with Up and Down: after a new
    /// command the next step back gives the newest one; stepping forward stops at the newest.
    /// </summary>
    internal class CommandHistory
    {
        private readonly List<string> _commands = new List<string>();

        private int _position;

        public void Add(string command)
        {
            _commands.Add(command);
            _position = _commands.Count;
        }

        public bool DoesPreviousCommandExist()
        {
            return _position > 0;
        }

        public bool DoesNextCommandExist()
        {
            return _position < _commands.Count - 1;
        }

        public string GetPreviousCommand()
        {
            return _commands[--_position];
        }

        public string GetNextCommand()
        {
            return _commands[++_position];
        }
    }
}
