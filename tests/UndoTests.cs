/*
 * Checks the command manager's undo and redo stacks with a fake command that logs each call to a
 * shared list. The expected log traces them: after a and b, two undos move both to the redo side,
 * redo runs a again, and executing c clears the pending b, so the next redo does nothing. The last
 * undos take back c, then a, and the third finds nothing left to undo.
 */
using System.Collections.Generic;
using TMCommand;
using Xunit;
using static Started;

public class UndoTests
{
    private class Recorded : ITMCommand
    {
        private readonly string name;
        private readonly List<string> log;

        public Recorded(string name, List<string> log)
        {
            this.name = name;
            this.log = log;
        }

        public void Execute() => log.Add("do " + name);
        public void Undo() => log.Add("undo " + name);
        public void Clear() => log.Add("clear " + name);
    }

    [Fact]
    public void UndoAndRedoMoveCommandsAndANewExecuteClearsPendingRedos()
    {
        Host();
        var manager = Get<CommandManager>("Services");
        var log = new List<string>();
        manager.Execute(new Recorded("a", log));
        manager.Execute(new Recorded("b", log));
        manager.Undo();
        manager.Undo();
        manager.Redo();
        manager.Execute(new Recorded("c", log));
        manager.Redo();
        manager.Undo();
        manager.Undo();
        manager.Undo();
        Assert.Equal(new[] { "do a", "do b", "undo b", "undo a", "do a", "do c", "clear b", "undo c", "undo a" }, log);
    }
}
