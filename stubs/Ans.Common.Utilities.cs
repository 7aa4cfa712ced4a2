// Stand-in for the host's runtime helper (Ans.Common.Utilities): tells which runtime the
// library runs in, as the host says it.
namespace Ans.Common.Utilities
{
    public enum RuntimeType
    {
        InteractiveClient,
        Batch
    }

    public static class RuntimeHelper
    {
        private static RuntimeType currentRuntime = RuntimeType.InteractiveClient;

        /// <summary>
        /// Interactive until the host says otherwise.
        /// </summary>
        public static RuntimeType CurrentRuntime
        {
            get { return currentRuntime; }
            set { currentRuntime = value; }
        }
    }
}
