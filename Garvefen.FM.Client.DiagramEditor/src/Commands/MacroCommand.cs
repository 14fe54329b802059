/*
 * Runs every command in its private list in insertion order; with an empty list Execute does
 * nothing.
 */
namespace Garvefen.FM.Client.DiagramEditor.Commands
{
    using System.Collections.Generic;
    using Garvefen.FM.Client.Design;

    public class MacroCommand : Command
    {
        /// <summary>
        /// Выполнить команду
        /// </summary>
        public override void Execute()
        {
            foreach (Command command in commandList)
                command.Execute();
        }
        List<Command> commandList = new List<Command>();
    }
}
