/*
 * Keeps undo and redo histories of editor commands and keeps the site's undo and redo commands
 * enabled in step with them. Do only records a command without running it; Undo moves it to redo
 * and reverses it; Redo moves it back and executes it again. Site must be set first, since each
 * call writes to it.
 */
using System.Collections;
using Garvefen.FM.Client.Design;

namespace Garvefen.FM.Client.DiagramEditor.Commands
{
	public class UndoRedo : IUndoRedo
	{
		public UndoRedo()
		{
			stackUndo = new StackLimited(64);
			stackRedo = new Stack(64);
		}

		#region IUndoRedo Members

		public DiargamEditor Site
		{
			get { return site; }
			set { site = value; }
		}

		public void Do(BaseCommand cmd)
		{
			stackUndo.Push(cmd);        
			// A new action starts a fresh history, so redo entries are dropped.
			stackRedo.Clear();
			site.CmdUndo.Enabled = true;       
		}

		public bool CanUndo()
		{
			return stackUndo.Count > 0;
		}

		public bool CanRedo()
		{
			return stackRedo.Count > 0;
		}
        
		public void Undo()
		{
			if (!CanUndo())
				return;

			BaseCommand cmd = stackUndo.Pop() as BaseCommand;
			// A command that is not an IUndoCommand is popped but not pushed to redo, so it leaves
			// both histories.
			if (cmd != null && cmd is IUndoCommand)
			{
				stackRedo.Push(cmd);
				((IUndoCommand)cmd).Undo();
			}
			site.CmdRedo.Enabled = true;
			if (stackUndo.Count == 0)
				site.CmdUndo.Enabled = false;
		}

		public void Redo()
		{
			if (!CanRedo())
				return;

			BaseCommand cmd = stackRedo.Pop() as BaseCommand;

			if (cmd is Command)
			{
				stackUndo.Push(cmd);
				((Command)cmd).Execute();				
			}

			if (cmd is CommandWithPrm)
			{
				stackUndo.Push(cmd);
				((CommandWithPrm)cmd).Execute(((CommandWithPrm)cmd).Parameter);				
			}
            
			site.CmdUndo.Enabled = true;
			if (stackRedo.Count == 0)
				site.CmdRedo.Enabled = false;
		}
		public void Flush()
		{
			stackUndo.Clear();
			stackRedo.Clear();
			site.CmdRedo.Enabled = false;
			site.CmdUndo.Enabled = false;
		}
		#endregion

		private StackLimited stackUndo;
		private Stack stackRedo;
		DiargamEditor site;
	}
}
