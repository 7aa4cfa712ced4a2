// Stand-in for the host's type library DSObjectTypes: the enums of the host's analysis objects.
using System;

namespace Melmedex.Common.Interop.DSObjectTypes
{
    /// <summary>
    /// Enums for analysis settings: DSPhysicsType gives each physics its own bit so that values can
    /// be combined, and the other enums number their members from zero.
    /// </summary>
    [Flags]
    public enum DSPhysicsType
    {
        DSStructuralType = 1,
        DSThermalType = 2,
        DSMagneticType = 4,
        DSElectricType = 8,
        DSAcousticType = 16,
        DSFluidType = 32
    }

    public enum DSSimulationType
    {
        DSStaticStructuralType,
        DSTransientStructuralType,
        DSHarmonicResponseType,
        DSModalType,
        DSLinearBucklingType,
        DSSteadyStateThermalType,
        DSHarmonicAcousticsType,
        DSResponseSpectrumType,
        DSRandomVibrationType,
        DSTransientThermalType
    }

    public enum DSAutoTimeSteppingType
    {
        DS_AUTO_TIME_STEPPING_On,
        DS_AUTO_TIME_STEPPING_Off,
        DS_AUTO_TIME_STEPPING_UNDEFINED
    }

    public enum DSTimePointsOptions
    {
        DSTimePointOptionAtCoupling,
        DSTimePointOptionEqualInterval,
        DSTimePointOptionSteps
    }

    public enum DSConvergenceToleranceType
    {
        DSCTolerance_High,
        DSCTolerance_Medium,
        DSCTolerance_Low
    }

    public enum DSMBDTimeIntegrationType
    {
        DS_MBD_TIME_INTEGRATION_TYPE_FIRST_ORDER,
        DS_MBD_TIME_INTEGRATION_TYPE_SECOND_ORDER
    }

    public enum DSMBDStabilizationType
    {
        DS_MBD_STABILIZATION_TYPE_High,
        DS_MBD_STABILIZATION_TYPE_Low,
        DS_MBD_STABILIZATION_TYPE_OFF
    }
}
