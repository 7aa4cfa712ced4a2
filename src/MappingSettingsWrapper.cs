/*
 * Adapts a MappingSettings object, held by the SolverSettingsWrapper base, to a set of COM-visible
 * mapping interfaces, translating each wrapper-side enum, flag set and percentage into the
 * matching MappingSettings field and back. Every member reaches the data through the private
 * MapSettings cast and the class adds no fields of its own, so several interface members share one
 * field: IPointCloud.Limit and IKriging.Limit both use Limit, and the bucket surface and bucket
 * volume interfaces share Scale and EdgeTolerance. Setters differ on input they do not name: some
 * leave the field as it was, others write an Undefined value. The legend and source range getters
 * convert with VariableUnitQuantity, which the VariableType setter fills, so VariableType or
 * VariableUnitQuantity should be set before those values are read.
 */
using Melmedex.Common.Interop;
using Melmedex.Common.Interop.AnsCoreObjects;
using Melmedex.Common.Interop.MappingWrapper;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.SolverManager.Proxies.MappingInterpolator;
using Melmedex.SolverManager.ServerLib;
using Melmedex.SolverManager.ServerLib.ClientApi;
using Melmedex.SolverManager.ServerLib.Log;
using System;
using System.Linq;
using MappingInterpolator = Melmedex.SolverManager.Proxies.MappingInterpolator;
using MappingWrapper = Melmedex.Common.Interop.MappingWrapper;

namespace Melmedex.SolverManager.WBWrappers
{
    /// <summary>
    /// Exposed to COM through ComVisible. Some interface members are implemented explicitly, such
    /// as IPointCloud.Limit, and callers reach those only through a reference of that interface
    /// type. The public members satisfy every listed interface that declares a matching member.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MappingSettingsWrapper : SolverSettingsWrapper,
        IAnsMappingSettings,
        IPointCloud,
        IBucketSurface,
        IBucketVolume,
        IGGI,
        IKriging,
        IUVMapping,
        IVolumeFraction,
        IUnitConvertHelper
    {
        /// <summary>
        /// Casts the base class's Settings with as, so if Settings holds anything other than a
        /// MappingSettings this yields null and every member below fails with a
        /// NullReferenceException on first use. Both constructors hand the base a MappingSettings.
        /// </summary>
        private MappingSettings MapSettings
        {
            get 
            {
                return Settings as MappingSettings; 
            }
        }

        /// <summary>
        /// Creates an empty MappingSettings for the base to hold. Unlike the overload below, this
        /// constructor also reads SolverManagerClient.Instance before returning.
        /// </summary>
        public MappingSettingsWrapper() : base(new MappingSettings())
        {
            /// Initialize the Client Application
            var client = SolverManagerClient.Instance; 
        }

        /// <summary>
        /// Hands settingsToWrap to the base as given and, unlike the parameterless constructor,
        /// does not read SolverManagerClient.Instance.
        /// </summary>
        public MappingSettingsWrapper(MappingSettings settingsToWrap) : base(settingsToWrap) { }
        
        /// <summary>
        /// Maps four AlgorithmType values one to one onto MappingAlgorithm: PointCloud to
        /// PointCloud, Volumetric to BucketVolume, Surface to BucketSurface, and
        /// GeneralizedGradientInterpolation to GGI.
        /// </summary>
        MappingAlgorithm IAnsMappingSettings.Algorithm 
        {
                        
            get
            {
                if (MapSettings.Algorithm == AlgorithmType.PointCloud)
                {
                    return Melmedex.Common.Interop.MappingWrapper.MappingAlgorithm.PointCloud;
                }
                else if (MapSettings.Algorithm == AlgorithmType.Volumetric)
                {
                    return MappingAlgorithm.BucketVolume;
                }
                else if (MapSettings.Algorithm == AlgorithmType.Surface)
                {
                    return MappingAlgorithm.BucketSurface;
                }
                else if (MapSettings.Algorithm == AlgorithmType.GeneralizedGradientInterpolation)
                {
                    return MappingAlgorithm.GGI;
                }

                // Any other stored algorithm reads back as MappingAlgorithm.Undefined.
                return MappingAlgorithm.Undefined;
            }

            // Values outside the four mapped ones, Undefined included, leave MapSettings.Algorithm
            // as it was rather than clearing it, so reading Algorithm afterward still returns the
            // earlier choice.
            set
            {
                if (value == MappingAlgorithm.PointCloud)
                {
                    MapSettings.Algorithm = AlgorithmType.PointCloud;
                }
                else if (value == MappingAlgorithm.BucketVolume)
                {
                    MapSettings.Algorithm = AlgorithmType.Volumetric;
                }
                else if (value == MappingAlgorithm.BucketSurface)
                {
                    MapSettings.Algorithm = AlgorithmType.Surface;
                }
                else if (value == MappingAlgorithm.GGI)
                {
                    MapSettings.Algorithm = AlgorithmType.GeneralizedGradientInterpolation;
                }
            }
        }

        /// <summary>
        /// Read-only. Any stored state other than Off reports true, not just On.
        /// </summary>
        public bool DisplayNodeIds 
        {
            get 
            {
                if (MapSettings.DisplayNodeIds != MappingInterpolator.OnOffType.Off)
                    return true; 
                else
                    return false;
            }
        }

        /// <summary>
        /// Shares MapSettings.Limit with IKriging.Limit, so a value set through either interface is
        /// what both report.
        /// </summary>
        int IPointCloud.Limit
        {
            get
            {
                return MapSettings.Limit;
            }

            set
            {
                MapSettings.Limit = value;
            }
        }

        /// <summary>
        /// Translates the kOut setting. The stored Zero value has no wrapper counterpart and reads
        /// back as Undefined, the same as any unmatched stored value.
        /// </summary>
        MappingkOut IPointCloud.OutsideRegionResults
        {
            get
            {
                if (MapSettings.KOut == kOutType.ClosesElement)
                {
                    return MappingkOut.ClosesElement;
                }
                else if (MapSettings.KOut == kOutType.Extended)
                {
                    return MappingkOut.Extended;
                }
                else if (MapSettings.KOut == kOutType.Zero)
                {
                    return MappingkOut.Undefined;
                }

                return MappingkOut.Undefined;
            }
            // The reverse direction maps Undefined to Zero, so a stored Zero survives a
            // get-then-set round trip: Zero reads as Undefined, and writing Undefined stores Zero
            // again.
            set
            {
                if (value == MappingkOut.Undefined)
                {
                    MapSettings.KOut = kOutType.Zero;
                }
                else if (value == MappingkOut.ClosesElement)
                {
                    MapSettings.KOut = kOutType.ClosesElement;
                }
                else if (value == MappingkOut.Extended)
                {
                    MapSettings.KOut = kOutType.Extended;
                }
            }
        }

        /// <summary>
        /// Exposes only the numeric Value of the Pinball quantity, without its unit.
        /// </summary>
        double IPointCloud.Ratio
        {
            get
            {
                return MapSettings.Pinball.Value;
            }
            set
            {
                // Builds a new Quantity that carries the unit already on Pinball, so only the
                // number changes. For example, a Pinball of 2 in some unit set to 3 becomes 3 in
                // that same unit.
                MapSettings.Pinball = new Core.Units.Quantity(value, MapSettings.Pinball.Unit); 
            }
        }

        /// <summary>
        /// Passes the count straight through to MapSettings.NumOutsidePoints in both directions.
        /// </summary>
        public int NumOutsidePoints
        {
            get
            {
                return MapSettings.NumOutsidePoints;
            }
            set
            {
                MapSettings.NumOutsidePoints = value;
            }
        }

        /// <summary>
        /// Shares MapSettings.Scale with IBucketVolume.Scale, so a value set through either
        /// interface is what both report.
        /// </summary>
        int IBucketSurface.Scale
        {
            get
            {
                return MapSettings.Scale;
            }
            set
            {
                MapSettings.Scale = value;
            }
        }

        /// <summary>
        /// Shares MapSettings.EdgeTolerance with IBucketVolume.EdgeTolerance.
        /// </summary>
        double IBucketSurface.EdgeTolerance
        {
            get
            {
                return MapSettings.EdgeTolerance;
            }
            set
            {
                MapSettings.EdgeTolerance = value;
            }
        }

        /// <summary>
        /// ElementSize maps to Normal and ProjectionTolerance maps to Parameter.
        /// </summary>
        public MappingToleranceKey Key
        {
            get
            {
                if (MapSettings.ToleranceKey == ToleranceKeyType.ElementSize)
                {
                    return MappingToleranceKey.Normal;
                }
                else if (MapSettings.ToleranceKey == ToleranceKeyType.ProjectionTolerance)
                {
                    return MappingToleranceKey.Parameter;
                }

                // Any other stored key reads as Normal, the same result as ElementSize.
                return MappingToleranceKey.Normal;
            }

            // Only Normal and Parameter are written. Other values leave ToleranceKey unchanged.
            set
            {
                if (value == MappingToleranceKey.Normal)
                {
                    MapSettings.ToleranceKey = ToleranceKeyType.ElementSize;
                }
                else if(value == MappingToleranceKey.Parameter)
                {
                    MapSettings.ToleranceKey = ToleranceKeyType.ProjectionTolerance;
                }
            }
        }

        /// <summary>
        /// Converts between the two OnOffType enums, one from each aliased namespace.
        /// </summary>
        public MappingWrapper.OnOffType NormalDistanceCheck
        {
            get
            {
                if (MapSettings.NormalDistanceCheck == MappingInterpolator.OnOffType.On)
                {
                    return MappingWrapper.OnOffType.On;
                }
                else if (MapSettings.NormalDistanceCheck == MappingInterpolator.OnOffType.Off)
                {
                    return MappingWrapper.OnOffType.Off;
                }

                // The fallback is On, not Off, for a stored state that is neither of the two named
                // ones.
                return MappingWrapper.OnOffType.On;
            }
            // Only On and Off are written. Any other wrapper value leaves the stored check
            // unchanged.
            set
            {
                if (value == MappingWrapper.OnOffType.On)
                {
                    MapSettings.NormalDistanceCheck = MappingInterpolator.OnOffType.On;
                }
                else if (value == MappingWrapper.OnOffType.Off)
                {
                    MapSettings.NormalDistanceCheck = MappingInterpolator.OnOffType.Off;
                }
            }
        }

        /// <summary>
        /// Exposed as NormalTolerance but backed by MapSettings.ValueTolerance. The number passes
        /// through unscaled.
        /// </summary>
        public double NormalTolerance
        {
            get
            {
                return MapSettings.ValueTolerance;
            }
            set
            {
                MapSettings.ValueTolerance = value;
            }
        }

        /// <summary>
        /// Two-way mapping in which everything other than On collapses to Off, both on read and on
        /// write.
        /// </summary>
        public MappingWrapper.OnOffType BucketToleranceCheck
        {
            get 
            {
                if (MapSettings.BucketToleranceCheck == MappingInterpolator.OnOffType.On)
                {
                    return MappingWrapper.OnOffType.On; 
                }
                else
                {
                    return MappingWrapper.OnOffType.Off;
                }
            }
            set 
            {
                if (value == MappingWrapper.OnOffType.On)
                {
                    MapSettings.BucketToleranceCheck = MappingInterpolator.OnOffType.On;
                }
                else
                {
                    MapSettings.BucketToleranceCheck = MappingInterpolator.OnOffType.Off;
                }
            }
        }

        /// <summary>
        /// Counterpart of Key for the bucket tolerance, but with catch-all branches. Any stored key
        /// other than ProjectionTolerance reads as Normal, and any value other than Parameter is
        /// stored as ElementSize.
        /// </summary>
        public MappingToleranceKey BucketToleranceKey
        {
            get 
            {
                if (MapSettings.BucketToleranceKey == ToleranceKeyType.ProjectionTolerance)
                {
                    return MappingToleranceKey.Parameter;
                }
                else
                {
                    return MappingToleranceKey.Normal;
                }
            }
            set 
            {
                if (value == MappingToleranceKey.Parameter)
                {
                    MapSettings.BucketToleranceKey = ToleranceKeyType.ProjectionTolerance;
                }
                else
                {
                    MapSettings.BucketToleranceKey = ToleranceKeyType.ElementSize;
                }
            }
        }

        /// <summary>
        /// When UseRelativeBucketTolerance is set, the stored quantity holds a percentage and this
        /// property exposes a fraction, so a stored 5 reads as 0.05. Otherwise the stored number
        /// passes through as is.
        /// </summary>
        public double BucketToleranceValue
        {
            get
            {
                if (MapSettings.UseRelativeBucketTolerance)
                {
                    return MapSettings.BucketToleranceValue.Value / 100;
                }
                else
                {
                    return MapSettings.BucketToleranceValue.Value;
                }
            }
            // Scales by the same rule as the getter, so a relative 0.05 is stored as 5, keeping
            // the existing unit. The flag is read on each call, so changing it between a set and a
            // get changes the result: store 0.05 as relative (5), switch the flag off, and the
            // getter returns 5.
            set
            {
                if (MapSettings.UseRelativeBucketTolerance)
                {
                    MapSettings.BucketToleranceValue = new Core.Units.Quantity(value * 100, MapSettings.BucketToleranceValue.Unit); 
                }
                else
                {
                    MapSettings.BucketToleranceValue = new Core.Units.Quantity(value, MapSettings.BucketToleranceValue.Unit);
                }
            }
        }

        /// <summary>
        /// Stored in percent and exposed as a fraction. A stored 20 reads as 0.2, and setting 0.2
        /// stores 20.
        /// </summary>
        public double ThicknessToleranceFactor
        {
            get
            {
                return MapSettings.ThicknessToleranceFactor / 100; 
            }

            set
            {
                MapSettings.ThicknessToleranceFactor = value * 100; 
            }
        }

        /// <summary>
        /// Passes PixelResolution through with no conversion.
        /// </summary>
        int IGGI.PixelResolution
        {
            get
            {
                return MapSettings.PixelResolution;
            }
            set
            {
                MapSettings.PixelResolution = value;
            }
        }

        /// <summary>
        /// Passes SeparationFactor through with no conversion.
        /// </summary>
        double IGGI.SeparationFactor
        {
            get
            {
                return MapSettings.SeparationFactor;
            }
            set
            {
                MapSettings.SeparationFactor = value;
            }
        }

        /// <summary>
        /// Uses the same backing field as IBucketSurface.EdgeTolerance.
        /// </summary>
        double IBucketVolume.EdgeTolerance
        {
            get
            {
                return MapSettings.EdgeTolerance;
            }
            set
            {
                MapSettings.EdgeTolerance = value;
            }
        }

        /// <summary>
        /// Uses the same backing field as IBucketSurface.Scale.
        /// </summary>
        int IBucketVolume.Scale
        {
            get
            {
                return MapSettings.Scale;
            }
            set
            {
                MapSettings.Scale = value;
            }
        }

        /// <summary>
        /// Uses the same backing field as IPointCloud.Limit, so point-cloud and kriging settings
        /// cannot hold different limits.
        /// </summary>
        int IKriging.Limit
        {
            get
            {
                return MapSettings.Limit;
            }
            set
            {
                MapSettings.Limit = value;
            }
        }

        /// <summary>
        /// Maps the seven Pow correlation functions by name between KrigingCorrFuncType and
        /// MappingKrigingCorrFuncType. Any stored value not named reads as Undefined.
        /// </summary>
        public MappingKrigingCorrFuncType CorrFuncType
        {
            get
            {
                if (MapSettings.KrigingCorrFunc == KrigingCorrFuncType.Pow02)
                {
                    return MappingKrigingCorrFuncType.Pow02;
                }
                else if (MapSettings.KrigingCorrFunc == KrigingCorrFuncType.Pow04)
                {
                    return MappingKrigingCorrFuncType.Pow04;
                }
                else if (MapSettings.KrigingCorrFunc == KrigingCorrFuncType.Pow06)
                {
                    return MappingKrigingCorrFuncType.Pow06;
                }
                else if (MapSettings.KrigingCorrFunc == KrigingCorrFuncType.Pow08)
                {
                    return MappingKrigingCorrFuncType.Pow08;
                }
                else if (MapSettings.KrigingCorrFunc == KrigingCorrFuncType.Pow12)
                {
                    return MappingKrigingCorrFuncType.Pow12;
                }
                else if (MapSettings.KrigingCorrFunc == KrigingCorrFuncType.Pow16)
                {
                    return MappingKrigingCorrFuncType.Pow16;
                }
                else if (MapSettings.KrigingCorrFunc == KrigingCorrFuncType.Pow24)
                {
                    return MappingKrigingCorrFuncType.Pow24;
                }

                return MappingKrigingCorrFuncType.Undefined;
            }
            // Unlike Algorithm, this setter ends in an else, so any wrapper value outside the
            // seven Pow cases, Undefined included, stores KrigingCorrFuncType.Undefined and
            // replaces the previous choice.
            set
            {
                if (value == MappingKrigingCorrFuncType.Pow02)
                {
                    MapSettings.KrigingCorrFunc = KrigingCorrFuncType.Pow02;
                }
                else if (value == MappingKrigingCorrFuncType.Pow04)
                {
                    MapSettings.KrigingCorrFunc = KrigingCorrFuncType.Pow04;
                }
                else if (value == MappingKrigingCorrFuncType.Pow06)
                {
                    MapSettings.KrigingCorrFunc = KrigingCorrFuncType.Pow06;
                }
                else if (value == MappingKrigingCorrFuncType.Pow08)
                {
                    MapSettings.KrigingCorrFunc = KrigingCorrFuncType.Pow08;
                }
                else if (value == MappingKrigingCorrFuncType.Pow12)
                {
                    MapSettings.KrigingCorrFunc = KrigingCorrFuncType.Pow12;
                }
                else if (value == MappingKrigingCorrFuncType.Pow16)
                {
                    MapSettings.KrigingCorrFunc = KrigingCorrFuncType.Pow16;
                }
                else if (value == MappingKrigingCorrFuncType.Pow24)
                {
                    MapSettings.KrigingCorrFunc = KrigingCorrFuncType.Pow24;
                }
                else
                {
                    MapSettings.KrigingCorrFunc = KrigingCorrFuncType.Undefined;
                } 
            }
        }

        /// <summary>
        /// The four named polynomial orders map across by name, and anything else reads as
        /// Undefined.
        /// </summary>
        public MappingKrigingPolynomType PolynomType
        {
            get 
            {
                if (MapSettings.KrigingPolynom == KrigingPolynomType.Constant)
                {
                    return MappingKrigingPolynomType.Constant;
                }
                else if (MapSettings.KrigingPolynom == KrigingPolynomType.Linear)
                {
                    return MappingKrigingPolynomType.Linear;
                }
                else if (MapSettings.KrigingPolynom == KrigingPolynomType.Quadratic)
                {
                    return MappingKrigingPolynomType.Quadratic;
                }
                else if (MapSettings.KrigingPolynom == KrigingPolynomType.Cubic)
                {
                    return MappingKrigingPolynomType.Cubic;
                }
                else
                {
                    return MappingKrigingPolynomType.Undefined;
                }
            }
            // Any value other than the four orders stores Undefined, replacing the earlier
            // setting.
            set 
            {
                if (value == MappingKrigingPolynomType.Constant)
                {
                    MapSettings.KrigingPolynom = KrigingPolynomType.Constant;
                }
                else if (value == MappingKrigingPolynomType.Linear)
                {
                    MapSettings.KrigingPolynom = KrigingPolynomType.Linear;
                }
                else if (value == MappingKrigingPolynomType.Quadratic)
                {
                    MapSettings.KrigingPolynom = KrigingPolynomType.Quadratic;
                }
                else if (value == MappingKrigingPolynomType.Cubic)
                {
                    MapSettings.KrigingPolynom = KrigingPolynomType.Cubic;
                }
                else
                {
                    MapSettings.KrigingPolynom = KrigingPolynomType.Undefined;
                }
            }
        }

        /// <summary>
        /// The interface member AdpativeTolerancePercent is bound to MapSettings.AdaptiveTolerance.
        /// The number passes through without the percent-to-fraction scaling that
        /// ThicknessToleranceFactor applies.
        /// </summary>
        double IKriging.AdpativeTolerancePercent
        {
            get
            {
                return MapSettings.AdaptiveTolerance;
            }
            set
            {
                MapSettings.AdaptiveTolerance = value;
            }
        }

        /// <summary>
        /// Adaptive maps to Adaptive2D, and every other stored geometry reads as Regular2D.
        /// </summary>
        public MappingGeometryType Geometry
        {
            get 
            {
                if (MapSettings.Geometry == GeometryType.Adaptive)
                {
                    return MappingGeometryType.Adaptive2D;
                }
                else
                {
                    return MappingGeometryType.Regular2D;
                }
            }
            // Only Adaptive2D and Regular2D are written. Other values leave Geometry unchanged.
            set
            {
                if (value == MappingGeometryType.Adaptive2D)
                {
                    MapSettings.Geometry = GeometryType.Adaptive;
                }
                else if (value == MappingGeometryType.Regular2D)
                {
                    MapSettings.Geometry = GeometryType.Regular;
                }
            }
        }

        /// <summary>
        /// Reads and writes the same MapSettings.Mapping field as the read-only Mapping property
        /// and the VariableType setter, so a later VariableType assignment overwrites what is set
        /// here with TrueShape.
        /// </summary>
        public MappingInterpolationType Interpolation
        {
            get 
            {
                if (MapSettings.Mapping == InterpolationType.BoundingBox)
                {
                    return MappingInterpolationType.BoundingBox;
                }
                else
                {
                    // Any stored interpolation other than BoundingBox reads as TrueShape.
                    return MappingInterpolationType.TrueShape;
                }
            }
            set 
            {
                if (value == MappingInterpolationType.BoundingBox)
                {
                    MapSettings.Mapping = InterpolationType.BoundingBox;
                }
                else if (value == MappingInterpolationType.TrueShape)
                {
                    MapSettings.Mapping = InterpolationType.TrueShape;
                }
            }
        }

        /// <summary>
        /// Adaptive and Generalized map by name, and any other stored method reads as Normal.
        /// </summary>
        public MappingMethod Method
        {
            get 
            {
                if (MapSettings.Method == MethodType.Adaptive)
                {
                    return MappingMethod.Adaptive;
                }
                else if (MapSettings.Method == MethodType.Generalized)
                {
                    return MappingMethod.Generalized;
                }
                else
                {
                    return MappingMethod.Normal;
                }
            }
            
            // Only the three named methods are written. Other values leave Method unchanged.
            set 
            {
                if (value == MappingMethod.Adaptive)
                {
                    MapSettings.Method = MethodType.Adaptive;
                }
                else if(value == MappingMethod.Generalized)
                {
                    MapSettings.Method = MethodType.Generalized;
                }
                else if (value == MappingMethod.Normal)
                {
                    MapSettings.Method = MethodType.Normal;
                }
            }
        }

        /// <summary>
        /// Write-only. Decodes an integer bit mask into AlgorithmFilters flags one bit at a time,
        /// so several filters can be set at once. For example, 5 (1 + 4) yields Faces | Nodes, and
        /// 34 (2 + 32) yields Lines | Pressure.
        /// </summary>
        public int Filter
        {
            set 
            {
                // Starts from None, so a value of 0 stores no filters and replaces whatever was
                // set before.
                AlgorithmFilters filterToSet = AlgorithmFilters.None;
                if ((value & 1) == 1)
                {
                    filterToSet = filterToSet | AlgorithmFilters.Faces;
                }
                if ((value & 2) == 2)
                {
                    filterToSet = filterToSet | AlgorithmFilters.Lines;
                }
                if ((value & 4) == 4)
                {
                    filterToSet = filterToSet | AlgorithmFilters.Nodes;
                }
                if ((value & 8) == 8)
                {
                    filterToSet = filterToSet | AlgorithmFilters.Temperature;
                }
                // Each test is independent, so testing out of numeric order does not change the
                // result. The value 16 has no test here, so that bit is dropped.
                if ((value & 32) == 32)
                {
                    filterToSet = filterToSet | AlgorithmFilters.Pressure;
                }
                if ((value & 64) == 64)
                {
                    filterToSet = filterToSet | AlgorithmFilters.OutwardHeatRateDensity;
                }
                // Each mask here is a single power of two (131072 is 2 to the 17th), checked by
                // AND-ing it with value and comparing the result against the mask itself.
                if ((value & 131072) == 131072)
                {
                    filterToSet = filterToSet | AlgorithmFilters.InwardHeatRateDensity;
                }
                if ((value & 128) == 128)
                {
                    filterToSet = filterToSet | AlgorithmFilters.TotalTemperature;
                }
                if ((value & 256) == 256)
                {
                    filterToSet = filterToSet | AlgorithmFilters.HeatFlowRate;
                }
                if ((value & 512) == 512)
                {
                    filterToSet = filterToSet | AlgorithmFilters.Vectors;
                }
                if ((value & 1024) == 1024)
                {
                    filterToSet = filterToSet | AlgorithmFilters.ShearStress;
                }
                if ((value & 4096) == 4096)
                {
                    filterToSet = filterToSet | AlgorithmFilters.ElasticStrain;
                }
                if ((value & 2048) == 2048)
                {
                    filterToSet = filterToSet | AlgorithmFilters.DisplacementState;
                }
                if ((value & 8192) == 8192)
                {
                    filterToSet = filterToSet | AlgorithmFilters.StateVariables;
                }
                if ((value & 262144) == 262144)
                {
                    filterToSet = filterToSet | AlgorithmFilters.Force;
                }
                if ((value & 524288) == 524288)
                {
                    filterToSet = filterToSet | AlgorithmFilters.BucketSurfaceVectors;
                }
                if ((value & 32768) == 32768)
                {
                    filterToSet = filterToSet | AlgorithmFilters.AngularForce;
                }
                if ((value & 65536) == 65536)
                {
                    filterToSet = filterToSet | AlgorithmFilters.DisplacementElasticStrain;
                }
                if ((value & 16384) == 16384)
                {
                    filterToSet = filterToSet | AlgorithmFilters.ForceDensity;
                }
                if ((value & 1048576) == 1048576)
                {
                    filterToSet = filterToSet | AlgorithmFilters.RotationCenter;
                }
                // The whole flag set is assigned at once, so this replaces the earlier filter
                // rather than adding to it.
                MapSettings.Filter = filterToSet;
            }
        }

        /// <summary>
        /// Write-only. The object is handed to MapSettings as received.
        /// </summary>
        public object CoordinateSystemGroup
        {
            set 
            {
                MapSettings.CoordinateSystemGroup = value;
            }
        }

        /// <summary>
        /// Write-only pass-through of an untyped object to MapSettings.DSUnited.
        /// </summary>
        public object DSUnited
        {
            set 
            {
                MapSettings.DSUnited = value;
            }
        }

        /// <summary>
        /// Passes SrcDim through in both directions. TarDim below is its target-side counterpart.
        /// </summary>
        public int SrcDim
        {
            get
            {
                return MapSettings.SrcDim;
            }
            set
            {
                MapSettings.SrcDim = value;
            }
        }

        /// <summary>
        /// Write-only. Translates the wrapper variable type into TransferVariableType, then sets
        /// Mapping to TrueShape and fills VariableUnitQuantity. Several names differ across the two
        /// enums: CTE becomes CTE_Secant, DisplacementState becomes Displacement, HeatRate becomes
        /// Heat, Structural becomes SwellStrain_Secant, Structural_Transfer becomes
        /// SwellStrain_TangentCrossIntegration, and Unspecified becomes BucketVolumeVariable.
        /// </summary>
        public MappingVariableType VariableType
        {
            set 
            {
                if (value == MappingVariableType.Composite)
                {
                    MapSettings.VariableType = TransferVariableType.Composite;
                }
                else if (value == MappingVariableType.CTE)
                {
                    MapSettings.VariableType = TransferVariableType.CTE_Secant;
                }
                else if(value == MappingVariableType.DisplacementState)
                {
                    MapSettings.VariableType = TransferVariableType.Displacement;
                }
                else if (value == MappingVariableType.HeatRate)
                {
                    MapSettings.VariableType = TransferVariableType.Heat;
                }
                else if (value == MappingVariableType.Pressure)
                {
                    MapSettings.VariableType = TransferVariableType.Pressure;
                }
                else if (value == MappingVariableType.Strain)
                {
                    MapSettings.VariableType = TransferVariableType.Strain;
                }
                else if (value == MappingVariableType.Stress)
                {
                    MapSettings.VariableType = TransferVariableType.Stress;
                }
                else if (value == MappingVariableType.Structural)
                {
                    MapSettings.VariableType = TransferVariableType.SwellStrain_Secant;
                }
                else if (value == MappingVariableType.Structural_Transfer)
                {
                    MapSettings.VariableType = TransferVariableType.SwellStrain_TangentCrossIntegration;
                }
                else if (value == MappingVariableType.Temperature)
                {
                    MapSettings.VariableType = TransferVariableType.Temperature;
                }
                else if (value == MappingVariableType.Unspecified)
                {
                    MapSettings.VariableType = TransferVariableType.BucketVolumeVariable;
                }
                else if (value == MappingVariableType.UserVariable1)
                {
                    MapSettings.VariableType = TransferVariableType.UserVariable1;
                }
                else if (value == MappingVariableType.UserVariable2)
                {
                    MapSettings.VariableType = TransferVariableType.UserVariable2;
                }
                else if (value == MappingVariableType.UserVariable3)
                {
                    MapSettings.VariableType = TransferVariableType.UserVariable3;
                }
                else if (value == MappingVariableType.UserVariable4)
                {
                    MapSettings.VariableType = TransferVariableType.UserVariable4;
                }
                else if (value == MappingVariableType.UserVariable5)
                {
                    MapSettings.VariableType = TransferVariableType.UserVariable5;
                }
                else if (value == MappingVariableType.UserVariable6)
                {
                    MapSettings.VariableType = TransferVariableType.UserVariable6;
                }
                else
                {
                    // Any wrapper value not named above stores Undefined.
                    MapSettings.VariableType = TransferVariableType.Undefined;
                }

                // Every branch of this switch, default included, assigns TrueShape, so setting
                // VariableType always leaves Mapping at TrueShape and replaces a BoundingBox
                // choice made through Interpolation.
                switch (MapSettings.VariableType)
                {
                    case TransferVariableType.Composite:
                    case TransferVariableType.Displacement:
                    case TransferVariableType.Pressure:
                    case TransferVariableType.Heat:
                    case TransferVariableType.Strain:
                    case TransferVariableType.SwellStrain_Secant:
                    case TransferVariableType.SwellStrain_TangentCrossIntegration:
                        MapSettings.Mapping = InterpolationType.TrueShape;
                        break;
                    case TransferVariableType.Undefined:
                    default:
                        MapSettings.Mapping = InterpolationType.TrueShape;
                        break;
                 }
                // The quantity name is looked up with the incoming wrapper value, not the
                // translated TransferVariableType. VariableType and Mapping are written first, so
                // they stay changed if this lookup throws. The legend and source range getters
                // convert using the name stored here.
                MapSettings.VariableUnitQuantity = WorkbenchMappings.VariableTypeToQuantityNameMappings[value]; 
            }
        }

        /// <summary>
        /// Sets the quantity name without touching VariableType. The next VariableType assignment
        /// replaces it again.
        /// </summary>
        public string VariableUnitQuantity 
        {
            set 
            {
                MapSettings.VariableUnitQuantity = value; 
            }
        }

        /// <summary>
        /// Reads the data kind for the source or target mesh. Discrete, Lagrange and Nodal map by
        /// name, and any other stored kind reads as Undefined, as does a meshType that is neither
        /// source nor target.
        /// </summary>
        public MappingDataType get_MeshVariableDataType(MappingMeshType meshType)
        {
            if (meshType == MappingMeshType.SourceMesh)
            {
                if (MapSettings.SourceVariableData == VariableData.Discrete)
                {
                    return MappingDataType.Discrete;
                }
                else if (MapSettings.SourceVariableData == VariableData.Lagrange)
                {
                    return MappingDataType.Lagrange;
                }
                else if (MapSettings.SourceVariableData == VariableData.Nodal)
                {
                    return MappingDataType.Nodal;
                }

                return MappingDataType.Undefined;
            }
            else if (meshType == MappingMeshType.TargetMesh)
            {
                if (MapSettings.TargetVariableData == VariableData.Discrete)
                {
                    return MappingDataType.Discrete;
                }
                else if (MapSettings.TargetVariableData == VariableData.Lagrange)
                {
                    return MappingDataType.Lagrange;
                }
                else if (MapSettings.TargetVariableData == VariableData.Nodal)
                {
                    return MappingDataType.Nodal;
                }

                return MappingDataType.Undefined;
            }

            // Shouldn't get here
            return MappingDataType.Undefined;
        }

        /// <summary>
        /// Writes the data kind for the source or target mesh. A value other than the three named
        /// kinds stores Undefined, and a meshType that is neither source nor target writes nothing.
        /// </summary>
        public void set_MeshVariableDataType(MappingMeshType meshType, MappingDataType variableData)
        {
            if (meshType == MappingMeshType.SourceMesh)
            {
                if (variableData == MappingDataType.Discrete)
                {
                    MapSettings.SourceVariableData = VariableData.Discrete;
                }
                else if (variableData == MappingDataType.Lagrange)
                {
                    MapSettings.SourceVariableData = VariableData.Lagrange;
                }
                else if (variableData == MappingDataType.Nodal)
                {
                    MapSettings.SourceVariableData = VariableData.Nodal;
                }
                else
                {
                    MapSettings.SourceVariableData = VariableData.Undefined;
                }
            }
            else if (meshType == MappingMeshType.TargetMesh)
            {
                if (variableData == MappingDataType.Discrete)
                {
                    MapSettings.TargetVariableData = VariableData.Discrete;
                }
                else if (variableData == MappingDataType.Lagrange)
                {
                    MapSettings.TargetVariableData = VariableData.Lagrange;
                }
                else if (variableData == MappingDataType.Nodal)
                {
                    MapSettings.TargetVariableData = VariableData.Nodal;
                }
                else
                {
                    MapSettings.TargetVariableData = VariableData.Undefined;
                }
            }
        }

        /// <summary>
        /// Only the source mesh carries a layered flag here. Any other meshType, target included,
        /// throws NotImplementedException.
        /// </summary>
        public bool get_MeshVariableDataLayered(MappingMeshType meshType)
        {
            if (meshType == MappingMeshType.SourceMesh)
            {
                return MapSettings.SourceLayeredVariableData; 
            }

            throw new NotImplementedException();            
        }

        /// <summary>
        /// For the source mesh the flag is set, and for the target mesh NotImplementedException is
        /// thrown. A meshType that is neither returns without doing anything.
        /// </summary>
        public void set_MeshVariableDataLayered(MappingMeshType meshType, bool bLayered)
        {
            if (meshType == MappingMeshType.SourceMesh)
            {
                MapSettings.SourceLayeredVariableData = bLayered;
            }
            else if (meshType == MappingMeshType.TargetMesh)
            {
                throw new NotImplementedException();
            }

        }

        /// <summary>
        /// Any meshType other than SourceMesh falls to the else branch and reads the target
        /// thickness, so an unexpected mesh type gets a target-side answer rather than Undefined.
        /// </summary>
        public MappingThicknessType get_MeshThicknessType(MappingMeshType meshType)
        {
            if (meshType == MappingMeshType.SourceMesh)
            {
                if (MapSettings.SourceThicknessData == ThicknessData.Linear)
                {
                    return MappingThicknessType.Linear;
                }
                else if (MapSettings.SourceThicknessData == ThicknessData.Quadratic)
                {
                    return MappingThicknessType.Quadratic;
                }
                else if (MapSettings.SourceThicknessData == ThicknessData.Cubic)
                {
                    return MappingThicknessType.Cubic;
                }

                return MappingThicknessType.Undefined;
            }
            else
            {
                if (MapSettings.TargetThicknessData == ThicknessData.Linear)
                {
                    return MappingThicknessType.Linear;
                }
                else if (MapSettings.TargetThicknessData == ThicknessData.Quadratic)
                {
                    return MappingThicknessType.Quadratic;
                }
                else if (MapSettings.TargetThicknessData == ThicknessData.Cubic)
                {
                    return MappingThicknessType.Cubic;
                }
                
                return MappingThicknessType.Undefined;
            }
        }

        /// <summary>
        /// Writes the thickness order for the source or target mesh. Anything other than Linear,
        /// Quadratic or Cubic stores Undefined. A meshType that is neither source nor target
        /// changes nothing, unlike the getter, whose else branch treats every non-source type as
        /// the target.
        /// </summary>
        public void set_MeshThicknessType(MappingMeshType meshType, MappingThicknessType thicknessType)
        {
            if (meshType == MappingMeshType.SourceMesh)
            {

                if (thicknessType == MappingThicknessType.Linear)
                {
                    MapSettings.SourceThicknessData = ThicknessData.Linear;
                }
                else if (thicknessType == MappingThicknessType.Quadratic)
                {
                    MapSettings.SourceThicknessData = ThicknessData.Quadratic;
                }
                else if (thicknessType == MappingThicknessType.Cubic)
                {
                    MapSettings.SourceThicknessData = ThicknessData.Cubic;
                }
                else
                {
                    MapSettings.SourceThicknessData = ThicknessData.Undefined;
                }
            }
            else if (meshType == MappingMeshType.TargetMesh)
            {
                if (thicknessType == MappingThicknessType.Linear)
                {
                    MapSettings.TargetThicknessData = ThicknessData.Linear;
                }
                else if (thicknessType == MappingThicknessType.Quadratic)
                {
                    MapSettings.TargetThicknessData = ThicknessData.Quadratic;
                }
                else if (thicknessType == MappingThicknessType.Cubic)
                {
                    MapSettings.TargetThicknessData = ThicknessData.Cubic;
                }
                else
                {
                    MapSettings.TargetThicknessData = ThicknessData.Undefined;
                }
            }
        }

        /// <summary>
        /// Translates the wrapper's mesh-data flags into MappingInterpolator.MeshData one flag at a
        /// time, then stores the whole set on the chosen mesh side. Only Bulk, HeatRateDensity,
        /// Thickness and Temperature are carried over, and any other bit in meshData is dropped.
        /// </summary>
        public void set_MeshCanProvide(MappingMeshType meshType, MappingMeshData meshData)
        {

            // Starts from None, so a meshData with none of the four flags clears what that mesh
            // side held before.
            MappingInterpolator.MeshData meshDataToSet = MappingInterpolator.MeshData.None;
            if ((meshData & MappingMeshData.Bulk) == MappingMeshData.Bulk)
            {
                meshDataToSet = meshDataToSet | MappingInterpolator.MeshData.Bulk;
            }
            if ((meshData & MappingMeshData.HeatRateDensity) == MappingMeshData.HeatRateDensity)
            {
                meshDataToSet = meshDataToSet | MappingInterpolator.MeshData.HeatRateDensity;
            }
            if ((meshData & MappingMeshData.Thickness) == MappingMeshData.Thickness)
            {
                meshDataToSet = meshDataToSet | MappingInterpolator.MeshData.Thickness;
            }
            if ((meshData & MappingMeshData.Temperature) == MappingMeshData.Temperature)
            {
                meshDataToSet = meshDataToSet | MappingInterpolator.MeshData.Temperature;
            }

            // The conversion runs before the mesh side is chosen. For a meshType that is neither
            // source nor target, the result is discarded.
            if (meshType == MappingMeshType.SourceMesh)
            {
                MapSettings.SourceMesh = meshDataToSet;
            }
            else if (meshType == MappingMeshType.TargetMesh)
            {
                MapSettings.TargetMesh = meshDataToSet;
            }            
        }

        /// <summary>
        /// Pyramid and Tetra are stored under the names Pyr and Tet, and any topology not named
        /// stores Undefined. A meshType that is neither source nor target changes nothing.
        /// </summary>
        public void set_MeshTopology(MappingMeshType meshType, MappingTopologyType topologyType)
        {
            if (meshType == MappingMeshType.SourceMesh)
            {
                if (topologyType == MappingTopologyType.Hex)
                {
                    MapSettings.SourceTopology = TopologyType.Hex;
                }
                else if (topologyType == MappingTopologyType.Pyramid)
                {
                    MapSettings.SourceTopology = TopologyType.Pyr;
                }
                else if (topologyType == MappingTopologyType.Tetra)
                {
                    MapSettings.SourceTopology = TopologyType.Tet;
                }
                else if (topologyType == MappingTopologyType.Wedge)
                {
                    MapSettings.SourceTopology = TopologyType.Wedge;
                }
                else
                {
                    MapSettings.SourceTopology = TopologyType.Undefined; 
                }
            }
            else if (meshType == MappingMeshType.TargetMesh)
            {
                if (topologyType == MappingTopologyType.Hex)
                {
                    MapSettings.TargetTopology = TopologyType.Hex;
                }
                else if (topologyType == MappingTopologyType.Pyramid)
                {
                    MapSettings.TargetTopology = TopologyType.Pyr;
                }
                else if (topologyType == MappingTopologyType.Tetra)
                {
                    MapSettings.TargetTopology = TopologyType.Tet;
                }
                else if (topologyType == MappingTopologyType.Wedge)
                {
                    MapSettings.TargetTopology = TopologyType.Wedge;
                }
                else
                {
                    MapSettings.TargetTopology = TopologyType.Undefined;
                }
            }
        }

        /// <summary>
        /// User and Program map by name, and any other stored control reads as Undefined. This
        /// value also decides which weighting field Weighting reads.
        /// </summary>
        public MappingControlType ControlType
        {
            get
            {
                if (MapSettings.Control == MappingControl.User)
                {
                    return MappingControlType.User;
                }
                else if (MapSettings.Control == MappingControl.Program)
                {
                    return MappingControlType.Program;
                }
                else
                {
                    return MappingControlType.Undefined;
                }
            }
            // Undefined and other unnamed values are not written, so Control keeps its earlier
            // value.
            set
            {
                if (value == MappingControlType.User)
                {
                    MapSettings.Control = MappingControl.User;
                }
                else if (value == MappingControlType.Program)
                {
                    MapSettings.Control = MappingControl.Program;
                }
            }
        }

        /// <summary>
        /// Read-only view of the same Mapping field that Interpolation reads and writes, with the
        /// same BoundingBox-or-TrueShape rule.
        /// </summary>
        public MappingInterpolationType Mapping
        {
            get 
            {
                if (MapSettings.Mapping == InterpolationType.BoundingBox)
                {
                    return MappingInterpolationType.BoundingBox;
                }
                else
                {
                    return MappingInterpolationType.TrueShape;
                }
            }
        }

        /// <summary>
        /// The getter and setter use different fields. The getter reads WeightingCalculation under
        /// user control and ProgramControlledWeightingCalculation otherwise, while the setter
        /// always writes WeightingCalculation.
        /// </summary>
        public MappingWrapper.WeightingType Weighting
        {
            get
            {
                // With Control at Program, a value just set here does not read back until
                // ControlType becomes User. For example, if Cubic is set under program control,
                // the getter still reports the program-controlled weighting.
                var weightingToReturn = MapSettings.Control == MappingControl.User ? MapSettings.WeightingCalculation : MapSettings.ProgramControlledWeightingCalculation;
                if (weightingToReturn == MappingInterpolator.WeightingType.Cubic)
                {
                    return MappingWrapper.WeightingType.Cubic;
                }
                else if (weightingToReturn == MappingInterpolator.WeightingType.Quadratic)
                {
                    return MappingWrapper.WeightingType.Quadratic;
                }
                else if (weightingToReturn == MappingInterpolator.WeightingType.Quartic)
                {
                    return MappingWrapper.WeightingType.Quartic;
                }
                else if (weightingToReturn == MappingInterpolator.WeightingType.Type_1Divr)
                {
                    return MappingWrapper.WeightingType.Type_1divr;
                }
                else if (weightingToReturn == MappingInterpolator.WeightingType.Type_1Divr2)
                {
                    return MappingWrapper.WeightingType.Type_1divr2;
                }
                else if (weightingToReturn == MappingInterpolator.WeightingType.Type_1Divr3)
                {
                    return MappingWrapper.WeightingType.Type_1divr3;
                }
                else if (weightingToReturn == MappingInterpolator.WeightingType.Type_1Divr4)
                {
                    return MappingWrapper.WeightingType.Type_1divr4;
                }
                else
                {
                    // Every stored weighting not matched above, Linear among them, reads as
                    // Linear.
                    return MappingWrapper.WeightingType.Linear;
                }
            }
            // The setter names seven weightings. Linear and any other value leave
            // WeightingCalculation unchanged.
            set
            {
                if (value == MappingWrapper.WeightingType.Cubic)
                {
                    MapSettings.WeightingCalculation = MappingInterpolator.WeightingType.Cubic;
                }
                else if (value == MappingWrapper.WeightingType.Quadratic)
                {
                    MapSettings.WeightingCalculation = MappingInterpolator.WeightingType.Quadratic;
                }
                else if (value == MappingWrapper.WeightingType.Quartic)
                {
                    MapSettings.WeightingCalculation = MappingInterpolator.WeightingType.Quartic;
                }
                else if (value == MappingWrapper.WeightingType.Type_1divr)
                {
                    MapSettings.WeightingCalculation = MappingInterpolator.WeightingType.Type_1Divr;
                }
                else if (value == MappingWrapper.WeightingType.Type_1divr2)
                {
                    MapSettings.WeightingCalculation = MappingInterpolator.WeightingType.Type_1Divr2;
                }
                else if (value == MappingWrapper.WeightingType.Type_1divr3)
                {
                    MapSettings.WeightingCalculation = MappingInterpolator.WeightingType.Type_1Divr3;
                }
                else if (value == MappingWrapper.WeightingType.Type_1divr4)
                {
                    MapSettings.WeightingCalculation = MappingInterpolator.WeightingType.Type_1Divr4;
                }
            }
        }

        /// <summary>
        /// Reverse of set_MeshCanProvide: reads the chosen side's MeshData and rebuilds the wrapper
        /// flags one at a time. A stored Bulk | Temperature returns Bulk | Temperature. A meshType
        /// that is neither side keeps the initial None and returns MappingMeshDataNone.
        /// </summary>
        public MappingMeshData get_MeshCanProvide(MappingMeshType meshType)
        {
            MappingInterpolator.MeshData meshDatum = MappingInterpolator.MeshData.None;
            // These are two separate ifs rather than an else-if chain. Because meshType can match
            // only one of them, at most one assignment runs.
            if (meshType == MappingMeshType.SourceMesh)
            {
                meshDatum = MapSettings.SourceMesh; 
            }
            if (meshType == MappingMeshType.TargetMesh)
            {
                meshDatum = MapSettings.TargetMesh;
            }

            MappingMeshData meshDataType = MappingMeshData.MappingMeshDataNone;
            if ((meshDatum & MappingInterpolator.MeshData.Bulk) == MappingInterpolator.MeshData.Bulk)
            {
                meshDataType = meshDataType | MappingMeshData.Bulk;
            }
            if ((meshDatum & MappingInterpolator.MeshData.HeatRateDensity) == MappingInterpolator.MeshData.HeatRateDensity)
            {
                meshDataType = meshDataType | MappingMeshData.HeatRateDensity;
            }
            if ((meshDatum & MappingInterpolator.MeshData.Thickness) == MappingInterpolator.MeshData.Thickness)
            {
                meshDataType = meshDataType | MappingMeshData.Thickness;
            }
            if ((meshDatum & MappingInterpolator.MeshData.Temperature) == MappingInterpolator.MeshData.Temperature)
            {
                meshDataType = meshDataType | MappingMeshData.Temperature;
            }

            return meshDataType;
        }

        /// <summary>
        /// Each side's inner chain falls through on a topology it does not name and reaches the
        /// shared Undefined return. A meshType that is neither side also reaches that return.
        /// </summary>
        public MappingTopologyType get_MeshTopology(MappingMeshType meshType)
        {
            if (meshType == MappingMeshType.SourceMesh)
            {
                if (MapSettings.SourceTopology == TopologyType.Hex)
                {
                    return MappingTopologyType.Hex;
                }
                else if (MapSettings.SourceTopology == TopologyType.Pyr)
                {
                    return MappingTopologyType.Pyramid;
                }
                else if (MapSettings.SourceTopology == TopologyType.Tet)
                {
                    return MappingTopologyType.Tetra;
                }
                else if (MapSettings.SourceTopology == TopologyType.Wedge)
                {
                    return MappingTopologyType.Wedge;
                }

            }
            else if (meshType == MappingMeshType.TargetMesh)
            {
                if (MapSettings.TargetTopology == TopologyType.Hex)
                {
                    return MappingTopologyType.Hex;
                }
                else if (MapSettings.TargetTopology == TopologyType.Pyr)
                {
                    return MappingTopologyType.Pyramid;
                }
                else if (MapSettings.TargetTopology == TopologyType.Tet)
                {
                    return MappingTopologyType.Tetra;
                }
                else if (MapSettings.TargetTopology == TopologyType.Wedge)
                {
                    return MappingTopologyType.Wedge;
                }
            }

            return MappingTopologyType.Undefined;
        }

        /// <summary>
        /// Each of these display flags reports true for any stored state other than Off.
        /// </summary>
        public bool DisplayInternalPoints
        {
            get 
            {
                return MapSettings.DisplayInternalPoints != MappingInterpolator.OnOffType.Off; 
            }
        }

        public bool DisplayProjectionPlane
        {
            get 
            {
                return MapSettings.DisplayProjectionPlane != MappingInterpolator.OnOffType.Off;
            }
        }

        public bool DisplaySourcePoints
        {
            get 
            {
                return MapSettings.DisplaySourcePoints != MappingInterpolator.OnOffType.Off;
            }
        }

        /// <summary>
        /// Passes the target-side TarDim through in both directions.
        /// </summary>
        public int TarDim
        {
            get 
            {
                return MapSettings.TarDim; 
            }
            set 
            {
                MapSettings.TarDim = value;
            }
        }

        /// <summary>
        /// The three named options map by name both ways, and anything else maps to None. Unlike
        /// Algorithm, an unknown value written here therefore clears the option.
        /// </summary>
        public MappingOutsideOption OutsideOption
        {
            get 
            {
                if (MapSettings.OutsideOption == OutsideOptionType.AbsoluteEstimate)
                {
                    return MappingOutsideOption.AbsoluteEstimate;
                }
                else if (MapSettings.OutsideOption == OutsideOptionType.ProportionalEstimate)
                {
                    return MappingOutsideOption.ProportionalEstimate;
                }
                else if (MapSettings.OutsideOption == OutsideOptionType.ExactValue)
                {
                    return MappingOutsideOption.ExactValue;
                }
                else
                {
                    return MappingOutsideOption.None;
                }
            }
            set 
            {
                if (value == MappingOutsideOption.AbsoluteEstimate)
                {
                    MapSettings.OutsideOption = OutsideOptionType.AbsoluteEstimate;
                }
                else if (value == MappingOutsideOption.ProportionalEstimate)
                {
                    MapSettings.OutsideOption = OutsideOptionType.ProportionalEstimate;
                }
                else if (value == MappingOutsideOption.ExactValue)
                {
                    MapSettings.OutsideOption = OutsideOptionType.ExactValue;
                }
                else
                {
                    MapSettings.OutsideOption = OutsideOptionType.None;
                }
            }
        }

        /// <summary>
        /// True only when the mapped-nodes selection is not Off and Mapping is TrueShape. With
        /// BoundingBox interpolation it is false whatever the selection flag holds.
        /// </summary>
        public bool CreateNameSelectionForMappedNodes
        {
            get 
            {
                return (MapSettings.GenerateSelectionForMappedNodes != MappingInterpolator.OnOffType.Off) && 
                    (MapSettings.Mapping == InterpolationType.TrueShape);
            }
        }

        /// <summary>
        /// Applies the same two conditions to the unmapped-nodes flag.
        /// </summary>
        public bool CreateNameSelectionForUnmappedNodes
        {
            get 
            {
                return (MapSettings.GenerateSelectionForUnmappedNodes != MappingInterpolator.OnOffType.Off) && 
                    (MapSettings.Mapping == InterpolationType.TrueShape);
            }
        }

        /// <summary>
        /// Applies the same two conditions to the outside-nodes flag.
        /// </summary>
        public bool CreateNameSelectionForOutsideNodes
        {
            get 
            {
                return (MapSettings.GenerateSelectionForOutsideNodes != MappingInterpolator.OnOffType.Off) && 
                    (MapSettings.Mapping == InterpolationType.TrueShape);
            }
        }

        /// <summary>
        /// Read-only name strings passed through from MapSettings. These names and the three flags
        /// above are only read through this wrapper.
        /// </summary>
        public string MappedNodesName
        {
            get 
            {
                return MapSettings.MappedNamedSelection;
            }
        }
        public string UnmappedNodesName
        {
            get 
            {
                return MapSettings.UnmappedNamedSelection;
            }
        }

        public string OutsideNodesName
        {
            get 
            {
                return MapSettings.OutsideNamedSelection; 
            }
        }
        
        /// <summary>
        /// Converts the stored quantity to the DS_SOLV_MKS unit system for the Length quantity and
        /// returns only the number, so callers receive it without a unit.
        /// </summary>
        public double MaxOutsideDistance
        {
            get 
            {
                // Max. outside distance is set in Unit set during mapping 
                var val = MapSettings.MaxOutsideDistance.ConvertToUnitSystem("DS_SOLV_MKS", "Length");
                return val.Value;
            }
        }

        /// <summary>
        /// Applies the same conversion as MaxOutsideDistance to the bounding-box tolerance.
        /// </summary>
        public double BoundingBoxTolerance
        {
            get
            {
                // Bounding Box Tolerance is set in Unit set during mapping
                var val = MapSettings.BoundingBoxTolerance.ConvertToUnitSystem("DS_SOLV_MKS", "Length");
                return val.Value;
            }
        }

        /// <summary>
        /// Reports true for any stored state other than Off.
        /// </summary>
        public bool OutsideDistanceCheck
        {
            get 
            {
                return MapSettings.OutsideDistanceCheck != MappingInterpolator.OnOffType.Off;
            }
        }
    
        /// <summary>
        /// Passes the integer projection setting through in both directions.
        /// </summary>
        public int Projection
        {
            get 
            {
                return MapSettings.Projection; 
            }
            set 
            {
                MapSettings.Projection = value; 
            }
        }

        /// <summary>
        /// Only None is kept distinct. Every other stored or incoming value becomes
        /// CoordinateSystemAlignment, both on read and on write.
        /// </summary>
        public MappingWrapper.RigidBodyTransformationType RigidBodyTransformationType 
        {
            get 
            {
                if (MapSettings.RigidBodyTransformationType == MappingInterpolator.RigidBodyTransformationType.None)
                {
                    return MappingWrapper.RigidBodyTransformationType.None;
                }
                return MappingWrapper.RigidBodyTransformationType.CoordinateSystemAlignment; 
            }
            set 
            {
                if (value == MappingWrapper.RigidBodyTransformationType.None)
                {
                    MapSettings.RigidBodyTransformationType = MappingInterpolator.RigidBodyTransformationType.None; 
                }
                else
                {
                    MapSettings.RigidBodyTransformationType = MappingInterpolator.RigidBodyTransformationType.CoordinateSystemAlignment;
                }
            }
        }
        /// <summary>
        /// The source and target coordinate-system ids for the rigid transform pass through
        /// unchanged.
        /// </summary>
        public int RigidTransformSourceCoordinateSystemId 
        {
            get 
            {
                return MapSettings.RigidTransformSourceCoordinateSystemId;
            }
            set 
            {
                MapSettings.RigidTransformSourceCoordinateSystemId = value;
            }
        }

        public int RigidTransformTargetCoordinateSystemId 
        {
            get 
            {
                return MapSettings.RigidTransformTargetCoordinateSystemId; 
            }
            set 
            {
                MapSettings.RigidTransformTargetCoordinateSystemId = value;
            }
        }

        /// <summary>
        /// Hands both collections straight to MapSettings.
        /// </summary>
        public void PutDynamicCSYSDataForCoordSysAlignment(IAnsDoubleColl pAngles, IAnsDoubleColl pTransforms)
        {
            MapSettings.PutDynamicCSYSDataForCoordSysAlignment(pAngles, pTransforms); 
        }

        /// <summary>
        /// MapSettings fills both out parameters, and this wrapper adds nothing between.
        /// </summary>
        public void GetDynamicCSYSData(out IAnsDoubleColl pAngles, out IAnsDoubleColl pTransforms)
        {
            MapSettings.GetDynamicCSYSData(out pAngles, out pTransforms); 
        }

        /// <summary>
        /// Copies a COM string collection into a zero-based array for
        /// MapSettings.PutUVNamedSelections. A null or empty collection passes an empty array
        /// instead of failing.
        /// </summary>
        public void PutUVNamedSelections(IAnsBSTRColl pColl)
        {
            uint count = 0;
            string[] sel; 
            if (pColl == null || pColl.Count < 1)
            {
                // This is a problem
                sel = new string[count];
            }
            else
            {
                count = pColl.Count;
                sel = new string[count]; 
                // The collection is indexed from 1 to Count, so element i lands in slot i - 1. A
                // Count of 3 copies pColl[1], pColl[2] and pColl[3] into sel[0], sel[1] and
                // sel[2].
                for(uint i = 1; i <= count; ++i)
                {
                    sel[i - 1] = pColl[i]; 
                }
            }

            MapSettings.PutUVNamedSelections(sel);
        }

        /// <summary>
        /// Passes the value through with no percent scaling, unlike ThicknessToleranceFactor.
        /// </summary>
        public double ShellThicknessFactor
        {
            get
            {
                return MapSettings.ShellThicknessFactor; 
            }
            set
            {
                MapSettings.ShellThicknessFactor = value; 
            }
        }

        /// <summary>
        /// Read-only. Returns whatever string MapSettings.UVNamedSelectionString produces.
        /// PutUVNamedSelections is the only member of this wrapper that writes UV selections.
        /// </summary>
        public string UVNamedSelection
        {
            get
            {
                return MapSettings.UVNamedSelectionString(); 
            }
        }

        /// <summary>
        /// Read-only coordinate-system ids for UV mapping. This wrapper offers no setter for them.
        /// </summary>
        public int UVSourceCoordinateSystem
        {
            get
            {
                return MapSettings.UVSourceCoordinateSystem; 
            }
        }

        public int UVTargetCoordinateSystem
        {
            get
            {
                return MapSettings.UVTargetCoordinateSystem; 
            }
        }

        /// <summary>
        /// Unlike the display flags, these compare with On, so any stored state other than On
        /// reports false.
        /// </summary>
        public bool UVAutomaticSourceAlignment
        {
            get
            {
                return MapSettings.UVAutomaticSourceAlignment == MappingInterpolator.OnOffType.On;
            }
        }

        public bool UVAutomaticTargetAlignment
        {
            get
            {
                return MapSettings.UVAutomaticTargetAlignment == MappingInterpolator.OnOffType.On;
            }
        }

        /// <summary>
        /// Returns the node id stored for one corner of one mesh side. Every meshType other than
        /// SourceMesh takes the default branch and reads the target corners.
        /// </summary>
        public int GetUVAlignmentNode(MappingMeshType meshType, AlignmentNodeType nodeType)
        {
            switch(meshType)
            {
                case MappingMeshType.SourceMesh:
                {
                    switch (nodeType)
                    {
                        case AlignmentNodeType.FrontBottom:
                            return MapSettings.SourceFrontBottom;
                        case AlignmentNodeType.RearBottom:
                            return MapSettings.SourceRearBottom; 
                        case AlignmentNodeType.RearTop:
                            return MapSettings.SourceRearTop; 
                        case AlignmentNodeType.FrontTop:
                            return MapSettings.SourceFrontTop;     
                    }
                    // Reached only for a nodeType outside the four corners. Control then falls to
                    // the final return of 0, which the target branch also reaches in the same
                    // case.
                    break;
                }
                
                default:
                {
                    switch (nodeType)
                    {
                        case AlignmentNodeType.FrontBottom:
                            return MapSettings.TargetFrontBottom;
                        case AlignmentNodeType.RearBottom:
                            return MapSettings.TargetRearBottom;
                        case AlignmentNodeType.RearTop:
                            return MapSettings.TargetRearTop;
                        case AlignmentNodeType.FrontTop:
                            return MapSettings.TargetFrontTop;
                    }
                    break;
                }
            }
            return 0; // This shouldn't be hit
        }

        /// <summary>
        /// Stores nodeId for one corner. As in GetUVAlignmentNode, any meshType other than
        /// SourceMesh writes the target side, and a corner not named writes nothing.
        /// </summary>
        public void PutUVAlignmentNode(MappingMeshType meshType, AlignmentNodeType nodeType, int nodeId)
        {
            switch (meshType)
            {
                case MappingMeshType.SourceMesh:
                    {
                        switch (nodeType)
                        {
                            case AlignmentNodeType.FrontBottom:
                                MapSettings.SourceFrontBottom = nodeId;
                                return;
                            case AlignmentNodeType.RearBottom:
                                MapSettings.SourceRearBottom = nodeId;
                                return;
                            case AlignmentNodeType.RearTop:
                                MapSettings.SourceRearTop = nodeId;
                                return;
                            case AlignmentNodeType.FrontTop:
                                MapSettings.SourceFrontTop = nodeId;
                                return;
                        }
                        break;
                    }

                default:
                    {
                        switch (nodeType)
                        {
                            case AlignmentNodeType.FrontBottom:
                                MapSettings.TargetFrontBottom = nodeId;
                                return;
                            case AlignmentNodeType.RearBottom:
                                MapSettings.TargetRearBottom = nodeId;
                                return;
                            case AlignmentNodeType.RearTop:
                                MapSettings.TargetRearTop = nodeId;
                                return;
                            case AlignmentNodeType.FrontTop:
                                MapSettings.TargetFrontTop = nodeId;
                                return;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Untyped object passed through in both directions with no conversion.
        /// TargetCoordinateSystem below does the same for the target side.
        /// </summary>
        public object SourceCoordinateSystem 
        {
            get 
            {
                return MapSettings.SourceCoordinateSystem; 
            }

            set 
            {
                MapSettings.SourceCoordinateSystem = value; 
            }
        }

        public object TargetCoordinateSystem
        {
            get
            {
                return MapSettings.TargetCoordinateSystem;
            }

            set
            {
                MapSettings.TargetCoordinateSystem = value;
            }
        }

        /// <summary>
        /// If MapSettings reports the stored number as undefined, it is returned raw without
        /// conversion. Otherwise it is converted to SI for the quantity named by
        /// VariableUnitQuantity, which the VariableType setter fills.
        /// </summary>
        public double LegendMaximum
        {
            get 
            {
                if (MapSettings.IsUndefined(MapSettings.LegendMaximum.Value))
                {
                    return MapSettings.LegendMaximum.Value; 
                }
                else
                {
                    var val = MapSettings.LegendMaximum.ConvertToUnitSystem("SI", MapSettings.VariableUnitQuantity);
                    return val.Value; 
                }
            }
            // Looks up the property object by name and writes only if it is a Quantity, through
            // the base class's SetQuantityProperty in the solver unit system. If the property is
            // not a Quantity, the value is dropped without error.
            set 
            {
                var prop = ((PropertyObject)MapSettings).GetProperty("LegendMaximum");
                if (prop is Core.Units.Quantity)
                {
                    // Set The property
                    SetQuantityProperty("LegendMaximum", value, Melmedex.Common.Interop.WBUnitTypes.WBUnitSystemType.UnitSystem_Solver);
                }
            }
        }

        /// <summary>
        /// Uses the same undefined check and SI conversion as LegendMaximum, for the lower bound.
        /// </summary>
        public double LegendMinimum
        {
            get
            {
                if (MapSettings.IsUndefined(MapSettings.LegendMinimum.Value))
                {
                    return MapSettings.LegendMinimum.Value;
                }
                else
                {
                    var val = MapSettings.LegendMinimum.ConvertToUnitSystem("SI", MapSettings.VariableUnitQuantity);
                    return val.Value;
                }
            }
            // Uses the same Quantity check and solver-unit write as the LegendMaximum setter.
            set
            {
                var prop = ((PropertyObject)MapSettings).GetProperty("LegendMinimum");
                if (prop is Core.Units.Quantity)
                {
                    // Set the property
                    SetQuantityProperty("LegendMinimum", value, Melmedex.Common.Interop.WBUnitTypes.WBUnitSystemType.UnitSystem_Solver);
                }
            }
        }

        /// <summary>
        /// On means a user-defined range, and any other stored state reads as Variable.
        /// </summary>
        public LegendRangeType LegendRange 
        {
            get 
            {
                if (MapSettings.LegendRange == MappingInterpolator.OnOffType.On)
                {
                    return LegendRangeType.UserDefined;
                }
                else
                {
                   return LegendRangeType.Variable;
                }
            }
            // Only Variable turns the range off. Every other value turns it on.
            set 
            {
                if (value == LegendRangeType.Variable)
                {
                    MapSettings.LegendRange = MappingInterpolator.OnOffType.Off;
                }
                else
                {
                    MapSettings.LegendRange = MappingInterpolator.OnOffType.On;
                }
            }
        }

        /// <summary>
        /// Converts to SI for VariableUnitQuantity with no undefined check, unlike the legend
        /// bounds, so the stored number always goes through conversion.
        /// </summary>
        public double SourceMaximum
        {
            get 
            {
                var val = MapSettings.SourceMaximum.ConvertToUnitSystem("SI", MapSettings.VariableUnitQuantity);
                return val.Value; 
            }
            // Writes through the same name lookup and Quantity check as the legend setters.
            set 
            {
                var prop = ((PropertyObject)MapSettings).GetProperty("SourceMaximum");
                if (prop is Core.Units.Quantity)
                {
                    SetQuantityProperty("SourceMaximum", value, Melmedex.Common.Interop.WBUnitTypes.WBUnitSystemType.UnitSystem_Solver); 
                }
            }
        }

        /// <summary>
        /// Lower-bound counterpart of SourceMaximum, with the same conversion and the same guarded
        /// write.
        /// </summary>
        public double SourceMinimum
        {
            get
            {
                var val = MapSettings.SourceMinimum.ConvertToUnitSystem("SI", MapSettings.VariableUnitQuantity);
                return val.Value;
            }
            set
            {
                var prop = ((PropertyObject)MapSettings).GetProperty("SourceMinimum");
                if (prop is Core.Units.Quantity)
                {
                    SetQuantityProperty("SourceMinimum", value, Melmedex.Common.Interop.WBUnitTypes.WBUnitSystemType.UnitSystem_Solver);
                }
            }
        }

        /// <summary>
        /// The wrapper's OutputFile is backed by MapSettings.VolumeFractionOutputFile.
        /// </summary>
        public string OutputFile
        {
            get
            {
                return MapSettings.VolumeFractionOutputFile; 
            }
            set
            {
                MapSettings.VolumeFractionOutputFile = value; 
            }
        }

        /// <summary>
        /// Returns the collections stored on MapSettings as they are. PutVariableNames below stores
        /// the caller's collections in their place.
        /// </summary>
        public void GetVariableNames(out IAnsBSTRColl ppColl, out IAnsBSTRColl ppAuxillaryColl)
        {
            ppColl = MapSettings.VolumeFractionVariableNames;
            ppAuxillaryColl = MapSettings.VolumeFractionAuxillaryVariableNames; 
        }

        public void PutVariableNames(IAnsBSTRColl pColl, IAnsBSTRColl pAuxillaryColl)
        {
            MapSettings.VolumeFractionVariableNames = pColl;
            MapSettings.VolumeFractionAuxillaryVariableNames = pAuxillaryColl; 
        }

        /// <summary>
        /// Wrapper Override on Unit Conversion Helper
        /// </summary>
        public Core.Units.Quantity UnitConvertToMKS(double dValue, string quantityName, bool angleInDegree, bool metricTemperatureInCelsius)
        {
            // Delegates the conversion to the UnitConvertHelper held by MapSettings. IsInitialized
            // below reports the state of that same helper.
            return MapSettings.UnitConvertHelper.UnitConvertToMKS(dValue, quantityName, angleInDegree, metricTemperatureInCelsius);
        }

        /// <summary>
        /// Wrapper Override on Unit Conversion Helper
        /// </summary>
        public Core.Units.Quantity UnitConvertToUserDefined(Core.Units.Quantity value, string quantityName, bool angleInDegree, bool metricTemperatureInCelsius)
        {
            // Delegates the reverse direction to the same helper.
            return MapSettings.UnitConvertHelper.UnitConvertToUserDefined(value, quantityName, angleInDegree, metricTemperatureInCelsius); 
        }

        /// <summary>
        /// Wrapper implementation of is Unit conversion helper initialized
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                // Reads the state of the helper that both conversion methods above use.
                return MapSettings.UnitConvertHelper.IsInitialized;
            }
        }
    }
}
