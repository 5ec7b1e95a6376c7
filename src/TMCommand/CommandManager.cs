/*
 * Keeps an undo/redo history of ITMCommand objects on two stacks. Execute runs a command and
 * pushes it for undo, Undo pops and reverses it onto the redo stack, and Redo runs it again and
 * moves it back, so each command sits on at most one stack at a time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TMCommand {
    public class CommandManager : MonoBehaviour {
        private Stack<ITMCommand> undoStack = new Stack<ITMCommand>();
        private Stack<ITMCommand> redoStack = new Stack<ITMCommand>();

        public void Undo() {
            if (undoStack.Count > 0) {
                ITMCommand command = undoStack.Pop();
                command.Undo();

                redoStack.Push(command);
            }
        }

        public void Redo() {
            if (redoStack.Count > 0) {
                ITMCommand command = redoStack.Pop();
                command.Execute();
                undoStack.Push(command);
            }            
        }

        public void Execute(ITMCommand command) {
            command.Execute();
            undoStack.Push(command);

            // Running a new command discards every pending redo entry, calling Clear on each as it
            // is popped.
            ClearStack(redoStack);
        }

        private void ClearStack(Stack<ITMCommand> stack) {
            while (stack.Count > 0) {
                ITMCommand command = stack.Pop();
                command.Clear();
            }
        }
    }
}
