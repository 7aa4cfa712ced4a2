// Stand-in for the host's type library DSObjectsAuto: the host's analysis settings, which the
// host fills and hands to MigrateToProxy.
using Melmedex.Common.Interop.DSObjectTypes;

namespace Melmedex.Common.Interop.DSObjectsAuto
{
    /// <summary>
    /// Analysis settings read through IDSAnalysisSettings. The class keeps each value in a settable
    /// property and counts steps by the length of StepEndTimes. GetStepEndTime takes a 1-based
    /// step, so step 1 reads element 0, and step 0 or a step past the count falls out of range.
    /// </summary>
    public interface IDSAnalysisSettings
    {
        double MBDStabilAlpha { get; }
        double MBDStabilBeta { get; }
        double EnergyAccuracyToleranceValue { get; }
        double RelativeAssemblyToleranceValue { get; }
        double InitialTimeStep { get; }
        double MaximumTimeStep { get; }
        double MinimumTimeStep { get; }
        double TimeStep { get; }
        DSAutoTimeSteppingType UseAutoTimeStepping { get; }
        DSTimePointsOptions CalculateResultsAtTimePoints { get; }
        DSConvergenceToleranceType EnergyAccuracyTolerance { get; }
        DSConvergenceToleranceType RelativeAssemblyTolerance { get; }
        DSMBDTimeIntegrationType MBDTimeIntegrationType { get; }
        DSMBDStabilizationType UseStabilization { get; }
        uint NumberOfEqaullySpacedResults { get; }
        uint NumberOfSteps { get; }
        double GetStepEndTime(uint step);
    }

    /// <summary>
    /// The host's analysis settings object; step end times are read by 1-based step.
    /// </summary>
    public class DSAnalysisSettings : IDSAnalysisSettings
    {
        public double MBDStabilAlpha { get; set; }
        public double MBDStabilBeta { get; set; }
        public double EnergyAccuracyToleranceValue { get; set; }
        public double RelativeAssemblyToleranceValue { get; set; }
        public double InitialTimeStep { get; set; }
        public double MaximumTimeStep { get; set; }
        public double MinimumTimeStep { get; set; }
        public double TimeStep { get; set; }
        public DSAutoTimeSteppingType UseAutoTimeStepping { get; set; }
        public DSTimePointsOptions CalculateResultsAtTimePoints { get; set; }
        public DSConvergenceToleranceType EnergyAccuracyTolerance { get; set; }
        public DSConvergenceToleranceType RelativeAssemblyTolerance { get; set; }
        public DSMBDTimeIntegrationType MBDTimeIntegrationType { get; set; }
        public DSMBDStabilizationType UseStabilization { get; set; }
        public uint NumberOfEqaullySpacedResults { get; set; }
        public double[] StepEndTimes { get; set; } = new double[0];

        public uint NumberOfSteps
        {
            get { return (uint)StepEndTimes.Length; }
        }

        public double GetStepEndTime(uint step)
        {
            return StepEndTimes[step - 1];
        }
    }
}
