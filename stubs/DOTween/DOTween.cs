// Stand-in for DOTween: the project imports its namespace and uses nothing from it. A namespace
// reaches another assembly only through a type, hence the empty class.
namespace DG.Tweening
{
    internal static class DOTween
    {
    }
}
