// Plays the workbench host's part: it creates the wrappers and calls the public members the host
// calls over COM.
using System;
using System.IO;

using Melmedex.Common.Interop.AnsCoreObjects;
using Melmedex.Common.Interop.DSObjectTypes;
using Melmedex.Common.Interop.MappingWrapper;
using Melmedex.Common.Interop.WBPropertyBrowsing;
using Melmedex.Common.Interop.WBUnitTypes;
using Melmedex.SolverManager.WBWrappers;

namespace WorkbenchHost
{
    /// <summary>
    /// Drives the solution manager and settings wrappers through the calls a workbench host makes.
    /// It lists solvers for two physics and analysis pairs, then reads and edits the MBD structural
    /// transient settings and saves them to a temp file. It loads and runs that file as a job and
    /// steps the job through its control calls, then sets up a mapping. Each step prints what the
    /// wrappers return.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            AnsSolutionManager manager = new AnsSolutionManager();
            PrintSolvers(manager, DSPhysicsType.DSStructuralType, DSSimulationType.DSTransientStructuralType);
            PrintSolvers(manager, DSPhysicsType.DSThermalType, DSSimulationType.DSSteadyStateThermalType);

            SolverSettingsWrapper settings = (SolverSettingsWrapper)manager.get_SolverProperties("MBD", DSPhysicsType.DSStructuralType, DSSimulationType.DSTransientStructuralType);
            settings.Units = WBUnitSystemType.WBMetricNMM;
            // Stays null unless the loop below finds a property named TimeStep, and the assignment
            // after the loop needs it to be found.
            IAnsProperty timeStep = null;
            // Indexes run from 1 through Count inclusive, as with the host's 1-based collections.
            for (uint i = 1; i <= settings.Count; ++i)
            {
                Console.WriteLine("  {0} / {1} = {2}", settings[i].GroupName, settings[i].DisplayName, settings[i].Value);
                if (settings[i].Name == "TimeStep")
                {
                    timeStep = settings[i];
                }
            }
            // The value goes in as a string, and the next line prints what the property gives back
            // for it.
            timeStep.Value = "0.002";
            Console.WriteLine("{0} set from \"0.002\": {1}", timeStep.DisplayName, timeStep.Value);

            string input = Path.Combine(Path.GetTempPath(), "WorkbenchHost.dat");
            // The file holds the text that Save returns, so Load reads the settings as they were
            // edited above.
            File.WriteAllText(input, settings.Save());
            Console.WriteLine("Load {0}: {1}", input, manager.Load("MBD", input));
            // The returned string names the job in the status and control calls that follow.
            string job = manager.Run("MBD", false, "", "example");
            Console.WriteLine("Job {0}: {1}", job, manager.GetJobStatus(job));
            // Calls the job controls in this order on the same job and prints the status after
            // each one; Method.Name gives the name of the bound method.
            foreach (Action<string> control in new Action<string>[] { manager.InterruptJob, manager.DownloadJob, manager.CancelJob, manager.ReleaseJob })
            {
                control(job);
                Console.WriteLine("  after {0}: {1}", control.Method.Name, manager.GetJobStatus(job));
            }

            MappingSettingsWrapper mapping = new MappingSettingsWrapper();
            ((IAnsMappingSettings)mapping).Algorithm = MappingAlgorithm.BucketSurface;
            mapping.VariableType = MappingVariableType.Temperature;
            mapping.LegendMaximum = 350.0;
            // Algorithm is read through the IAnsMappingSettings interface, as it was set above;
            // the K in the output is fixed text.
            Console.WriteLine("Mapping by {0}: legend maximum {1} K", ((IAnsMappingSettings)mapping).Algorithm, mapping.LegendMaximum);
        }

        private static void PrintSolvers(AnsSolutionManager manager, DSPhysicsType physics, DSSimulationType analysis)
        {
            // get_Solvers returns an object, which is cast to the host's string collection and
            // indexed from 1.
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
