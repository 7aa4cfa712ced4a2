// Stand-in for the host's type library SolutionManagerItfs: the interfaces the host reaches the
// solution manager and the solver settings through.
using Melmedex.Common.Interop.AnsCoreObjects;
using Melmedex.Common.Interop.DSObjectTypes;
using Melmedex.Common.Interop.WBUnitTypes;

namespace Melmedex.Common.Interop.SolutionManagerItfs
{
    /// <summary>
    /// Interfaces for the solution manager and its settings. They cover loading and running a
    /// solver by name, job control keyed by the string Run returns, and solver lists and properties
    /// for each physics and analysis. They also cover property access, time steps and change
    /// events.
    /// </summary>
    public interface IAnsSolutionManager
    {
        int Load(string solver, string caerepfile);
        int LoadSolver(string solverProxyName, object pISolver, string caeRepPath);
        string GetMaterialDataRepresentation(string solverProxyName, object inputObject, IAnsVARIANTColl inputSettings);
        string Run(string solver, bool isPortal, string portalSelection, string name);
        void Terminate();
        string GetJobStatus(string sessionDescriptor);
        void CancelJob(string sessionDescriptor);
        void ReleaseJob(string sessionDescriptor);
        void InterruptJob(string sessionDescriptor);
        void DownloadJob(string sessionDescriptor);
        object get_Solvers(DSPhysicsType physicsType, DSSimulationType analysisType);
        object get_SolverProperties(string solver, DSPhysicsType physicsType, DSSimulationType analysisType);
    }

    public interface IAnsMetaAttributes
    {
        string GetValue(string key);
        IAnsBSTRColl Keys { get; }
        IAnsBSTRColl Values { get; }
    }

    public interface IAnsMetaProperty
    {
        object Attributes { get; }
        string Name { get; }
        int Priority { get; }
        string Category { get; }
    }

    public interface IAnsProvideProperties
    {
        object GetProperty(string propertyName);
        object GetPropertyNames();
        void SetProperty(string propertyName, object val);
        void SetQuantityProperty(string propertyName, double val, WBUnitSystemType iVal);
    }

    public interface IAnsTimeSteps
    {
        int Count { get; set; }
        double get_EndTime(int iVal);
        void set_EndTime(int iVal, double pVal);
        int Current { get; set; }
        int RestartFromSubStep { get; set; }
        int AddStep(double dVal);
    }

    public interface IAnsSettingsEvents
    {
        IAnsDelegate ValueChanged { get; }
    }

    public interface IAnsSettingsMessageEvents
    {
        IAnsDelegate MessageRaised { get; }
    }

    public interface IAnsPersistence
    {
    }

    public interface IPropertyLookup
    {
    }
}
