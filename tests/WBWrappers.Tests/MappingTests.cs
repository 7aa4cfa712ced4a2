/*
 * Checks the wrappers that expose the mapping interpolator's options, settings and validation
 * settings through the host's interop interfaces, by writing on one side and reading the other.
 * Each test builds a fresh wrapper and usually takes the MappingSettings or
 * MappingValidationSettings it wraps from Settings, so a write through the wrapper can be checked
 * against what is stored. The tests pin both translated values and the cases where a value has no
 * counterpart and is kept, dropped or mapped to Undefined. Inside a test, later asserts rely on
 * the state earlier lines left, so the order of steps matters.
 */
using System;

using Melmedex.Common.Interop.AnsCoreObjects;
using Melmedex.Common.Interop.MappingWrapper;
using Melmedex.Common.Interop.SolutionManagerItfs;
using Melmedex.Common.Interop.WBUnitTypes;
using Melmedex.Core.Units;
using Melmedex.SolverManager.Proxies.MappingInterpolator;
using Melmedex.SolverManager.WBWrappers;
using Xunit;

using MappingValidationType = Melmedex.Common.Interop.MappingWrapper.MappingValidationType;
using WeightingType = Melmedex.Common.Interop.MappingWrapper.WeightingType;

namespace WBWrappers.Tests
{
    public class MappingTests
    {
        [Fact]
        public void MappingOptionsTranslateBothWays()
        {
            // The wrapper writes through to this options object, so the asserts read options after
            // setting the wrapper, and the wrapper after setting options.
            MappingOptions options = new MappingOptions();
            MappingOptionsWrapper wrapper = new MappingOptionsWrapper(options);
            wrapper.Geometry = MappingGeometryType.ANS_MO_GEO_VOLUME;
            wrapper.Interpolation = MappingInterpolationType.ANS_MO_INTERP_LOCAL;
            wrapper.Method = MappingMethod.ANS_MO_METHOD_WRAPPED;
            Assert.Equal(new object[] { GeometryType.Volume, InterpolationType.Local, MethodType.Wrapped }, new object[] { options.Geometry, options.Type, options.Method });
            // Writing the DEFAULT members is expected to change nothing: the reads that follow
            // still give the volume, local and wrapped values set above.
            wrapper.Geometry = MappingGeometryType.ANS_MO_GEO_DEFAULT;
            wrapper.Interpolation = MappingInterpolationType.ANS_MO_INTERP_DEFAULT;
            wrapper.Method = MappingMethod.ANS_MO_METHOD_DEFAULT;
            Assert.Equal(new object[] { MappingGeometryType.ANS_MO_GEO_VOLUME, MappingInterpolationType.ANS_MO_INTERP_LOCAL, MappingMethod.ANS_MO_METHOD_WRAPPED },
                new object[] { wrapper.Geometry, wrapper.Interpolation, wrapper.Method });
            // Adaptive geometry and Normal method have no ANS_MO counterpart in these asserts and
            // are expected to read back as DEFAULT.
            options.Geometry = GeometryType.Adaptive;
            options.Method = MethodType.Normal;
            Assert.Equal(MappingGeometryType.ANS_MO_GEO_DEFAULT, wrapper.Geometry);
            Assert.Equal(MappingMethod.ANS_MO_METHOD_DEFAULT, wrapper.Method);
            // A wrapper built without options is expected to start with surface geometry.
            Assert.Equal(MappingGeometryType.ANS_MO_GEO_SURFACE, new MappingOptionsWrapper().Geometry);
        }

        [Fact]
        public void MappingSettingsDriveTheInterpolator()
        {
            MappingSettingsWrapper wrapper = new MappingSettingsWrapper();
            MappingSettings settings = (MappingSettings)wrapper.Settings;
            ((IAnsMappingSettings)wrapper).Algorithm = MappingAlgorithm.GGI;
            ((IGGI)wrapper).PixelResolution = 64;
            ((IPointCloud)wrapper).Ratio = 1.5;
            ((IKriging)wrapper).AdpativeTolerancePercent = 7.0;
            // The interface writes above are read from the settings: GGI becomes
            // GeneralizedGradientInterpolation, Ratio lands in Pinball and the Kriging tolerance
            // in AdaptiveTolerance, with 64, 1.5 and 7.0 kept as given.
            Assert.Equal(AlgorithmType.GeneralizedGradientInterpolation, settings.Algorithm);
            Assert.Equal(MappingAlgorithm.GGI, ((IAnsMappingSettings)wrapper).Algorithm);
            Assert.Equal(64, settings.PixelResolution);
            Assert.Equal(1.5, settings.Pinball.Value);
            Assert.Equal(7.0, settings.AdaptiveTolerance);

            wrapper.set_MeshVariableDataType(MappingMeshType.TargetMesh, MappingDataType.Lagrange);
            wrapper.set_MeshThicknessType(MappingMeshType.SourceMesh, MappingThicknessType.Quadratic);
            // Faces is asked for here, but the read on the source mesh expects only Bulk and
            // Temperature, so not every MappingMeshData flag is kept for that mesh.
            wrapper.set_MeshCanProvide(MappingMeshType.SourceMesh, MappingMeshData.Bulk | MappingMeshData.Temperature | MappingMeshData.Faces);
            wrapper.set_MeshTopology(MappingMeshType.TargetMesh, MappingTopologyType.Pyramid);
            wrapper.set_MeshVariableDataLayered(MappingMeshType.SourceMesh, true);
            Assert.Equal(MappingDataType.Lagrange, wrapper.get_MeshVariableDataType(MappingMeshType.TargetMesh));
            Assert.Equal(MappingThicknessType.Quadratic, wrapper.get_MeshThicknessType(MappingMeshType.SourceMesh));
            Assert.Equal(MappingMeshData.Bulk | MappingMeshData.Temperature, wrapper.get_MeshCanProvide(MappingMeshType.SourceMesh));
            Assert.Equal(MappingTopologyType.Pyramid, wrapper.get_MeshTopology(MappingMeshType.TargetMesh));
            Assert.True(wrapper.get_MeshVariableDataLayered(MappingMeshType.SourceMesh));

            wrapper.VariableType = MappingVariableType.Pressure;
            wrapper.ControlType = MappingControlType.User;
            wrapper.Weighting = WeightingType.Quartic;
            wrapper.OutsideOption = MappingOutsideOption.ProportionalEstimate;
            // Outside-node selection is switched on directly in the settings; the wrapper is
            // expected to report it as a bool along with a fixed default name.
            settings.SetProperty("GenerateSelectionForOutsideNodes", Melmedex.SolverManager.Proxies.MappingInterpolator.OnOffType.On);
            Assert.Equal(TransferVariableType.Pressure, settings.VariableType);
            Assert.Equal(WeightingType.Quartic, wrapper.Weighting);
            Assert.Equal(MappingOutsideOption.ProportionalEstimate, wrapper.OutsideOption);
            Assert.True(wrapper.CreateNameSelectionForOutsideNodes);
            Assert.Equal("Outside Nodes", wrapper.OutsideNodesName);

            // An unset legend bound reads as NaN rather than zero.
            Assert.True(double.IsNaN(wrapper.LegendMaximum));
            wrapper.LegendMaximum = 2.5e6;
            wrapper.SourceMinimum = 1000.0;
            wrapper.LegendRange = LegendRangeType.UserDefined;
            Assert.Equal(2.5e6, wrapper.LegendMaximum);
            Assert.Equal(1000.0, wrapper.SourceMinimum);
            Assert.Equal(LegendRangeType.UserDefined, wrapper.LegendRange);

            wrapper.RigidBodyTransformationType = Melmedex.Common.Interop.MappingWrapper.RigidBodyTransformationType.CoordinateSystemAlignment;
            wrapper.RigidTransformSourceCoordinateSystemId = 4;
            // Alignment nodes are kept per mesh and per node type: the target's RearTop gets 17,
            // while the source's, never set, reads 0.
            wrapper.PutUVAlignmentNode(MappingMeshType.TargetMesh, AlignmentNodeType.RearTop, 17);
            AnsBSTRColl selections = new AnsBSTRColl();
            selections.Add("Top");
            selections.Add("Side");
            // The two named selections come back joined by a comma with no space, as "Top,Side".
            wrapper.PutUVNamedSelections(selections);
            AnsDoubleColl angles = new AnsDoubleColl();
            // A null transform collection is accepted, and the angle collection is expected back
            // as the same instance.
            wrapper.PutDynamicCSYSDataForCoordSysAlignment(angles, null);
            IAnsDoubleColl anglesBack;
            IAnsDoubleColl transformsBack;
            wrapper.GetDynamicCSYSData(out anglesBack, out transformsBack);
            Assert.Equal(Melmedex.SolverManager.Proxies.MappingInterpolator.RigidBodyTransformationType.CoordinateSystemAlignment, settings.RigidBodyTransformationType);
            Assert.Equal(4, wrapper.RigidTransformSourceCoordinateSystemId);
            Assert.Equal(17, wrapper.GetUVAlignmentNode(MappingMeshType.TargetMesh, AlignmentNodeType.RearTop));
            Assert.Equal(0, wrapper.GetUVAlignmentNode(MappingMeshType.SourceMesh, AlignmentNodeType.RearTop));
            Assert.Equal("Top,Side", wrapper.UVNamedSelection);
            Assert.Same(angles, anglesBack);

            // Unit conversion is expected to be unavailable until DSUnited names a unit system.
            Assert.False(wrapper.IsInitialized);
            wrapper.DSUnited = "Newton millimeter";
            Assert.True(wrapper.IsInitialized);
            // With "Newton millimeter" the user length unit is the millimetre: 1.5 m gives 1500,
            // and 1.5 user units give 0.0015 m, each checked to 9 decimals.
            Assert.Equal(1500.0, wrapper.UnitConvertToUserDefined(new Quantity(1.5, "m"), "Length", false, false).Value, 9);
            Assert.Equal(0.0015, wrapper.UnitConvertToMKS(1.5, "Length", false, false).Value, 9);
            wrapper.Units = WBUnitSystemType.WBMetricMKS;
            // Pinball, stored as 1.5 above, is expected as 1500 once Units is set, the same factor
            // of 1000 as in the length conversion.
            Assert.Equal(1500.0, ((Quantity)SettingsTests.Property(wrapper, "Pinball").Value).Value, 9);
        }

        [Fact]
        public void UnsetBoundsStayUnsetAcrossAConversion()
        {
            MappingSettingsWrapper mapping = new MappingSettingsWrapper();
            mapping.VariableType = MappingVariableType.Temperature;
            // A temperature bound that was never set should stay NaN, both when read from the
            // mapping wrapper and after the validation wrapper converts it into the MKS system.
            Assert.True(double.IsNaN(mapping.SourceMaximum));
            MappingValidationSettingsWrapper validation = new MappingValidationSettingsWrapper();
            validation.Units = WBUnitSystemType.WBMetricMKS;
            validation.VariableType = MappingVariableType.Temperature;
            Assert.True(double.IsNaN(((Quantity)SettingsTests.Property(validation, "DisplayMinimumSourceValue").Value).Value));
        }

        [Fact]
        public void ResumedMappingSettingsKeepTheirVariableUnit()
        {
            MappingSettingsWrapper saved = new MappingSettingsWrapper();
            // The values are pressures, so the round trip below checks that they keep their unit.
            saved.VariableType = MappingVariableType.Pressure;
            saved.LegendMaximum = 2.5e6;
            saved.SourceMinimum = -5e4;
            ((IAnsProvideProperties)saved).SetQuantityProperty("LegendMinimum", 100, WBUnitSystemType.WBMetricBFT);
            MappingSettingsWrapper resumed = new MappingSettingsWrapper();
            resumed.Resume(saved.Save());
            // Saving the resumed wrapper must give the same text, so nothing is lost or
            // reformatted across Save and Resume.
            Assert.Equal(saved.Save(), resumed.Save());
            Assert.Equal(2.5e6, resumed.LegendMaximum);
            Assert.Equal(-5e4, resumed.SourceMinimum);
            // LegendMinimum was given as 100 in the WBMetricBFT system and is expected back as
            // 4788.0259 in the stored unit, about 47.88 per unit.
            Assert.Equal(4788.0259, Math.Round(resumed.LegendMinimum, 4));
            resumed.Units = WBUnitSystemType.WBMetricNMM;
            Quantity legend = (Quantity)SettingsTests.Property(resumed, "LegendMaximum").Value;
            // Under WBMetricNMM the 2.5e6 legend maximum is expected to read as 2.5 MPa, a factor
            // of 1e6.
            Assert.Equal(new object[] { 2.5, "MPa" }, new object[] { Math.Round(legend.Value, 9), legend.Unit });
        }

        [Fact]
        public void SettingsTranslationsKeepOrDropUnlistedValues()
        {
            MappingSettingsWrapper wrapper = new MappingSettingsWrapper();
            MappingSettings settings = (MappingSettings)wrapper.Settings;
            IAnsMappingSettings algorithm = wrapper;
            // An Undefined algorithm is ignored, leaving BucketVolume; an algorithm the host has
            // no member for, Kriging here, reads back as Undefined.
            algorithm.Algorithm = MappingAlgorithm.BucketVolume;
            algorithm.Algorithm = MappingAlgorithm.Undefined;
            Assert.Equal(MappingAlgorithm.BucketVolume, algorithm.Algorithm);
            settings.Algorithm = AlgorithmType.Kriging;
            Assert.Equal(MappingAlgorithm.Undefined, algorithm.Algorithm);

            ((IPointCloud)wrapper).OutsideRegionResults = MappingkOut.Undefined;
            // Writing Undefined for the outside-region results stores Zero in the settings, yet
            // the wrapper still reads Undefined back.
            Assert.Equal(kOutType.Zero, settings.KOut);
            Assert.Equal(MappingkOut.Undefined, ((IPointCloud)wrapper).OutsideRegionResults);

            wrapper.CorrFuncType = MappingKrigingCorrFuncType.Pow12;
            Assert.Equal(MappingKrigingCorrFuncType.Pow12, wrapper.CorrFuncType);
            // A number outside the enum, 42, is expected to clear the correlation function to
            // Undefined rather than keep Pow12.
            wrapper.CorrFuncType = (MappingKrigingCorrFuncType)42;
            Assert.Equal(KrigingCorrFuncType.Undefined, settings.KrigingCorrFunc);

            // Under user control a Linear weighting is ignored and 1/r3 stays; giving control back
            // to the program is expected to set 1/r2.
            wrapper.ControlType = MappingControlType.User;
            wrapper.Weighting = WeightingType.Type_1divr3;
            wrapper.Weighting = WeightingType.Linear;
            Assert.Equal(WeightingType.Type_1divr3, wrapper.Weighting);
            wrapper.ControlType = MappingControlType.Program;
            Assert.Equal(WeightingType.Type_1divr2, wrapper.Weighting);

            // The Adaptive2D, Generalized and BoundingBox members are kept, and the ANS_MO volume
            // and simple members written after them are ignored; Mapping reads the interpolation.
            wrapper.Geometry = MappingGeometryType.Adaptive2D;
            wrapper.Method = MappingMethod.Generalized;
            wrapper.Interpolation = MappingInterpolationType.BoundingBox;
            Assert.Equal(MappingInterpolationType.BoundingBox, wrapper.Mapping);
            wrapper.Geometry = MappingGeometryType.ANS_MO_GEO_VOLUME;
            wrapper.Method = MappingMethod.ANS_MO_METHOD_SIMPLE;
            Assert.Equal(MappingGeometryType.Adaptive2D, wrapper.Geometry);
            Assert.Equal(MappingMethod.Generalized, wrapper.Method);
            // The mapped-node selection switched on in the settings reads false until the variable
            // type becomes Stress, which also moves interpolation to TrueShape.
            settings.SetProperty("GenerateSelectionForMappedNodes", Melmedex.SolverManager.Proxies.MappingInterpolator.OnOffType.On);
            Assert.False(wrapper.CreateNameSelectionForMappedNodes);
            wrapper.VariableType = MappingVariableType.Stress;
            Assert.Equal(MappingInterpolationType.TrueShape, wrapper.Interpolation);
            Assert.True(wrapper.CreateNameSelectionForMappedNodes);

            // An Undefined data type is stored as given, and an out-of-range mesh number, 7, gives
            // an Undefined topology without a throw.
            wrapper.set_MeshVariableDataType(MappingMeshType.SourceMesh, MappingDataType.Undefined);
            Assert.Equal(MappingDataType.Undefined, wrapper.get_MeshVariableDataType(MappingMeshType.SourceMesh));
            Assert.Equal(MappingTopologyType.Undefined, wrapper.get_MeshTopology((MappingMeshType)7));
        }

        [Fact]
        public void FilterBitsAreTranslatedOneByOne()
        {
            MappingSettingsWrapper wrapper = new MappingSettingsWrapper();
            MappingSettings settings = (MappingSettings)wrapper.Settings;
            // The bits sum to 1182233; seven host bits are set but six flags are expected, so not
            // every bit has a flag of its own.
            wrapper.Filter = 1 + 8 + 16 + 512 + 131072 + 2048 + 1048576;
            Assert.Equal(AlgorithmFilters.Faces | AlgorithmFilters.Temperature | AlgorithmFilters.Vectors | AlgorithmFilters.InwardHeatRateDensity
                | AlgorithmFilters.DisplacementState | AlgorithmFilters.RotationCenter, settings.Filter);
            // Zero clears every flag rather than keeping the earlier ones.
            wrapper.Filter = 0;
            Assert.Equal(AlgorithmFilters.None, settings.Filter);
        }

        [Fact]
        public void PercentsAreFractionsToTheHost()
        {
            MappingSettingsWrapper wrapper = new MappingSettingsWrapper();
            MappingSettings settings = (MappingSettings)wrapper.Settings;
            // The host gives a fraction and the settings hold a percent: 1.5 is stored as 150 and
            // read back as 1.5.
            wrapper.ThicknessToleranceFactor = 1.5;
            Assert.Equal(150.0, settings.ThicknessToleranceFactor);
            Assert.Equal(1.5, wrapper.ThicknessToleranceFactor);
            // While relative bucket tolerance is at its starting value, 0.05 is stored as 5.0;
            // once it is turned off, the same 0.05 is stored unscaled.
            wrapper.BucketToleranceValue = 0.05;
            Assert.Equal(5.0, settings.BucketToleranceValue.Value, 9);
            Assert.Equal(0.05, wrapper.BucketToleranceValue, 9);
            settings.UseRelativeBucketTolerance = false;
            wrapper.BucketToleranceValue = 0.05;
            Assert.Equal(0.05, settings.BucketToleranceValue.Value);
        }

        [Fact]
        public void LayeredDataIsKnownOnlyForTheSourceMesh()
        {
            MappingSettingsWrapper wrapper = new MappingSettingsWrapper();
            // Layered data is held only for the source mesh: the target mesh throws
            // NotImplementedException both ways, while mesh 7 is ignored without a throw and
            // leaves the source flag false.
            Assert.Throws<NotImplementedException>(() => wrapper.get_MeshVariableDataLayered(MappingMeshType.TargetMesh));
            Assert.Throws<NotImplementedException>(() => wrapper.set_MeshVariableDataLayered(MappingMeshType.TargetMesh, true));
            wrapper.set_MeshVariableDataLayered((MappingMeshType)7, true);
            Assert.False(wrapper.get_MeshVariableDataLayered(MappingMeshType.SourceMesh));
        }

        [Fact]
        public void ValidationSettingsDriveTheValidation()
        {
            MappingValidationSettingsWrapper wrapper = new MappingValidationSettingsWrapper();
            MappingValidationSettings settings = (MappingValidationSettings)wrapper.Settings;
            wrapper.Units = WBUnitSystemType.WBMetricNMM;
            wrapper.VariableType = MappingVariableType.Pressure;
            // Values given under WBMetricNMM read back in MKS: 2.0 and 3.0 are expected as 2.0e6
            // and 3.0e6, and converting the stored MaximumAbsolute back to N·mm user units gives
            // 2.0 again.
            wrapper.Maximum = 2.0;
            wrapper.DisplayMaximum = 3.0;
            Assert.Equal(MappingVariableType.Pressure, wrapper.VariableType);
            Assert.Equal(2.0e6, wrapper.Maximum, 3);
            Assert.Equal(3.0e6, wrapper.DisplayMaximum, 3);
            // With nothing else set, the validation and output types start as Absolute.
            Assert.Equal(MappingValidationType.Absolute, wrapper.ValidationType);
            Assert.Equal(MappingValidationOutputType.Absolute, wrapper.OutputType);

            // Faces, Vertices and Bulk give only Faces and Vertices in the validation's target
            // mesh.
            wrapper.set_MeshCanProvide(MappingMeshType.TargetMesh, MappingMeshData.Faces | MappingMeshData.Vertices | MappingMeshData.Bulk);
            wrapper.IsolineLineType = MappingIsolineTypes.Band;
            wrapper.IsolineThickness = MappingIsolineThicknessTypes.Shaded;
            wrapper.LegendDivisions = 12;
            // Isoline display set in the settings reads as the Isolines option, and
            // DisplayInParent is expected to be false.
            settings.Display = DisplayOptions.Isoline;
            Assert.Equal(MeshData.Faces | MeshData.Vertices, settings.TargetMesh);
            Assert.Equal(MappingIsolineTypes.Band, wrapper.IsolineLineType);
            Assert.Equal(MappingIsolineThicknessTypes.Shaded, wrapper.IsolineThickness);
            Assert.Equal(12, settings.LegendDivisions);
            Assert.Equal(MappingValidationDisplayOption.Isolines, wrapper.DisplayOption);
            Assert.False(wrapper.DisplayInParent);

            wrapper.DSUnited = "Newton millimeter";
            Assert.True(wrapper.IsInitialized);
            Assert.Equal(2.0, wrapper.UnitConvertToUserDefined(settings.MaximumAbsolute, "Pressure", false, false).Value, 9);
        }

        [Fact]
        public void ValidationBoundsFollowTheOutputType()
        {
            MappingValidationSettingsWrapper wrapper = new MappingValidationSettingsWrapper();
            MappingValidationSettings settings = (MappingValidationSettings)wrapper.Settings;
            wrapper.Units = WBUnitSystemType.WBMetricMKS;
            wrapper.VariableType = MappingVariableType.Temperature;
            // The temperature minimum starts at 0 and takes 4.0 as given in the MKS system.
            Assert.Equal(0.0, wrapper.Minimum);
            wrapper.Minimum = 4.0;
            Assert.Equal(4.0, wrapper.Minimum, 9);

            // With SourceValue output the wrapper reports Fraction, and its Maximum and
            // DisplayMinimum reach a bound that starts at 0.
            settings.OutputType = ValidationOutputType.SourceValue;
            Assert.Equal(0.0, wrapper.Maximum);
            wrapper.Maximum = 6.0;
            wrapper.DisplayMinimum = 1.0;
            Assert.Equal(6.0, wrapper.Maximum, 9);
            Assert.Equal(1.0, wrapper.DisplayMinimum, 9);
            Assert.Equal(MappingValidationOutputType.Fraction, wrapper.OutputType);

            // Under Relative output, 0.2 and 0.3 go unscaled to Maximum and
            // DisplayMaximumRelative, while the source-value maximum keeps the 6.0 set earlier,
            // read as an SI temperature difference.
            settings.OutputType = ValidationOutputType.Relative;
            wrapper.Maximum = 0.2;
            wrapper.DisplayMaximum = 0.3;
            Assert.Equal(0.2, settings.Maximum);
            Assert.Equal(0.3, settings.DisplayMaximumRelative);
            Assert.Equal(6.0, settings.MaximumSourceValue.ConvertToUnitSystem("SI", "Temperature Difference").Value, 9);
        }

        [Fact]
        public void VariableTypeSetsTheUnitQuantity()
        {
            MappingValidationSettingsWrapper validation = new MappingValidationSettingsWrapper();
            MappingValidationSettings settings = (MappingValidationSettings)validation.Settings;
            // Under the starting validation type, temperature is measured as a Temperature
            // Difference; after switching to Parameters, the same variable type gives Temperature
            // and the wrapper reports no validation type.
            validation.VariableType = MappingVariableType.Temperature;
            Assert.Equal("Temperature Difference", settings.VariableUnitQuantity);
            settings.MapValidationType = Melmedex.SolverManager.Proxies.MappingInterpolator.MappingValidationType.Parameters;
            validation.VariableType = MappingVariableType.Temperature;
            Assert.Equal("Temperature", settings.VariableUnitQuantity);
            Assert.Equal(MappingValidationType.None, validation.ValidationType);
            // Thickness maps to the Length data type, and Angle is expected to read back as
            // itself.
            validation.VariableType = MappingVariableType.Thickness;
            Assert.Equal(Melmedex.SolverManager.ServerLib.SolverDataType.Length, settings.VariableType);
            validation.VariableType = MappingVariableType.Angle;
            Assert.Equal(MappingVariableType.Angle, validation.VariableType);

            MappingSettingsWrapper mapping = new MappingSettingsWrapper();
            // HeatTransferCoef sets the unit quantity, though the transfer variable type stays
            // Undefined.
            mapping.VariableType = MappingVariableType.HeatTransferCoef;
            Assert.Equal("Heat Transfer Coefficient", ((MappingSettings)mapping.Settings).VariableUnitQuantity);
            Assert.Equal(TransferVariableType.Undefined, ((MappingSettings)mapping.Settings).VariableType);
            // CTE throws KeyNotFoundException, yet the settings already hold CTE_Secant, so the
            // variable type is stored before the step that throws.
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => mapping.VariableType = MappingVariableType.CTE);
            Assert.Equal(TransferVariableType.CTE_Secant, ((MappingSettings)mapping.Settings).VariableType);
        }
    }
}
