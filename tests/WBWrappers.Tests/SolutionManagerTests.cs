/*
 * Tests the solution manager's solver-level services: which solvers serve a physics and analysis
 * pair, default and supported property metadata, loading inputs, job status changes, material data
 * text, and migrating host analysis settings into MBD proxy settings. Tests that need an input
 * file create a temporary one and delete it at the end. HostSettings gives each host field a
 * distinct value, so every migrated proxy field can be matched to its source. The migration tests
 * compare against those values or against Save text taken before migrating. Names turns the
 * one-based string collections the manager returns into lists, and SettingsTests uses it too.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

using Ans.Common.Utilities;
using Melmedex.Common.Interop.DSObjectsAuto;
using Melmedex.Common.Interop.SolutionManagerItfs;
using Melmedex.SolverManager.Proxies.MBD;

using Melmedex.Common.Interop.AnsCoreObjects;
using Melmedex.Common.Interop.DSObjectTypes;
using Melmedex.Core.Units;
using Melmedex.SolverManager.ServerLib;
using Melmedex.SolverManager.WBWrappers;
using Xunit;

// The solver manager is one per process, so the tests take it in turn.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WBWrappers.Tests
{
    public class SolutionManagerTests
    {
        private AnsSolutionManager manager = new AnsSolutionManager();

        /// <summary>
        /// Reads the collection, passed as object, through IAnsBSTRColl's one-based indexer into a
        /// list, and an empty collection gives an empty list.
        /// </summary>
        internal static List<string> Names(object collection)
        {
            IAnsBSTRColl names = (IAnsBSTRColl)collection;
            List<string> result = new List<string>();
            for (uint i = 1; i <= names.Count; ++i)
            {
                result.Add(names[i]);
            }
            return result;
        }

        [Fact]
        public void SolversAreThoseWhoseCapabilitiesSupportTheAnalysis()
        {
            // MBD comes before MappingInterpolator. Steady-state thermal is served by
            // MappingInterpolator alone, and harmonic acoustics by neither.
            Assert.Equal(new[] { "MBD", "MappingInterpolator" }, Names(manager.get_Solvers(DSPhysicsType.DSStructuralType, DSSimulationType.DSTransientStructuralType)));
            Assert.Equal(new[] { "MappingInterpolator" }, Names(manager.get_Solvers(DSPhysicsType.DSThermalType, DSSimulationType.DSSteadyStateThermalType)));
            Assert.Empty(Names(manager.get_Solvers(DSPhysicsType.DSAcousticType, DSSimulationType.DSHarmonicAcousticsType)));
        }

        [Fact]
        public void UnlistedTypesGiveAnEmptyCollection()
        {
            // A combined Structural|Thermal flag matches no solver, and an undefined analysis
            // value also gives an empty collection instead of an error.
            Assert.Empty(Names(manager.get_Solvers(DSPhysicsType.DSStructuralType | DSPhysicsType.DSThermalType, DSSimulationType.DSTransientStructuralType)));
            Assert.Empty(Names(manager.get_Solvers(DSPhysicsType.DSStructuralType, (DSSimulationType)99)));
        }
        private SolverSettingsWrapper Mbd()
        {
            return (SolverSettingsWrapper)manager.get_SolverProperties("MBD", DSPhysicsType.DSStructuralType, DSSimulationType.DSTransientStructuralType);
        }

        [Fact]
        public void ProxyDefaultsHoldTheInitialDataUnderRoot()
        {
            // The defaults come back as XML text with a root element holding one child per initial
            // value, and quantities are written with their unit, as "0.01 s".
            XElement root = XDocument.Parse(manager.get_ProxyDefaults("MBD")).Root;
            Assert.Equal("root", root.Name.LocalName);
            Assert.Equal("1", root.Element("NumberOfSteps").Value);
            Assert.Equal("0.01 s", root.Element("TimeStep").Value);
            // MappingInterpolator has an empty root, and an unknown solver gives an empty string
            // instead of XML.
            Assert.Empty(XDocument.Parse(manager.get_ProxyDefaults("MappingInterpolator")).Root.Elements());
            Assert.Equal("", manager.get_ProxyDefaults("Unknown"));
        }

        [Fact]
        public void SupportedPropertiesEnumerateTheCategory()
        {
            // The enumerator yields exactly two OutputControls properties, with the second's
            // priority one above the first.
            IAnsEnumerator properties = manager.GetSupportedProperties("OutputControls", "MBD", DSPhysicsType.DSStructuralType, DSSimulationType.DSTransientStructuralType);
            Assert.True(properties.MoveNext());
            IAnsMetaProperty first = (IAnsMetaProperty)properties.Current;
            Assert.Equal("CalculateResultsAt", first.Name);
            Assert.Equal("OutputControls", first.Category);
            Assert.True(properties.MoveNext());
            Assert.Equal(first.Priority + 1, ((IAnsMetaProperty)properties.Current).Priority);
            Assert.False(properties.MoveNext());
            // Reset goes back to before the first item, so MoveNext lands on CalculateResultsAt
            // again.
            properties.Reset();
            properties.MoveNext();
            IAnsMetaAttributes attributes = (IAnsMetaAttributes)((IAnsMetaProperty)properties.Current).Attributes;
            Assert.Equal("Calculate Results At", attributes.GetValue("Label"));
            // Keys and Values are parallel collections, so the label's key and its value share an
            // index.
            Assert.Equal(Names(attributes.Keys).IndexOf("Label"), Names(attributes.Values).IndexOf("Calculate Results At"));
            // Unlike get_Solvers, an undefined analysis value here throws KeyNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => manager.GetSupportedProperties("OutputControls", "MBD", DSPhysicsType.DSStructuralType, (DSSimulationType)99));
        }

        [Fact]
        public void LoadAcceptsAKnownSolverAndAnExistingInput()
        {
            // GetTempFileName creates the file, so the input exists when it is loaded.
            string input = Path.GetTempFileName();
            // Both loaders return 0 on success, and an unknown solver or a missing input file
            // gives -1.
            Assert.Equal(0, manager.Load("MBD", input));
            Assert.Equal(0, manager.LoadSolver("MappingInterpolator", new object(), input));
            Assert.Equal(-1, manager.Load("Unknown", input));
            Assert.Equal(-1, manager.LoadSolver("MBD", null, input + ".missing"));
            File.Delete(input);
        }

        [Fact]
        public void JobStatusFollowsTheControlCalls()
        {
            string input = Path.GetTempFileName();
            manager.Load("MBD", input);
            // The job id starts with solver, queue and name joined by slashes. Each control call
            // then sets the status string that GetJobStatus reports.
            string job = manager.Run("MBD", true, "Cluster", "run");
            Assert.StartsWith("MBD/Cluster/run", job);
            Assert.Equal("Running", manager.GetJobStatus(job));
            manager.InterruptJob(job);
            Assert.Equal("Interrupted", manager.GetJobStatus(job));
            manager.DownloadJob(job);
            Assert.Equal("Downloaded", manager.GetJobStatus(job));
            manager.CancelJob(job);
            Assert.Equal("Cancelled", manager.GetJobStatus(job));
            manager.ReleaseJob(job);
            Assert.Equal("Released", manager.GetJobStatus(job));
            // A second Run with the same arguments gets a different id, so an id holds more than
            // those three parts.
            Assert.NotEqual(job, manager.Run("MBD", true, "Cluster", "run"));
            File.Delete(input);
        }

        [Fact]
        public void MaterialDataIsBuiltFromTheMaterialAndEverySetting()
        {
            // Settings form a flat collection of name followed by value, rendered as "(Density,
            // 7850)" after the solver and material.
            AnsVARIANTColl settings = new AnsVARIANTColl();
            settings.Add("Density");
            settings.Add(7850);
            Assert.Equal("MBD material Steel (Density, 7850)", manager.GetMaterialDataRepresentation("MBD", "Steel", settings));
            // In the batch runtime, empty settings give empty parentheses. CurrentRuntime is a
            // static setting, so it is set back to the interactive client right after.
            RuntimeHelper.CurrentRuntime = RuntimeType.Batch;
            Assert.Equal("MBD material Steel ()", manager.GetMaterialDataRepresentation("MBD", "Steel", new AnsVARIANTColl()));
            RuntimeHelper.CurrentRuntime = RuntimeType.InteractiveClient;
            // An unknown solver gives an empty string.
            Assert.Equal("", manager.GetMaterialDataRepresentation("Unknown", "Steel", settings));
        }

        /// <summary>
        /// Every field gets a distinct value, so each migrated property can be traced to its
        /// source.
        /// </summary>
        private static DSAnalysisSettings HostSettings()
        {
            DSAnalysisSettings host = new DSAnalysisSettings();
            host.MBDStabilAlpha = 0.1;
            host.MBDStabilBeta = 0.2;
            host.EnergyAccuracyToleranceValue = 0.03;
            host.RelativeAssemblyToleranceValue = 0.04;
            host.InitialTimeStep = 0.001;
            host.MaximumTimeStep = 0.01;
            host.MinimumTimeStep = 0.0001;
            host.TimeStep = 0.002;
            host.UseAutoTimeStepping = DSAutoTimeSteppingType.DS_AUTO_TIME_STEPPING_Off;
            host.CalculateResultsAtTimePoints = DSTimePointsOptions.DSTimePointOptionEqualInterval;
            host.EnergyAccuracyTolerance = DSConvergenceToleranceType.DSCTolerance_High;
            host.RelativeAssemblyTolerance = DSConvergenceToleranceType.DSCTolerance_Low;
            host.MBDTimeIntegrationType = DSMBDTimeIntegrationType.DS_MBD_TIME_INTEGRATION_TYPE_FIRST_ORDER;
            host.UseStabilization = DSMBDStabilizationType.DS_MBD_STABILIZATION_TYPE_Low;
            host.NumberOfEqaullySpacedResults = 40;
            host.StepEndTimes = new[] { 0.5, 1.5, 3.0 };
            return host;
        }

        [Fact]
        public void MigrateCopiesTheHostAnalysisSettings()
        {
            SolverSettingsWrapper wrapper = Mbd();
            // Migration copies plain numbers directly, sets the time-step quantities, maps each
            // host enum to its proxy counterpart, takes the steps from StepEndTimes and turns on
            // ValidateTimes.
            manager.MigrateToProxy(HostSettings(), wrapper);
            MBDSolverSettings settings = (MBDSolverSettings)wrapper.Settings;
            Assert.Equal(new object[] { 0.1, 0.2, 0.03, 0.04, 40 }, new object[] { settings.Alpha, settings.Beta, settings.EnergyAccuracyToleranceValue, settings.RelativeAssemblyToleranceValue, settings.NumberOfTimePoints });
            // The time steps are quantities, so each is converted to SI time before comparing.
            Assert.Equal(new[] { 0.001, 0.01, 0.0001, 0.002 }, new[] { settings.InitialTimeStep, settings.MaximumTimeStep, settings.MinimumTimeStep, settings.TimeStep }.Select(q => q.ConvertToUnitSystem("SI", "Time").Value));
            Assert.Equal(AutoTimeSteppingType.Off, settings.AutoTimeStepping);
            Assert.Equal(ResultCalculationTimePoints.EquallySpaced, settings.CalculateResultsAt);
            Assert.Equal(ProgramControlType.High, settings.EnergyAccuracyTolerance);
            Assert.Equal(ProgramControlType.Low, settings.RelativeAssemblyTolerance);
            Assert.Equal(TimeIntegrationType.First, settings.TimeIntegrationTypeSetting);
            Assert.Equal(ProgramControlType.Low, settings.UseStabilization);
            IAnsTimeSteps steps = wrapper;
            Assert.Equal(new[] { 0.5, 1.5, 3.0 }, new[] { steps.get_EndTime(1), steps.get_EndTime(2), steps.get_EndTime(3) });
            Assert.Equal(3, steps.Count);
            Assert.True(settings.ValidateTimes);
        }

        [Fact]
        public void MigrateMapsUndefinedAndStepsAndKeepsUnlistedValues()
        {
            SolverSettingsWrapper wrapper = new SolverSettingsWrapper(new MBDSolverSettings());
            MBDSolverSettings settings = (MBDSolverSettings)wrapper.Settings;
            settings.CalculateResultsAt = ResultCalculationTimePoints.EquallySpaced;
            DSAnalysisSettings host = HostSettings();
            // UNDEFINED auto time stepping maps to Off, the Steps option replaces the earlier
            // EquallySpaced with AtCoupling, the unknown tolerance 99 maps to Medium, and no end
            // times give zero steps.
            host.UseAutoTimeStepping = DSAutoTimeSteppingType.DS_AUTO_TIME_STEPPING_UNDEFINED;
            host.CalculateResultsAtTimePoints = DSTimePointsOptions.DSTimePointOptionSteps;
            host.EnergyAccuracyTolerance = (DSConvergenceToleranceType)99;
            host.StepEndTimes = new double[0];
            manager.MigrateToProxy(host, wrapper);
            Assert.Equal(AutoTimeSteppingType.Off, settings.AutoTimeStepping);
            Assert.Equal(ResultCalculationTimePoints.AtCoupling, settings.CalculateResultsAt);
            Assert.Equal(ProgramControlType.Medium, settings.EnergyAccuracyTolerance);
            Assert.Equal(0, settings.NumberOfSteps);
        }

        [Fact]
        public void MigrateLeavesOtherInputsUnchanged()
        {
            SolverSettingsWrapper wrapper = new SolverSettingsWrapper(new MBDSolverSettings());
            // Save text taken before and after shows that a non-host source, a non-wrapper target
            // and a MappingSettingsWrapper target each leave the settings unchanged.
            string before = wrapper.Save();
            manager.MigrateToProxy(new object(), wrapper);
            manager.MigrateToProxy(HostSettings(), new object());
            Assert.Equal(before, wrapper.Save());
            MappingSettingsWrapper mapping = new MappingSettingsWrapper();
            before = mapping.Save();
            manager.MigrateToProxy(HostSettings(), mapping);
            Assert.Equal(before, mapping.Save());
        }
    }
}
