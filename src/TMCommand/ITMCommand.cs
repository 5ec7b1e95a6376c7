namespace TMCommand {
    /// <summary>
    /// An editor action that CommandManager can undo and redo.
    /// </summary>
    public interface ITMCommand {
        void Execute();
        void Undo();
        /// <summary>
        /// Releases what the command holds once it leaves the history.
        /// </summary>
        void Clear();
    }
}
