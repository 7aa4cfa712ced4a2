// Stand-in for the host's type library MappingWrapper: the host's side of the mapping
// interpolator, its enums and the interfaces it calls the mapping wrappers through.
using System;

namespace Melmedex.Common.Interop.MappingWrapper
{
    /// <summary>
    /// Enums and interfaces for mapping settings and their validation. IAnsMappingSettings exposes
    /// the algorithm, each algorithm interface holds its own tuning values, and the validation
    /// interfaces hold limits and display options. MappingMeshData is a flags enum whose members
    /// can be combined, with zero meaning none; the other enums number their members from zero.
    /// Several interfaces declare no members.
    /// </summary>
    public enum OnOffType { On, Off }

    public enum MappingAlgorithm { PointCloud, BucketVolume, BucketSurface, GGI, Undefined }

    public enum MappingkOut { ClosesElement, Extended, Undefined }

    public enum MappingToleranceKey { Normal, Parameter }

    public enum MappingKrigingCorrFuncType { Pow02, Pow04, Pow06, Pow08, Pow12, Pow16, Pow24, Undefined }

    public enum MappingKrigingPolynomType { Constant, Linear, Quadratic, Cubic, Undefined }

    public enum MappingGeometryType { ANS_MO_GEO_SURFACE, ANS_MO_GEO_VOLUME, ANS_MO_GEO_DEFAULT, Adaptive2D, Regular2D }

    public enum MappingInterpolationType { ANS_MO_INTERP_GLOBAL, ANS_MO_INTERP_LOCAL, ANS_MO_INTERP_DEFAULT, BoundingBox, TrueShape }

    public enum MappingMethod { ANS_MO_METHOD_COMPLEX, ANS_MO_METHOD_WRAPPED, ANS_MO_METHOD_SIMPLE, ANS_MO_METHOD_DEFAULT, Adaptive, Generalized, Normal }

    public enum MappingVariableType
    {
        Undefined, HeatTransferCoef, ImportedLoad, Mass, HeatFlux, HeatGeneration, Pressure, Temperature,
        CoordinateSystem, HeatRate, Force, Velocity, Stress, Strain, Angle, Thickness, Null, Unknown,
        Composite, CTE, DisplacementState, Structural, Structural_Transfer, Unspecified,
        UserVariable1, UserVariable2, UserVariable3, UserVariable4, UserVariable5, UserVariable6
    }

    public enum MappingDataType { Discrete, Lagrange, Nodal, Undefined }

    public enum MappingMeshType { SourceMesh, TargetMesh }

    [Flags]
    public enum MappingMeshData
    {
        MappingMeshDataNone = 0,
        Faces = 1,
        Nodes = 2,
        Elements = 4,
        Vertices = 8,
        Bulk = 16,
        HeatRateDensity = 32,
        Thickness = 64,
        Temperature = 128
    }

    public enum MappingThicknessType { Linear, Quadratic, Cubic, Undefined }

    public enum MappingTopologyType { Hex, Pyramid, Tetra, Wedge, Undefined }

    public enum MappingControlType { User, Program, Undefined }

    public enum WeightingType { Cubic, Quadratic, Quartic, Type_1divr, Type_1divr2, Type_1divr3, Type_1divr4, Linear }

    public enum MappingOutsideOption { AbsoluteEstimate, ProportionalEstimate, ExactValue, None }

    public enum RigidBodyTransformationType { None, CoordinateSystemAlignment }

    public enum AlignmentNodeType { FrontBottom, RearBottom, RearTop, FrontTop }

    public enum LegendRangeType { UserDefined, Variable }

    public enum MappingValidationType { Absolute, DBA, Relative, SourceValue, None }

    public enum MappingValidationDisplayOption { Off, Warning, Average, Maximum, OffAverage, OffMaximum, Isolines }

    public enum MappingValidationOutputType { Absolute, Fraction }

    public enum MappingIsolineTypes { Line, Band }

    public enum MappingIsolineThicknessTypes { Thin, Thick, Shaded }

    public interface IAnsMappingOptions
    {
    }

    public interface IAnsMappingSettings
    {
        MappingAlgorithm Algorithm { get; set; }
    }

    public interface IPointCloud
    {
        int Limit { get; set; }
        MappingkOut OutsideRegionResults { get; set; }
        double Ratio { get; set; }
    }

    public interface IBucketSurface
    {
        int Scale { get; set; }
        double EdgeTolerance { get; set; }
    }

    public interface IBucketVolume
    {
        int Scale { get; set; }
        double EdgeTolerance { get; set; }
    }

    public interface IGGI
    {
        int PixelResolution { get; set; }
        double SeparationFactor { get; set; }
    }

    public interface IKriging
    {
        int Limit { get; set; }
        double AdpativeTolerancePercent { get; set; }
    }

    public interface IUVMapping
    {
    }

    public interface IVolumeFraction
    {
    }

    public interface IAnsMappingValidationSettings
    {
        MappingValidationType ValidationType { get; }
        int Id { get; set; }
        MappingValidationDisplayOption DisplayOption { get; }
        double Maximum { get; set; }
        double Minimum { get; set; }
        int NumberOfItems { get; set; }
        double Scale { get; }
        double PercentError { get; set; }
        MappingValidationOutputType OutputType { get; }
    }

    public interface IAnsDBAValidationSettings
    {
        int LegendDivisions { get; set; }
        object DSUnited { set; }
        IAnsMappingSettings ParentSettings { set; }
        int NumPoints { get; set; }
        bool DisplayInParent { get; }
    }

    public interface IAnsReverseMappingValidationSettings
    {
    }

    public interface IAnsSourceValueValidationSettings
    {
    }
}
