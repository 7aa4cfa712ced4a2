// Plays the workbench host's part: it creates the wrappers and calls the public members the host
// calls over COM.
using System;
using System.IO;

using Melmedex.Common.Interop.AnsCoreObjects;
using Melmedex.Common.Interop.DSObjectTypes;
using Melmedex.Common.Interop.WBPropertyBrowsing;
using Melmedex.Common.Interop.WBUnitTypes;
using Melmedex.SolverManager.WBWrappers;

namespace WorkbenchHost
{
    public static class Program
    {
        public static void Main()
        {
            AnsSolutionManager manager = new AnsSolutionManager();
            PrintSolvers(manager, DSPhysicsType.DSStructuralType, DSSimulationType.DSTransientStructuralType);
            PrintSolvers(manager, DSPhysicsType.DSThermalType, DSSimulationType.DSSteadyStateThermalType);
        }

        private static void PrintSolvers(AnsSolutionManager manager, DSPhysicsType physics, DSSimulationType analysis)
        {
            IAnsBSTRColl solvers = (IAnsBSTRColl)manager.get_Solvers(physics, analysis);
            Console.Write("Solvers for {0}, {1}:", physics, analysis);
            for (uint i = 1; i <= solvers.Count; ++i)
            {
                Console.Write(" " + solvers[i]);
            }
            Console.WriteLine();
        }
    }
}
