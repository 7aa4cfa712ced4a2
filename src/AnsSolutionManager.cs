/*
 * Adapts the solver-manager client to the IAnsSolutionManager interface, so a host can load
 * solvers, run and control jobs, list solvers and read or fill in solver settings. Nearly every
 * method gets an ISolverManager from SolverManagerClient.Instance (GetSolverManager returns the
 * same value), returns a neutral value if it is null, and otherwise passes the call on. Workbench
 * physics and analysis enums are translated through WorkbenchMappings before the solver inventory
 * is queried. Settings are handed out as SolverSettingsWrapper objects, cached per settings
 * object, and MigrateToProxy later copies host analysis settings into the MBD settings inside such
 * a wrapper.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using System.IO;

using Melmedex.Common.Interop.DSObjectsAuto;
using Melmedex.Common.Interop.DSObjectTypes;
using Melmedex.Common.Interop.AnsCoreObjects;

using Melmedex.SolverManager.ServerLib;
using Melmedex.SolverManager.Proxies.MBD;

using Melmedex.Common.Interop.SolutionManagerItfs;

using Ans.Common.Utilities;

using Melmedex.SolverManager.ServerLib.ClientApi;
using AutoTimeSteppingType = Melmedex.SolverManager.Proxies.MBD.AutoTimeSteppingType;
using ResultCalculationTimePoints = Melmedex.SolverManager.Proxies.MBD.ResultCalculationTimePoints;
using ProgramControlType = Melmedex.SolverManager.Proxies.MBD.ProgramControlType;
using TimeIntegrationType = Melmedex.SolverManager.Proxies.MBD.TimeIntegrationType;

namespace Melmedex.SolverManager.WBWrappers
{
    /// <summary>
    /// Keeps one piece of state, the wrapper cache; every other call asks the shared solver-manager
    /// client again.
    /// </summary>
    public class AnsSolutionManager : IAnsSolutionManager
    {
        /// <summary>
        /// The cache must exist before get_SolverProperties runs, because the field's declaration
        /// leaves it null.
        /// </summary>
        public AnsSolutionManager()
        {
            // Initialize
            createdWrappers = new Dictionary<SolverSettings, SolverSettingsWrapper>();
        }

        #region IAnsSolutionManager

        /// <summary>
        /// Returns 0 on success and -1 when no manager is available or manager.Load throws. The
        /// exception is swallowed, so callers get only the status code.
        /// </summary>
        public int Load(string solver, string caerepfile)
        {
            ISolverManager manager = GetSolverManager();

            if (manager == null)
            {
                return -1;
            }

            try
            {
                manager.Load(solver, caerepfile);
            }
            catch (Exception)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Uses the same 0 / -1 status contract as Load, with any exception from manager.LoadSolver
        /// turned into -1.
        /// </summary>
        public int LoadSolver(string solverProxyName, object pISolver, string caeRepPath)
        {
            ISolverManager manager = GetSolverManager();

            if (manager == null)
            {
                return -1;
            }

            try
            {
                manager.LoadSolver(solverProxyName, pISolver, caeRepPath);
            }
            catch (Exception)
            {
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Returns an empty string when there is no manager or no proxy with the given name.
        /// Otherwise the proxy builds the representation from inputObject and a copy of the
        /// settings.
        /// </summary>
        public string GetMaterialDataRepresentation(string solverProxyName, object inputObject, IAnsVARIANTColl inputSettings)
        {
            ISolverManager SolverManager = null;
            // check context, use API in case of interactive and use Internal session in all other cases
            if (Ans.Common.Utilities.RuntimeHelper.CurrentRuntime == RuntimeType.InteractiveClient)
            {
                SolverManager = GetSolverManager();
            }
            else
            {
                SolverManager = SolverManagerClient.Instance;
            }

            if (SolverManager == null)
            {
                return ("");
            }

            SolverProxy proxy = null;
            // TryGetProxy reports success through its return value and fills proxy through the ref
            // argument. proxy is used only when the lookup succeeded.
            bool foundProxy = SolverManager.Inventory.TryGetProxy(solverProxyName, ref proxy);

            if (foundProxy == false)
            {
                return (string.Empty);
            }

            List<object> manageInput = new List<object>();
            // The settings collection is read from index 1 to Count inclusive. With Count 3 the
            // items 1, 2 and 3 are copied in order, and with Count 0 the proxy gets an empty
            // array.
            for (uint index = 1; index <= inputSettings.Count; ++index)
            {
                manageInput.Add(inputSettings[index]);
            }

            return proxy.GetMaterialDataRepresentation(inputObject, manageInput.ToArray());
        }

        /// <summary>
        /// This method is called to run a solver. It can be called from thick or thin clients
        /// </summary>
        /// <param name="solver">solver name</param>
        /// <param name="isPortal">true when run from solution portal, false otherwise</param>
        /// <param name="portalSelection">solution portal solver name selection</param>
        /// <param name="name">root name</param>
        public string Run(string solver, bool isPortal, string portalSelection, string name)
        {
            // The descriptor returned here is the key that GetJobStatus, CancelJob, ReleaseJob,
            // InterruptJob and DownloadJob take. An empty string comes back when no manager is
            // available.
            ISolverManager manager = GetSolverManager();

            if (manager == null)
            {
                return ("");
            }

            //This should be a synchronous call - Dont call it asynchronosly on the thick client
            string sessionDescriptor = manager.Run(isPortal, portalSelection, name);

            return sessionDescriptor;
        }

        public void Terminate()
        {
        }

        /// <summary>
        /// Returns null, not an empty string, when there is no manager. Callers checking the result
        /// must handle null.
        /// </summary>
        public string GetJobStatus(string sessionDescriptor)
        {
            //Calls to syanchronous methods must be made using the Internal Synchronous Client
            //Calls to asynchronous methods such as a Run must be made using the Asynchronous API
            ISolverManager manager = SolverManagerClient.Instance;

            if (manager == null)
            {
                return null;
            }

            return manager.GetJobStatus(sessionDescriptor);
        }

        /// <summary>
        /// Does nothing when no manager is available, so a cancel request can be lost without any
        /// signal to the caller.
        /// </summary>
        public void CancelJob(string sessionDescriptor)
        {
            //Calls to syanchronous methods must be made using the Internal Synchronous Client
            //Calls to asynchronous methods such as a Run must be made using the Asynchronous API
            ISolverManager manager = SolverManagerClient.Instance;

            if (manager == null)
            {
                return;
            }

            manager.CancelJob(sessionDescriptor);
        }

        /// <summary>
        /// Like CancelJob, this returns silently when no manager is available.
        /// </summary>
        public void ReleaseJob(string sessionDescriptor)
        {
            //Calls to syanchronous methods must be made using the Internal Synchronous Client
            //Calls to asynchronous methods such as a Run must be made using the Asynchronous API
            ISolverManager manager = SolverManagerClient.Instance;

            if (manager == null)
            {
                return;
            }

            manager.ReleaseJob(sessionDescriptor);
        }

        /// <summary>
        /// Returns silently when no manager is available and otherwise passes the descriptor on
        /// unchanged.
        /// </summary>
        public void InterruptJob(string sessionDescriptor)
        {
            //Calls to syanchronous methods must be made using the Internal Synchronous Client
            //Calls to asynchronous methods such as a Run must be made using the Asynchronous API
            ISolverManager manager = SolverManagerClient.Instance;

            if (manager == null)
            {
                return;
            }

            manager.InterruptJob(sessionDescriptor);
        }

        /// <summary>
        /// Returns silently when no manager is available. Whatever the download produces is handled
        /// by the manager, not returned here.
        /// </summary>
        public void DownloadJob(string sessionDescriptor)
        {
            //Calls to syanchronous methods must be made using the Internal Synchronous Client
            //Calls to asynchronous methods such as a Run must be made using the Asynchronous API
            ISolverManager manager = SolverManagerClient.Instance;

            if (manager == null)
            {
                return;
            }

            manager.DownloadJob(sessionDescriptor);
        }

        /// <summary>
        /// Builds a collection of the names of every inventory proxy whose capabilities support
        /// both the mapped physics type and the mapped analysis type. Returns null only when there
        /// is no manager; when nothing matches, the collection is empty.
        /// </summary>
        public object get_Solvers(DSPhysicsType physicsType, DSSimulationType analysisType)
        {
            IAnsBSTRColl list = new AnsBSTRColl();

            //Calls to syanchronous methods must be made using the Internal Synchronous Client
            //Calls to asynchronous methods such as a Run must be made using the Asynchronous API
            ISolverManager manager = SolverManagerClient.Instance;
            
            if (manager == null)
            {
                return null;
            }

            foreach (SolverProxy solverProxy in manager.Inventory.Solvers)
            {
                try
                {
                    SolverCapabilities capabilities = solverProxy.Capabilities;

                    // The mappings are looked up inside the try for each proxy. If a lookup or
                    // capability query throws, only that proxy is skipped, so an unmapped enum
                    // value gives an empty list rather than an error.
                    SolverPhysics newPhysics = WorkbenchMappings.PhysicsTypeMappings[physicsType];
                    SolverDomain newDomain = WorkbenchMappings.AnalysisTypeMappings[analysisType];

                    if (capabilities.SupportsPhysicsType(newPhysics) && capabilities.SupportsAnalysisType(newDomain))
                    {
                        list.Add(solverProxy.Name);
                    }
                }
                catch (Exception)
                {
                    continue;
                }
            }

            return list;
        }

        /// <summary>
        /// Returns a SolverSettingsWrapper for the named solver, or null when there is no manager,
        /// the solver is unknown, or no settings could be obtained.
        /// </summary>
        public object get_SolverProperties(string solver, DSPhysicsType physicsType, DSSimulationType analysisType)
        {
            //Calls to syanchronous methods must be made using the Internal Synchronous Client
            //Calls to asynchronous methods such as a Run must be made using the Asynchronous API
            ISolverManager manager = SolverManagerClient.Instance;
            
            if (manager == null)
            {
                return null;
            }

            SolverProxy proxy = null;
            bool found = manager.Inventory.TryGetProxy(solver, ref proxy);

            if (found == true)
            {
                SolverSettings settings = null;

                // Proxies that provide settings per physics/analysis pair get defaults for the
                // mapped pair. Other proxies return their single Settings object whatever types
                // are passed.
                if (proxy is IPhysicsAnalysisSettingsProvider)
                {
                    // MBD can support multiple physics and analysis types, thus the physics type and analysis type are used to obtain the correct settings from the 
                    // proxy.
                    try
                    {
                        SolverPhysics newPhysics = WorkbenchMappings.PhysicsTypeMappings[physicsType];
                        SolverDomain newDomain = WorkbenchMappings.AnalysisTypeMappings[analysisType];

                        IPhysicsAnalysisSettingsProvider metaSolverProxy = proxy as IPhysicsAnalysisSettingsProvider;
                        if (metaSolverProxy != null)
                        {
                            // If mapping or GetDefaultSettings throws, the empty catch leaves
                            // settings null and the method returns null.
                            settings = metaSolverProxy.GetDefaultSettings(newPhysics, newDomain);
                        }                        
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    settings = proxy.Settings;
                }

                if (settings == null)
                {
                    return null;
                }

                // Keep a list of Settings to wrapper and return the same wrapper if one has already been created
                SolverSettingsWrapper result = null;
                // A second request that yields the same settings object returns the wrapper made
                // the first time, so callers share one wrapper per settings instance. Entries are
                // never removed here, so the cache grows with each distinct settings object.
                if (!createdWrappers.TryGetValue(settings, out result))
                {
                    result = new SolverSettingsWrapper(settings);
                    createdWrappers.Add(settings, result);
                }

                return result;
            }

            return null;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns the same singleton that the job-control methods read directly.
        /// </summary>
        private ISolverManager GetSolverManager()
        {
            return SolverManagerClient.Instance;
        }

        /// <summary>
        /// proxy must be a SolverSettingsWrapper, such as one from get_SolverProperties, and
        /// settingsIn must be an IDSAnalysisSettings. Otherwise nothing happens. Only wrappers
        /// holding MBDSolverSettings are changed.
        /// </summary>
        public void MigrateToProxy(object settingsIn, object proxy)
        {
            SolverSettingsWrapper wrapper = proxy as SolverSettingsWrapper;
            if (wrapper == null)
            {
                return;
            }

            IDSAnalysisSettings analysisSettings = settingsIn as IDSAnalysisSettings;
            if (analysisSettings == null)
            {
                return;
            }

            MBDSolverSettings mbdSettings = wrapper.Settings as MBDSolverSettings;
            if (mbdSettings != null)
            {
                mbdSettings.Alpha = analysisSettings.MBDStabilAlpha;

                // UNDEFINED is treated as Off. Any other value matches no branch and leaves the
                // MBD setting as it was.
                if (analysisSettings.UseAutoTimeStepping == DSAutoTimeSteppingType.DS_AUTO_TIME_STEPPING_On)
                {
                    mbdSettings.AutoTimeStepping = AutoTimeSteppingType.On;
                }
                else if (analysisSettings.UseAutoTimeStepping == DSAutoTimeSteppingType.DS_AUTO_TIME_STEPPING_Off)
                {
                    mbdSettings.AutoTimeStepping = AutoTimeSteppingType.Off;
                }
                else if (analysisSettings.UseAutoTimeStepping == DSAutoTimeSteppingType.DS_AUTO_TIME_STEPPING_UNDEFINED)
                {
                    mbdSettings.AutoTimeStepping = AutoTimeSteppingType.Off;
                }

                mbdSettings.Beta = analysisSettings.MBDStabilBeta;

                // Both the coupling option and the per-step option map to AtCoupling, and only the
                // equal-interval option selects EquallySpaced.
                if (analysisSettings.CalculateResultsAtTimePoints == DSTimePointsOptions.DSTimePointOptionAtCoupling)
                {
                    mbdSettings.CalculateResultsAt = ResultCalculationTimePoints.AtCoupling;
                }
                else if (analysisSettings.CalculateResultsAtTimePoints == DSTimePointsOptions.DSTimePointOptionEqualInterval)
                {
                    mbdSettings.CalculateResultsAt = ResultCalculationTimePoints.EquallySpaced;
                }
                else if (analysisSettings.CalculateResultsAtTimePoints == DSTimePointsOptions.DSTimePointOptionSteps)
                {
                    mbdSettings.CalculateResultsAt = ResultCalculationTimePoints.AtCoupling;
                }

                // Each of the three tolerance levels maps to the ProgramControlType of the same
                // name. An unmatched value keeps the existing MBD setting.
                if (analysisSettings.EnergyAccuracyTolerance == DSConvergenceToleranceType.DSCTolerance_High)
                {
                    mbdSettings.EnergyAccuracyTolerance = ProgramControlType.High;
                }
                else if (analysisSettings.EnergyAccuracyTolerance == DSConvergenceToleranceType.DSCTolerance_Medium)
                {
                    mbdSettings.EnergyAccuracyTolerance = ProgramControlType.Medium;
                }
                else if (analysisSettings.EnergyAccuracyTolerance == DSConvergenceToleranceType.DSCTolerance_Low)
                {
                    mbdSettings.EnergyAccuracyTolerance = ProgramControlType.Low;
                }

                mbdSettings.EnergyAccuracyToleranceValue = analysisSettings.EnergyAccuracyToleranceValue;
                // Host time values are plain numbers here and are wrapped as quantities of kind
                // "Time" before they are stored.
                mbdSettings.InitialTimeStep = SolverSettings.CreateQuantity(analysisSettings.InitialTimeStep, "Time");
                mbdSettings.MaximumTimeStep = SolverSettings.CreateQuantity(analysisSettings.MaximumTimeStep, "Time");
                mbdSettings.MinimumTimeStep = SolverSettings.CreateQuantity(analysisSettings.MinimumTimeStep, "Time");
                // The result count and step count are cast to int, so a value above int.MaxValue
                // would wrap to a negative number.
                mbdSettings.NumberOfTimePoints = (int) analysisSettings.NumberOfEqaullySpacedResults;

                // Maps the assembly tolerance level the same way as the energy accuracy tolerance
                // above.
                if (analysisSettings.RelativeAssemblyTolerance == DSConvergenceToleranceType.DSCTolerance_High)
                {
                    mbdSettings.RelativeAssemblyTolerance = ProgramControlType.High;
                }
                else if (analysisSettings.RelativeAssemblyTolerance == DSConvergenceToleranceType.DSCTolerance_Medium)
                {
                    mbdSettings.RelativeAssemblyTolerance = ProgramControlType.Medium;
                }
                else if (analysisSettings.RelativeAssemblyTolerance == DSConvergenceToleranceType.DSCTolerance_Low)
                {
                    mbdSettings.RelativeAssemblyTolerance = ProgramControlType.Low;
                }

                mbdSettings.RelativeAssemblyToleranceValue = analysisSettings.RelativeAssemblyToleranceValue;
                // Only first- and second-order integration are mapped, and any other value keeps
                // the current setting.
                if (analysisSettings.MBDTimeIntegrationType == DSMBDTimeIntegrationType.DS_MBD_TIME_INTEGRATION_TYPE_FIRST_ORDER)
                {
                    mbdSettings.TimeIntegrationTypeSetting = TimeIntegrationType.First;
                }
                else if (analysisSettings.MBDTimeIntegrationType == DSMBDTimeIntegrationType.DS_MBD_TIME_INTEGRATION_TYPE_SECOND_ORDER)
                {
                    mbdSettings.TimeIntegrationTypeSetting = TimeIntegrationType.Second;
                }

                mbdSettings.TimeStep = SolverSettings.CreateQuantity(analysisSettings.TimeStep, "Time");

                // High, Low and OFF map to High, Low and Off, and other values keep the current
                // stabilization setting.
                if (analysisSettings.UseStabilization == Melmedex.Common.Interop.DSObjectTypes.DSMBDStabilizationType.DS_MBD_STABILIZATION_TYPE_High)
                {
                    mbdSettings.UseStabilization = ProgramControlType.High;
                }
                else if (analysisSettings.UseStabilization == Melmedex.Common.Interop.DSObjectTypes.DSMBDStabilizationType.DS_MBD_STABILIZATION_TYPE_Low)
                {
                    mbdSettings.UseStabilization = ProgramControlType.Low;
                }
                else if (analysisSettings.UseStabilization == Melmedex.Common.Interop.DSObjectTypes.DSMBDStabilizationType.DS_MBD_STABILIZATION_TYPE_OFF)
                {
                    mbdSettings.UseStabilization = ProgramControlType.Off;
                }

                // The step count is set before the loop so that the step numbers written below are
                // within range.
                mbdSettings.NumberOfSteps = (int) analysisSettings.NumberOfSteps;
                // ValidateTimes stays false while each step's end time is written and is set back
                // to true afterwards. The checks this flag controls are therefore skipped for the
                // step-by-step assignments.
                mbdSettings.ValidateTimes = false;

                // Steps are numbered from 1. CurrentStepNumber chooses which step the following
                // StepEndTime assignment targets. With 3 steps, step 1 gets GetStepEndTime(1),
                // then 2, then 3. With 0 steps the loop does not run.
                for (int i = 1; i <= analysisSettings.NumberOfSteps; i++)
                {
                    mbdSettings.CurrentStepNumber = i;
                    mbdSettings.StepEndTime = SolverSettings.CreateQuantity(analysisSettings.GetStepEndTime((uint)i), "Time");
                }

                mbdSettings.ValidateTimes = true;
            }
        }

        #endregion

        /// <summary>
        /// Returns null when no manager is available. Unlike in get_Solvers, the mapping lookups
        /// here are not guarded, so a mapping failure reaches the caller.
        /// </summary>
        public IAnsEnumerator GetSupportedProperties(string category, string solverName, DSPhysicsType physicsType, DSSimulationType analysisType)
        {
            ISolverManager manager = SolverManagerClient.Instance;
            if (manager == null)
            {
                return null;
            }

            SolverPhysics physics = WorkbenchMappings.PhysicsTypeMappings[physicsType];

            SolverDomain domain = WorkbenchMappings.AnalysisTypeMappings[analysisType];

            // The manager's sequence is wrapped in a MetaPropertyEnumerator to meet the
            // IAnsEnumerator return type.
            IEnumerable<MetaProperty> items = manager.GetSupportedProperties(category, solverName, physics, domain);

            MetaPropertyEnumerator result = new MetaPropertyEnumerator(items);

            return result;
        }

        /// <summary>
        /// Returns an XML document string whose root element holds the initial data from the
        /// proxy's settings, or an empty string when there is no manager or the solver is unknown.
        /// </summary>
        public string get_ProxyDefaults(string solver)
        {
            ISolverManager manager = SolverManagerClient.Instance;

            if (manager == null)
            {
                return ("");
            }

            SolverProxy proxy = null;
            bool found = manager.Inventory.TryGetProxy(solver, ref proxy);

            if (found == true)
            {
                StringBuilder _stringbuilder = new StringBuilder();
                StringWriter _stringwriter = new StringWriter(_stringbuilder);
                // The writer writes into _stringbuilder through the StringWriter, so the builder
                // holds the finished document. Because a StringWriter reports UTF-16, the XML
                // declaration names that encoding.
                XmlTextWriter _xmltextwriter = new XmlTextWriter(_stringwriter);

                _xmltextwriter.WriteStartDocument();

                _xmltextwriter.WriteStartElement("root");

                // Get Initial Data from Proxy Settings
                IDefaults defaultProvider = proxy.Settings as IDefaults;
                // Settings that do not implement IDefaults produce a document with only an empty
                // root element.
                if (defaultProvider != null)
                {
                    defaultProvider.GetInitialData(_xmltextwriter);
                }

                _xmltextwriter.WriteEndElement();

                _xmltextwriter.WriteEndDocument();

                // Closing ends the writer's output into the builder before it is read below, so no
                // written content is left behind in the writer.
                _xmltextwriter.Close();

                return _stringbuilder.ToString();
            }

            return ("");
        }

        /// <summary>
        /// Maps each settings object to the single wrapper made for it. The constructor sets it up
        /// and get_SolverProperties fills it.
        /// </summary>
        private Dictionary<SolverSettings, SolverSettingsWrapper> createdWrappers = null;
    }
}
