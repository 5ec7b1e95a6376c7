namespace RouteCreator
{
    /// <summary>
    /// Edits or deletes the route an edit route panel was opened for.
    /// </summary>
    public interface IRouteEditor
    {
        void Edit();
        void Delete();
    }
}
