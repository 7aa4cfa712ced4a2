// Stand-in for the mapping-interpolator proxy (Melmedex.SolverManager.Proxies.MappingInterpolator):
// its options, its mapping and validation settings with plain defaults, and the unit converter
// that works in the host's unit system once the host hands it in.
using System;
using System.Collections.Generic;

using Melmedex.Common.Interop.AnsCoreObjects;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Units;
using Melmedex.SolverManager.ServerLib;

namespace Melmedex.SolverManager.Proxies.MappingInterpolator
{
    /// <summary>
    /// Declares the option enumerations and settings types for a mapping interpolator, with plain
    /// defaults set in constructors and read back through typed properties, some without setters.
    /// UnitConvertHelper converts values to DS_SOLV_MKS and back to a unit system whose name is
    /// handed in as a string through InterpolatorSettings.DSUnited; until then IsInitialized is
    /// false, while Angle and Celsius Temperature units are picked directly. Setting
    /// VariableUnitQuantity gives that quantity's unit to every quantity member with no quantity
    /// name, keeping its number, whereas Resume only restores the name from a saved
    /// "VariableUnitQuantity=" line. DefineBound adds members of that kind holding NaN, which
    /// IsUndefined reports as unset.
    /// </summary>
    public enum OnOffType { On, Off }

    public enum AlgorithmType { PointCloud, Volumetric, Surface, GeneralizedGradientInterpolation, Kriging }

    public enum kOutType { ClosesElement, Extended, Zero }

    public enum ToleranceKeyType { ElementSize, ProjectionTolerance }

    public enum KrigingCorrFuncType { Pow02, Pow04, Pow06, Pow08, Pow12, Pow16, Pow24, Undefined }

    public enum KrigingPolynomType { Constant, Linear, Quadratic, Cubic, Undefined }

    public enum GeometryType { Surface, Volume, Adaptive, Regular }

    public enum InterpolationType { Global, Local, BoundingBox, TrueShape }

    public enum MethodType { Complex, Wrapped, Simple, Adaptive, Generalized, Normal }

    [Flags]
    public enum AlgorithmFilters
    {
        None = 0, Faces = 1, Lines = 1 << 1, Nodes = 1 << 2, Temperature = 1 << 3, Pressure = 1 << 4,
        OutwardHeatRateDensity = 1 << 5, InwardHeatRateDensity = 1 << 6, TotalTemperature = 1 << 7,
        HeatFlowRate = 1 << 8, Vectors = 1 << 9, ShearStress = 1 << 10, ElasticStrain = 1 << 11,
        DisplacementState = 1 << 12, StateVariables = 1 << 13, Force = 1 << 14, BucketSurfaceVectors = 1 << 15,
        AngularForce = 1 << 16, DisplacementElasticStrain = 1 << 17, ForceDensity = 1 << 18, RotationCenter = 1 << 19
    }

    public enum TransferVariableType
    {
        Undefined, Composite, CTE_Secant, Displacement, Heat, Pressure, Strain, Stress, SwellStrain_Secant,
        SwellStrain_TangentCrossIntegration, Temperature, BucketVolumeVariable,
        UserVariable1, UserVariable2, UserVariable3, UserVariable4, UserVariable5, UserVariable6
    }

    public enum VariableData { Discrete, Lagrange, Nodal, Undefined }

    public enum ThicknessData { Linear, Quadratic, Cubic, Undefined }

    [Flags]
    public enum MeshData
    {
        None = 0, Faces = 1, Nodes = 2, Elements = 4, Vertices = 8, Bulk = 16, HeatRateDensity = 32, Thickness = 64, Temperature = 128
    }

    public enum TopologyType { Hex, Pyr, Tet, Wedge, Undefined }

    public enum MappingControl { User, Program }

    public enum WeightingType { Cubic, Quadratic, Quartic, Type_1Divr, Type_1Divr2, Type_1Divr3, Type_1Divr4, Undefined }

    public enum OutsideOptionType { AbsoluteEstimate, ProportionalEstimate, ExactValue, None }

    public enum RigidBodyTransformationType { None, CoordinateSystemAlignment }

    public enum MappingValidationType { Absolute, DBA, Relative, SourceValue, Parameters }

    public enum DisplayOptions { Off, Warning, Average, Maximum, OffAverage, OffMaximum, Isoline }

    public enum ValidationOutputType { Absolute, SourceValue, Relative }

    public enum IsolineLineTypes { Line, Band }

    public enum IsolineLineThicknessTypes { Thin, Thick, Shaded }

    public class MappingOptions
    {
        public MappingOptions()
        {
            Geometry = GeometryType.Surface;
            Type = InterpolationType.Global;
            Method = MethodType.Complex;
        }

        public GeometryType Geometry { get; set; }
        public InterpolationType Type { get; set; }
        public MethodType Method { get; set; }
    }

    /// <summary>
    /// Converts between the solver's DS_SOLV_MKS and the host's unit system once the host has
    /// handed that in; here the host's units are the name of its unit system.
    /// </summary>
    public class UnitConvertHelper : IUnitConvertHelper
    {
        private string unitSystem;

        internal object HostUnits
        {
            set { unitSystem = value as string; }
        }

        public bool IsInitialized
        {
            get { return !string.IsNullOrEmpty(unitSystem); }
        }

        public Quantity UnitConvertToMKS(double dValue, string quantityName, bool angleInDegree, bool metricTemperatureInCelsius)
        {
            return new Quantity(dValue, HostUnit(quantityName, angleInDegree, metricTemperatureInCelsius)).ConvertToUnitSystem("DS_SOLV_MKS", quantityName);
        }

        public Quantity UnitConvertToUserDefined(Quantity value, string quantityName, bool angleInDegree, bool metricTemperatureInCelsius)
        {
            string unit = HostUnit(quantityName, angleInDegree, metricTemperatureInCelsius);
            return new Quantity(UnitsManager.Convert(value.Value, value.Unit, unit, quantityName), unit);
        }

        private string HostUnit(string quantityName, bool angleInDegree, bool metricTemperatureInCelsius)
        {
            if (quantityName == "Angle")
            {
                return angleInDegree ? "°" : "rad";
            }
            if (quantityName == "Temperature" && metricTemperatureInCelsius)
            {
                return "°C";
            }
            return UnitsManager.GetQuantityUnitForUnitSystem(unitSystem, quantityName);
        }
    }

    /// <summary>
    /// What the mapping and the validation settings share: the unit converter, the quantity of
    /// the variable, whose unit the quantity settings with no quantity of their own take, and the
    /// marker of an unset value, NaN.
    /// </summary>
    public abstract class InterpolatorSettings : SolverSettings
    {
        private string variableUnitQuantity = "Dimensionless";

        protected InterpolatorSettings()
        {
            UnitConvertHelper = new UnitConvertHelper();
        }

        public UnitConvertHelper UnitConvertHelper { get; private set; }

        public object DSUnited
        {
            set { UnitConvertHelper.HostUnits = value; }
        }

        public string VariableUnitQuantity
        {
            get { return variableUnitQuantity; }
            set
            {
                variableUnitQuantity = value;
                string unit = CreateQuantity(0.0, value).Unit;
                foreach (KeyValuePair<string, DataSpec> member in ((StructSpec)TypeSpec).GetMembers())
                {
                    QuantitySpec spec = member.Value as QuantitySpec;
                    if (spec != null && string.IsNullOrEmpty(spec.QuantityName))
                    {
                        SetProperty(member.Key, new Quantity(((Quantity)GetProperty(member.Key)).Value, unit));
                    }
                }
            }
        }

        /// <summary>
        /// Adds the variable's quantity to the settings' text.
        /// </summary>
        public override string Save()
        {
            return base.Save() + "VariableUnitQuantity=" + variableUnitQuantity + "\n";
        }

        public override void Resume(string text)
        {
            base.Resume(text);
            foreach (string line in text.Split('\n'))
            {
                if (line.StartsWith("VariableUnitQuantity="))
                {
                    variableUnitQuantity = line.Substring(21);
                }
            }
        }

        public bool IsUndefined(double value)
        {
            return double.IsNaN(value);
        }

        /// <summary>
        /// Bounds that follow the variable's quantity, unset to begin with.
        /// </summary>
        protected void DefineBound(string name, string group)
        {
            Define(name, group, CreateQuantity(double.NaN, variableUnitQuantity), "");
        }
    }

    public class MappingSettings : InterpolatorSettings
    {
        private string[] uvNamedSelections = new string[0];
        private IAnsDoubleColl dynamicAngles;
        private IAnsDoubleColl dynamicTransforms;

        public MappingSettings()
        {
            Define("Algorithm", "Algorithm", AlgorithmType.PointCloud);
            Define("Limit", "Algorithm", 20);
            Define("KOut", "Algorithm", kOutType.ClosesElement);
            Define("Pinball", "Algorithm", CreateQuantity(0.0, "Length"), "Length");
            Define("NumOutsidePoints", "Algorithm", 0);
            Define("Scale", "Algorithm", 1);
            Define("EdgeTolerance", "Algorithm", 0.1);
            Define("ToleranceKey", "Algorithm", ToleranceKeyType.ElementSize);
            Define("NormalDistanceCheck", "Algorithm", OnOffType.Off);
            Define("ValueTolerance", "Algorithm", 0.1);
            Define("BucketToleranceCheck", "Algorithm", OnOffType.Off);
            Define("BucketToleranceKey", "Algorithm", ToleranceKeyType.ElementSize);
            Define("UseRelativeBucketTolerance", "Algorithm", true);
            Define("BucketToleranceValue", "Algorithm", CreateQuantity(5.0, "Dimensionless"), "Dimensionless");
            Define("ThicknessToleranceFactor", "Algorithm", 100.0);
            Define("PixelResolution", "Algorithm", 100);
            Define("SeparationFactor", "Algorithm", 1.0);
            Define("KrigingCorrFunc", "Algorithm", KrigingCorrFuncType.Pow02);
            Define("KrigingPolynom", "Algorithm", KrigingPolynomType.Constant);
            Define("AdaptiveTolerance", "Algorithm", 5.0);
            Define("Geometry", "Algorithm", GeometryType.Regular);
            Define("Mapping", "Algorithm", InterpolationType.TrueShape);
            Define("Method", "Algorithm", MethodType.Normal);
            Define("Filter", "Algorithm", AlgorithmFilters.None);
            Define("VariableType", "Algorithm", TransferVariableType.Undefined);
            Define("SrcDim", "Mesh", 3);
            Define("TarDim", "Mesh", 3);
            Define("SourceVariableData", "Mesh", VariableData.Nodal);
            Define("TargetVariableData", "Mesh", VariableData.Nodal);
            Define("SourceLayeredVariableData", "Mesh", false);
            Define("SourceThicknessData", "Mesh", ThicknessData.Undefined);
            Define("TargetThicknessData", "Mesh", ThicknessData.Undefined);
            Define("SourceMesh", "Mesh", MeshData.None);
            Define("TargetMesh", "Mesh", MeshData.None);
            Define("SourceTopology", "Mesh", TopologyType.Undefined);
            Define("TargetTopology", "Mesh", TopologyType.Undefined);
            Define("Control", "Weighting", MappingControl.Program);
            Define("WeightingCalculation", "Weighting", WeightingType.Type_1Divr);
            Define("ProgramControlledWeightingCalculation", "Weighting", WeightingType.Type_1Divr2, SpecAccess.Output);
            Define("OutsideOption", "Outside", OutsideOptionType.None);
            Define("OutsideDistanceCheck", "Outside", OnOffType.Off);
            Define("MaxOutsideDistance", "Outside", CreateQuantity(0.0, "Length"), "Length");
            Define("BoundingBoxTolerance", "Outside", CreateQuantity(0.0, "Length"), "Length");
            Define("Projection", "Outside", 0);
            Define("GenerateSelectionForMappedNodes", "Outside", OnOffType.Off);
            Define("GenerateSelectionForUnmappedNodes", "Outside", OnOffType.Off);
            Define("GenerateSelectionForOutsideNodes", "Outside", OnOffType.Off);
            Define("MappedNamedSelection", "Outside", "Mapped Nodes");
            Define("UnmappedNamedSelection", "Outside", "Unmapped Nodes");
            Define("OutsideNamedSelection", "Outside", "Outside Nodes");
            Define("DisplayNodeIds", "Display", OnOffType.Off);
            Define("DisplayInternalPoints", "Display", OnOffType.Off);
            Define("DisplayProjectionPlane", "Display", OnOffType.Off);
            Define("DisplaySourcePoints", "Display", OnOffType.Off);
            Define("LegendRange", "Display", OnOffType.Off);
            foreach (string name in new[] { "LegendMaximum", "LegendMinimum", "SourceMaximum", "SourceMinimum" })
            {
                DefineBound(name, "Display");
            }
            Define("RigidBodyTransformationType", "RigidBodyTransformation", RigidBodyTransformationType.None);
            Define("RigidTransformSourceCoordinateSystemId", "RigidBodyTransformation", 0);
            Define("RigidTransformTargetCoordinateSystemId", "RigidBodyTransformation", 0);
            Define("ShellThicknessFactor", "UVMapping", 1.0);
            Define("UVSourceCoordinateSystem", "UVMapping", 0);
            Define("UVTargetCoordinateSystem", "UVMapping", 0);
            Define("UVAutomaticSourceAlignment", "UVMapping", OnOffType.On);
            Define("UVAutomaticTargetAlignment", "UVMapping", OnOffType.On);
            foreach (string name in new[] { "FrontBottom", "RearBottom", "RearTop", "FrontTop" })
            {
                Define("Source" + name, "UVMapping", 0);
                Define("Target" + name, "UVMapping", 0);
            }
            Define("VolumeFractionOutputFile", "VolumeFraction", "");
        }

        public AlgorithmType Algorithm { get { return Get<AlgorithmType>(); } set { Set(value); } }
        public int Limit { get { return Get<int>(); } set { Set(value); } }
        public kOutType KOut { get { return Get<kOutType>(); } set { Set(value); } }
        public Quantity Pinball { get { return Get<Quantity>(); } set { Set(value); } }
        public int NumOutsidePoints { get { return Get<int>(); } set { Set(value); } }
        public int Scale { get { return Get<int>(); } set { Set(value); } }
        public double EdgeTolerance { get { return Get<double>(); } set { Set(value); } }
        public ToleranceKeyType ToleranceKey { get { return Get<ToleranceKeyType>(); } set { Set(value); } }
        public OnOffType NormalDistanceCheck { get { return Get<OnOffType>(); } set { Set(value); } }
        public double ValueTolerance { get { return Get<double>(); } set { Set(value); } }
        public OnOffType BucketToleranceCheck { get { return Get<OnOffType>(); } set { Set(value); } }
        public ToleranceKeyType BucketToleranceKey { get { return Get<ToleranceKeyType>(); } set { Set(value); } }
        public bool UseRelativeBucketTolerance { get { return Get<bool>(); } set { Set(value); } }
        public Quantity BucketToleranceValue { get { return Get<Quantity>(); } set { Set(value); } }
        public double ThicknessToleranceFactor { get { return Get<double>(); } set { Set(value); } }
        public int PixelResolution { get { return Get<int>(); } set { Set(value); } }
        public double SeparationFactor { get { return Get<double>(); } set { Set(value); } }
        public KrigingCorrFuncType KrigingCorrFunc { get { return Get<KrigingCorrFuncType>(); } set { Set(value); } }
        public KrigingPolynomType KrigingPolynom { get { return Get<KrigingPolynomType>(); } set { Set(value); } }
        public double AdaptiveTolerance { get { return Get<double>(); } set { Set(value); } }
        public GeometryType Geometry { get { return Get<GeometryType>(); } set { Set(value); } }
        public InterpolationType Mapping { get { return Get<InterpolationType>(); } set { Set(value); } }
        public MethodType Method { get { return Get<MethodType>(); } set { Set(value); } }
        public AlgorithmFilters Filter { get { return Get<AlgorithmFilters>(); } set { Set(value); } }
        public TransferVariableType VariableType { get { return Get<TransferVariableType>(); } set { Set(value); } }
        public int SrcDim { get { return Get<int>(); } set { Set(value); } }
        public int TarDim { get { return Get<int>(); } set { Set(value); } }
        public VariableData SourceVariableData { get { return Get<VariableData>(); } set { Set(value); } }
        public VariableData TargetVariableData { get { return Get<VariableData>(); } set { Set(value); } }
        public bool SourceLayeredVariableData { get { return Get<bool>(); } set { Set(value); } }
        public ThicknessData SourceThicknessData { get { return Get<ThicknessData>(); } set { Set(value); } }
        public ThicknessData TargetThicknessData { get { return Get<ThicknessData>(); } set { Set(value); } }
        public MeshData SourceMesh { get { return Get<MeshData>(); } set { Set(value); } }
        public MeshData TargetMesh { get { return Get<MeshData>(); } set { Set(value); } }
        public TopologyType SourceTopology { get { return Get<TopologyType>(); } set { Set(value); } }
        public TopologyType TargetTopology { get { return Get<TopologyType>(); } set { Set(value); } }
        public MappingControl Control { get { return Get<MappingControl>(); } set { Set(value); } }
        public WeightingType WeightingCalculation { get { return Get<WeightingType>(); } set { Set(value); } }
        public WeightingType ProgramControlledWeightingCalculation { get { return Get<WeightingType>(); } }
        public OutsideOptionType OutsideOption { get { return Get<OutsideOptionType>(); } set { Set(value); } }
        public OnOffType OutsideDistanceCheck { get { return Get<OnOffType>(); } }
        public Quantity MaxOutsideDistance { get { return Get<Quantity>(); } }
        public Quantity BoundingBoxTolerance { get { return Get<Quantity>(); } }
        public int Projection { get { return Get<int>(); } set { Set(value); } }
        public OnOffType GenerateSelectionForMappedNodes { get { return Get<OnOffType>(); } }
        public OnOffType GenerateSelectionForUnmappedNodes { get { return Get<OnOffType>(); } }
        public OnOffType GenerateSelectionForOutsideNodes { get { return Get<OnOffType>(); } }
        public string MappedNamedSelection { get { return Get<string>(); } }
        public string UnmappedNamedSelection { get { return Get<string>(); } }
        public string OutsideNamedSelection { get { return Get<string>(); } }
        public OnOffType DisplayNodeIds { get { return Get<OnOffType>(); } }
        public OnOffType DisplayInternalPoints { get { return Get<OnOffType>(); } }
        public OnOffType DisplayProjectionPlane { get { return Get<OnOffType>(); } }
        public OnOffType DisplaySourcePoints { get { return Get<OnOffType>(); } }
        public OnOffType LegendRange { get { return Get<OnOffType>(); } set { Set(value); } }
        public Quantity LegendMaximum { get { return Get<Quantity>(); } }
        public Quantity LegendMinimum { get { return Get<Quantity>(); } }
        public Quantity SourceMaximum { get { return Get<Quantity>(); } }
        public Quantity SourceMinimum { get { return Get<Quantity>(); } }
        public RigidBodyTransformationType RigidBodyTransformationType { get { return Get<RigidBodyTransformationType>(); } set { Set(value); } }
        public int RigidTransformSourceCoordinateSystemId { get { return Get<int>(); } set { Set(value); } }
        public int RigidTransformTargetCoordinateSystemId { get { return Get<int>(); } set { Set(value); } }
        public double ShellThicknessFactor { get { return Get<double>(); } set { Set(value); } }
        public int UVSourceCoordinateSystem { get { return Get<int>(); } }
        public int UVTargetCoordinateSystem { get { return Get<int>(); } }
        public OnOffType UVAutomaticSourceAlignment { get { return Get<OnOffType>(); } }
        public OnOffType UVAutomaticTargetAlignment { get { return Get<OnOffType>(); } }
        public int SourceFrontBottom { get { return Get<int>(); } set { Set(value); } }
        public int SourceRearBottom { get { return Get<int>(); } set { Set(value); } }
        public int SourceRearTop { get { return Get<int>(); } set { Set(value); } }
        public int SourceFrontTop { get { return Get<int>(); } set { Set(value); } }
        public int TargetFrontBottom { get { return Get<int>(); } set { Set(value); } }
        public int TargetRearBottom { get { return Get<int>(); } set { Set(value); } }
        public int TargetRearTop { get { return Get<int>(); } set { Set(value); } }
        public int TargetFrontTop { get { return Get<int>(); } set { Set(value); } }
        public string VolumeFractionOutputFile { get { return Get<string>(); } set { Set(value); } }

        public object CoordinateSystemGroup { get; set; }
        public object SourceCoordinateSystem { get; set; }
        public object TargetCoordinateSystem { get; set; }
        public IAnsBSTRColl VolumeFractionVariableNames { get; set; }
        public IAnsBSTRColl VolumeFractionAuxillaryVariableNames { get; set; }

        public void PutUVNamedSelections(string[] selections)
        {
            uvNamedSelections = selections;
        }

        public string UVNamedSelectionString()
        {
            return string.Join(",", uvNamedSelections);
        }

        public void PutDynamicCSYSDataForCoordSysAlignment(IAnsDoubleColl angles, IAnsDoubleColl transforms)
        {
            dynamicAngles = angles;
            dynamicTransforms = transforms;
        }

        public void GetDynamicCSYSData(out IAnsDoubleColl angles, out IAnsDoubleColl transforms)
        {
            angles = dynamicAngles;
            transforms = dynamicTransforms;
        }
    }

    public class MappingValidationSettings : InterpolatorSettings
    {
        public MappingValidationSettings()
        {
            Define("MapValidationType", "Validation", MappingValidationType.Absolute);
            Define("Id", "Validation", 0);
            Define("Display", "Validation", DisplayOptions.Off);
            Define("OutputType", "Validation", ValidationOutputType.Absolute);
            Define("VariableType", "Validation", SolverDataType.Undefined);
            Define("Maximum", "Validation", 0.0);
            Define("Minimum", "Validation", 0.0);
            Define("NumberOfItems", "Validation", 10);
            Define("Scale", "Validation", 1.0, SpecAccess.Output);
            Define("PercentError", "Validation", 10.0);
            Define("SourceMesh", "Validation", MeshData.None);
            Define("TargetMesh", "Validation", MeshData.None);
            Define("LegendDivisions", "Display", 10);
            Define("NumPoints", "Display", 100);
            Define("DisplayInParent", "Display", OnOffType.Off);
            Define("DisplayMaximumRelative", "Display", 0.0);
            Define("DisplayMinimumRelative", "Display", 0.0);
            Define("IsolineLineType", "Display", IsolineLineTypes.Line);
            Define("IsolineLineThickness", "Display", IsolineLineThicknessTypes.Thin);
            foreach (string name in new[] { "MaximumAbsolute", "MinimumAbsolute", "MaximumSourceValue", "MinimumSourceValue",
                "DisplayMaximumAbsolute", "DisplayMinimumAbsolute", "DisplayMaximumSourceValue", "DisplayMinimumSourceValue" })
            {
                DefineBound(name, name.StartsWith("Display") ? "Display" : "Validation");
            }
        }

        public MappingValidationType MapValidationType { get { return Get<MappingValidationType>(); } set { Set(value); } }
        public int Id { get { return Get<int>(); } set { Set(value); } }
        public DisplayOptions Display { get { return Get<DisplayOptions>(); } set { Set(value); } }
        public ValidationOutputType OutputType { get { return Get<ValidationOutputType>(); } set { Set(value); } }
        public SolverDataType VariableType { get { return Get<SolverDataType>(); } set { Set(value); } }
        public double Maximum { get { return Get<double>(); } set { Set(value); } }
        public double Minimum { get { return Get<double>(); } set { Set(value); } }
        public int NumberOfItems { get { return Get<int>(); } set { Set(value); } }
        public double Scale { get { return Get<double>(); } }
        public double PercentError { get { return Get<double>(); } set { Set(value); } }
        public MeshData SourceMesh { get { return Get<MeshData>(); } set { Set(value); } }
        public MeshData TargetMesh { get { return Get<MeshData>(); } set { Set(value); } }
        public int LegendDivisions { get { return Get<int>(); } set { Set(value); } }
        public int NumPoints { get { return Get<int>(); } set { Set(value); } }
        public OnOffType DisplayInParent { get { return Get<OnOffType>(); } }
        public double DisplayMaximumRelative { get { return Get<double>(); } set { Set(value); } }
        public double DisplayMinimumRelative { get { return Get<double>(); } set { Set(value); } }
        public IsolineLineTypes IsolineLineType { get { return Get<IsolineLineTypes>(); } set { Set(value); } }
        public IsolineLineThicknessTypes IsolineLineThickness { get { return Get<IsolineLineThicknessTypes>(); } set { Set(value); } }
        public Quantity MaximumAbsolute { get { return Get<Quantity>(); } }
        public Quantity MinimumAbsolute { get { return Get<Quantity>(); } }
        public Quantity MaximumSourceValue { get { return Get<Quantity>(); } }
        public Quantity MinimumSourceValue { get { return Get<Quantity>(); } }
        public Quantity DisplayMaximumAbsolute { get { return Get<Quantity>(); } }
        public Quantity DisplayMinimumAbsolute { get { return Get<Quantity>(); } }
        public Quantity DisplayMaximumSourceValue { get { return Get<Quantity>(); } }
        public Quantity DisplayMinimumSourceValue { get { return Get<Quantity>(); } }

        public object ParentSettings { get; set; }
    }
}
