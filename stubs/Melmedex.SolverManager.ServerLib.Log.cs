// Stand-in for the solver manager's log namespace, which the wrappers import and use nothing of.
// A namespace reaches another assembly only through a type it holds, hence this empty one.
namespace Melmedex.SolverManager.ServerLib.Log
{
    internal static class Log
    {
    }
}
