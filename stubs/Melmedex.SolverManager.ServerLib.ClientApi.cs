// Stand-in for the solver manager's client (Melmedex.SolverManager.ServerLib.ClientApi). The
// real manager is a server that runs solver jobs; this one runs in-process, one per process,
// and keeps each job's status as the host's calls move it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Melmedex.SolverManager.Proxies.MappingInterpolator;
using Melmedex.SolverManager.Proxies.MBD;

namespace Melmedex.SolverManager.ServerLib.ClientApi
{
    public class SolverManagerClient : ISolverManager
    {
        private static SolverManagerClient instance;

        private SolverInventory inventory;
        private string loadedSolver;
        private Dictionary<string, string> jobs = new Dictionary<string, string>();

        private SolverManagerClient()
        {
            SolverCapabilities mapping = new SolverCapabilities(
                new[] { SolverPhysics.Structural, SolverPhysics.Thermal },
                new[] { SolverDomain.Static, SolverDomain.Transient, SolverDomain.SteadyState, SolverDomain.TransientThermal });
            inventory = new SolverInventory(new MBDSolverProxy(), new SolverProxy("MappingInterpolator", mapping, new MappingSettings()));
        }

        public static SolverManagerClient Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SolverManagerClient();
                }
                return instance;
            }
        }

        public SolverInventory Inventory
        {
            get { return inventory; }
        }

        /// <summary>
        /// Takes a known solver and an existing input file as the next job to run.
        /// </summary>
        public void Load(string solver, string caeRepFile)
        {
            SolverProxy proxy = null;
            if (!inventory.TryGetProxy(solver, ref proxy))
            {
                throw new ArgumentException("Unknown solver " + solver);
            }
            if (!File.Exists(caeRepFile))
            {
                throw new FileNotFoundException("No solver input", caeRepFile);
            }
            loadedSolver = solver;
        }

        public void LoadSolver(string solverProxyName, object solver, string caeRepPath)
        {
            Load(solverProxyName, caeRepPath);
        }

        /// <summary>
        /// Starts a job of the loaded solver, here or on the portal's selection, and returns its
        /// session descriptor.
        /// </summary>
        public string Run(bool isPortal, string portalSelection, string name)
        {
            if (loadedSolver == null)
            {
                throw new InvalidOperationException("Nothing is loaded to run");
            }
            string sessionDescriptor = loadedSolver + "/" + (isPortal ? portalSelection : "local") + "/" + name + "#" + (jobs.Count + 1);
            jobs[sessionDescriptor] = "Running";
            return sessionDescriptor;
        }

        public string GetJobStatus(string sessionDescriptor)
        {
            return jobs[sessionDescriptor];
        }

        public void InterruptJob(string sessionDescriptor)
        {
            Move(sessionDescriptor, "Interrupted");
        }

        public void CancelJob(string sessionDescriptor)
        {
            Move(sessionDescriptor, "Cancelled");
        }

        public void DownloadJob(string sessionDescriptor)
        {
            Move(sessionDescriptor, "Downloaded");
        }

        public void ReleaseJob(string sessionDescriptor)
        {
            Move(sessionDescriptor, "Released");
        }

        /// <summary>
        /// A MetaProperty for each setting of the category, in the settings the solver gives for
        /// the physics and domain; none for an unknown solver.
        /// </summary>
        public IEnumerable<MetaProperty> GetSupportedProperties(string category, string solverName, SolverPhysics physics, SolverDomain domain)
        {
            SolverProxy proxy = null;
            if (!inventory.TryGetProxy(solverName, ref proxy))
            {
                return new MetaProperty[0];
            }
            IPhysicsAnalysisSettingsProvider provider = proxy as IPhysicsAnalysisSettingsProvider;
            SolverSettings settings = provider != null ? provider.GetDefaultSettings(physics, domain) : proxy.Settings;
            return settings.GetPropertyNames().Select(settings.GetMetaProperty).Where(property => property.Category == category).ToList();
        }

        private void Move(string sessionDescriptor, string status)
        {
            if (!jobs.ContainsKey(sessionDescriptor))
            {
                throw new KeyNotFoundException("Unknown job " + sessionDescriptor);
            }
            jobs[sessionDescriptor] = status;
        }
    }
}
