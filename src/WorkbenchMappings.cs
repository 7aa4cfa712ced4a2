/*
 * Builds seven lookup tables that translate DSPhysicsType, DSSimulationType, WBUnitSystemType,
 * unit category names and MappingVariableType values into SolverPhysics, SolverDomain,
 * SolverDataType, WBUnitCategoryType or string values. All tables are filled by the static
 * constructor, which the runtime runs once per application domain, before the first read of any
 * property. Only the reverse variable table is derived rather than listed: it is computed from the
 * forward variable table, so it must be built after that table is complete. Each read-only
 * property hands out the live dictionary, so callers share one set of tables.
 */
using System;
using System.Collections.Generic;

using Melmedex.Common.Interop.DSObjectTypes;
using Melmedex.Common.Interop.WBUnitTypes;
using Melmedex.Common.Interop.MappingWrapper;

using Melmedex.SolverManager.ServerLib;

namespace Melmedex.SolverManager.WBWrappers
{
    /// <summary>
    /// Holds no per-instance state. Every member is static and reads a table that the constructor
    /// has already filled.
    /// </summary>
    internal static class WorkbenchMappings
    {
        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated key. Because this is a type
        /// initializer, such a throw would surface as TypeInitializationException, and the whole
        /// class would stay unusable for the rest of the application domain. Any new entry must
        /// therefore use a key not yet present in its table.
        /// </summary>
        static WorkbenchMappings()
        {
            // All seven dictionaries are created before any region fills them. They use the
            // default equality comparer, so the string-keyed category table matches names
            // case-sensitively.
            physicsTypeMappings = new Dictionary<DSPhysicsType, SolverPhysics>();
            analysisTypeMappings = new Dictionary<DSSimulationType, SolverDomain>();
            unitSystemMappings = new Dictionary<WBUnitSystemType, string>();
            unitCategoryMappings = new Dictionary<string, WBUnitCategoryType>();
            variableTypeMappings = new Dictionary<MappingVariableType, SolverDataType>();
            // This table is only allocated here. Its contents are computed further down, from the
            // finished forward table.
            reverseVariableTypeMappings = new Dictionary<SolverDataType,MappingVariableType>();
            variableTypeToQuantityNameMappings = new Dictionary<MappingVariableType, string>();

            #region DSPhysicsType -> SolverPhysics
            // Lookups need an exact key match. A DSPhysicsType value not listed in this region
            // makes the indexer throw KeyNotFoundException, while TryGetValue returns false for
            // it.
            physicsTypeMappings.Add(DSPhysicsType.DSStructuralType, SolverPhysics.Structural);
            physicsTypeMappings.Add(DSPhysicsType.DSThermalType, SolverPhysics.Thermal);
            physicsTypeMappings.Add(DSPhysicsType.DSMagneticType, SolverPhysics.Magnetic);
            physicsTypeMappings.Add(DSPhysicsType.DSElectricType, SolverPhysics.Electric);
            // The key is the bitwise OR of two members, so only a value carrying exactly that
            // combination resolves to ElectricThermal. A value that also has a third member's bits
            // set finds no entry. If the combined value ever equalled an existing key, the Add
            // would throw.
            physicsTypeMappings.Add(DSPhysicsType.DSElectricType | DSPhysicsType.DSThermalType, SolverPhysics.ElectricThermal);
            physicsTypeMappings.Add(DSPhysicsType.DSAcousticType, SolverPhysics.Acoustic);
            physicsTypeMappings.Add(DSPhysicsType.DSFluidType, SolverPhysics.Fluid);
            // This works the same way as the electric and thermal pair. The combined fluid and
            // structural value gets its own SolverPhysics entry, separate from the Fluid and
            // Structural entries.
            physicsTypeMappings.Add((DSPhysicsType.DSFluidType | DSPhysicsType.DSStructuralType), SolverPhysics.FluidStructural);
            #endregion

            #region DSAnalysisType -> SolverAnalysisTypes
            // Keys are unique but values are not, so this table cannot be inverted one-to-one.
            analysisTypeMappings.Add(DSSimulationType.DSStaticStructuralType, SolverDomain.Static);
            analysisTypeMappings.Add(DSSimulationType.DSTransientStructuralType, SolverDomain.Transient);
            analysisTypeMappings.Add(DSSimulationType.DSHarmonicResponseType, SolverDomain.Harmonic);
            analysisTypeMappings.Add(DSSimulationType.DSModalType, SolverDomain.Modal);
            analysisTypeMappings.Add(DSSimulationType.DSLinearBucklingType, SolverDomain.Buckling);
            analysisTypeMappings.Add(DSSimulationType.DSSteadyStateThermalType, SolverDomain.SteadyState);
            // This is the second key mapped to SolverDomain.Harmonic, next to
            // DSHarmonicResponseType. Code given only the domain cannot tell these two simulation
            // types apart.
            analysisTypeMappings.Add(DSSimulationType.DSHarmonicAcousticsType, SolverDomain.Harmonic);
            analysisTypeMappings.Add(DSSimulationType.DSResponseSpectrumType, SolverDomain.ResponseSpectrum);
            analysisTypeMappings.Add(DSSimulationType.DSRandomVibrationType, SolverDomain.RandomVibration);
            analysisTypeMappings.Add(DSSimulationType.DSTransientThermalType, SolverDomain.TransientThermal);
            #endregion

            #region WBUnitSystemType -> Material Unit System
            // Values are plain strings, and several keys share one. For example,
            // UnitSystem_Solver, WBMetricMKS, WBMetricMKSA and WBUSCUSTOMARY_MKS all yield
            // "DS_SOLV_MKS". No reverse table is built for this mapping.
            unitSystemMappings.Add(WBUnitSystemType.UnitSystem_Solver, "DS_SOLV_MKS");
            unitSystemMappings.Add(WBUnitSystemType.WBMetricBFT, "DS_SOLV_BFT");
            unitSystemMappings.Add(WBUnitSystemType.WBMetricBIN, "DS_SOLV_BIN");
            unitSystemMappings.Add(WBUnitSystemType.WBMetricCGS, "DS_SOLV_CGS");
            unitSystemMappings.Add(WBUnitSystemType.WBMetricMKS, "DS_SOLV_MKS");
            unitSystemMappings.Add(WBUnitSystemType.WBMetricNMM, "DS_SOLV_NMM");
            // These are variants that resolve to the same string as their base systems.
            // WBMetricMKSA gives the same result as WBMetricMKS, and WBMetricNMMA gives the same
            // result as WBMetricNMM.
            unitSystemMappings.Add(WBUnitSystemType.WBMetricMKSA, "DS_SOLV_MKS");
            unitSystemMappings.Add(WBUnitSystemType.WBMetricNMMA, "DS_SOLV_NMM");
            unitSystemMappings.Add(WBUnitSystemType.WBMetrictonnemJParaV, "DS_SOLV_UMKS");
            unitSystemMappings.Add(WBUnitSystemType.WBUSCUSTOMARY_LBM, "DS_SOLV_BFT");
            unitSystemMappings.Add(WBUnitSystemType.WBUSCUSTOMARY_SLG, "DS_SOLV_BIN");
            unitSystemMappings.Add(WBUnitSystemType.WBUSCUSTOMARY_CGS, "DS_SOLV_CGS");
            unitSystemMappings.Add(WBUnitSystemType.WBUSCUSTOMARY_MKS, "DS_SOLV_MKS");
            unitSystemMappings.Add(WBUnitSystemType.WBUSCUSTOMARY_NMM, "DS_SOLV_NMM");
            unitSystemMappings.Add(WBUnitSystemType.WBUSCUSTOMARY_UMKS, "DS_SOLV_UMKS");
            #endregion
            #region Unit category name -> WBUnitCategoryType
            // A category name of String.Empty resolves to WBDimensionless. A null name cannot be
            // looked up, because Dictionary throws ArgumentNullException for a null key.
            unitCategoryMappings.Add(String.Empty, WBUnitCategoryType.WBDimensionless);
            // Names must match exactly, including case and spaces. For example, "Angular Velocity"
            // is found, but "angular velocity" or "AngularVelocity" throws on the indexer.
            unitCategoryMappings.Add("Acceleration", WBUnitCategoryType.WBAcceleration);
            unitCategoryMappings.Add("Angle", WBUnitCategoryType.WBAngle);
            unitCategoryMappings.Add("Angular Velocity", WBUnitCategoryType.WBAngularVelocity);
            unitCategoryMappings.Add("Area", WBUnitCategoryType.WBArea);
            unitCategoryMappings.Add("Capacitance", WBUnitCategoryType.WBCapacitance);
            unitCategoryMappings.Add("Current", WBUnitCategoryType.WBCurrent);
            unitCategoryMappings.Add("Density", WBUnitCategoryType.WBDensity);
            unitCategoryMappings.Add("Electric Field", WBUnitCategoryType.WBElectricField);
            unitCategoryMappings.Add("Electric Flux Density", WBUnitCategoryType.WBElectricFluxDensity);
            unitCategoryMappings.Add("Energy", WBUnitCategoryType.WBEnergy);
            unitCategoryMappings.Add("Force", WBUnitCategoryType.WBForce);
            unitCategoryMappings.Add("Force Intensity", WBUnitCategoryType.WBForceIntensity);
            unitCategoryMappings.Add("Frequency", WBUnitCategoryType.WBFrequency);
            unitCategoryMappings.Add("Heat Flux", WBUnitCategoryType.WBHeatFlux);
            unitCategoryMappings.Add("Heat Generation", WBUnitCategoryType.WBHeatGeneration);
            unitCategoryMappings.Add("Inductance", WBUnitCategoryType.WBInductance);
            unitCategoryMappings.Add("Inverse Stress", WBUnitCategoryType.WBInverseStress);
            unitCategoryMappings.Add("Length", WBUnitCategoryType.WBLength);
            unitCategoryMappings.Add("Magnetic Field Intensity", WBUnitCategoryType.WBMagneticFieldIntensity);
            unitCategoryMappings.Add("Magnetic Flux", WBUnitCategoryType.WBMagneticFlux);
            unitCategoryMappings.Add("Magnetic Flux Density", WBUnitCategoryType.WBMagneticFluxDensity);
            unitCategoryMappings.Add("Mass", WBUnitCategoryType.WBMass);
            unitCategoryMappings.Add("Moment", WBUnitCategoryType.WBMoment);
            unitCategoryMappings.Add("Power", WBUnitCategoryType.WBPower);
            unitCategoryMappings.Add("Pressure", WBUnitCategoryType.WBPressure);
            unitCategoryMappings.Add("Relative Permeability", WBUnitCategoryType.WBRelativePermeability);
            unitCategoryMappings.Add("Relative Permittivity", WBUnitCategoryType.WBRelativePermittivity);
            unitCategoryMappings.Add("Section Modulus", WBUnitCategoryType.WBSectionModulus);
            unitCategoryMappings.Add("Specific Weight", WBUnitCategoryType.WBSpecificWeight);
            unitCategoryMappings.Add("Shear Strain", WBUnitCategoryType.WBShearStrain);
            unitCategoryMappings.Add("Stiffness", WBUnitCategoryType.WBStiffness);
            unitCategoryMappings.Add("Strain", WBUnitCategoryType.WBStrain);
            unitCategoryMappings.Add("Stress", WBUnitCategoryType.WBStress);
            unitCategoryMappings.Add("Strength", WBUnitCategoryType.WBStrength);
            unitCategoryMappings.Add("Temperature", WBUnitCategoryType.WBTemperature);
            unitCategoryMappings.Add("Time", WBUnitCategoryType.WBTime);
            unitCategoryMappings.Add("Velocity", WBUnitCategoryType.WBVelocity);
            unitCategoryMappings.Add("Voltage", WBUnitCategoryType.WBVoltage);
            unitCategoryMappings.Add("Volume", WBUnitCategoryType.WBVolume);
            unitCategoryMappings.Add("Gasket Stiffness", WBUnitCategoryType.WBGasketStiffness);
            unitCategoryMappings.Add("PSD Acceleration", WBUnitCategoryType.WBPSDAcceleration);
            unitCategoryMappings.Add("PSD Displacement", WBUnitCategoryType.WBPSDDisplacement);
            unitCategoryMappings.Add("PSD Velocity", WBUnitCategoryType.WBPSDVelocity);
            unitCategoryMappings.Add("Rotational Damping", WBUnitCategoryType.WBRotationalDamping);
            unitCategoryMappings.Add("Rotational Stiffness", WBUnitCategoryType.WBRotationalStiffness);
            unitCategoryMappings.Add("Translational Damping", WBUnitCategoryType.WBTranslationalDamping);
            unitCategoryMappings.Add("Angular Acceleration", WBUnitCategoryType.WBAngularAcceleration);
            unitCategoryMappings.Add("Seebeck Coefficient", WBUnitCategoryType.WBSeebeckCoefficient);
            unitCategoryMappings.Add("Decay Constant", WBUnitCategoryType.WBDecayConstant);
            unitCategoryMappings.Add("Fracture Energy", WBUnitCategoryType.WBFractureEnergy);
            unitCategoryMappings.Add("Shock Velocity", WBUnitCategoryType.WBShockVelocity);
            unitCategoryMappings.Add("Electric Conductance Per Unit Area", WBUnitCategoryType.WBElectricConductancePerUnitArea);
            unitCategoryMappings.Add("PSD Stress", WBUnitCategoryType.WBPSDStress);
            unitCategoryMappings.Add("PSD Strain", WBUnitCategoryType.WBPSDStrain);
            unitCategoryMappings.Add("PSD Force", WBUnitCategoryType.WBPSDForce);
            unitCategoryMappings.Add("PSD Moment", WBUnitCategoryType.WBPSDMoment);
            unitCategoryMappings.Add("PSD Pressure", WBUnitCategoryType.WBPSDPressure);
            unitCategoryMappings.Add("Force Per Angular Unit", WBUnitCategoryType.WBForcePerAngularUnit);
            unitCategoryMappings.Add("Impulse", WBUnitCategoryType.WBImpulse);
            unitCategoryMappings.Add("Impulse Per Angular Unit", WBUnitCategoryType.WBImpulsePerAngularUnit);
            // The lookup text and the enum member differ here. "Temperature Difference" resolves
            // to WBSmallTemperatureDifference, so callers must pass the string shown, not a name
            // built from the member.
            unitCategoryMappings.Add("Temperature Difference", WBUnitCategoryType.WBSmallTemperatureDifference);
            unitCategoryMappings.Add("Material Impedance", WBUnitCategoryType.WBMaterialImpedance);
            unitCategoryMappings.Add("Warping Factor", WBUnitCategoryType.WBWarpingFactor);
            unitCategoryMappings.Add("Thermal Conductance", WBUnitCategoryType.WBThermalConductance);
            unitCategoryMappings.Add("Inverse Length", WBUnitCategoryType.WBInverseLength);
            unitCategoryMappings.Add("Inverse Angle", WBUnitCategoryType.WBInverseAngle);
            unitCategoryMappings.Add("Thermal Capacitance", WBUnitCategoryType.WBThermalCapacitance);
            unitCategoryMappings.Add("Normalized Value", WBUnitCategoryType.WBNormalizedValue);
            #endregion

            #region MappingVariableType => SolverDataType
            // This table has 18 keys, the same 18 that the quantity name table below uses. Adding
            // a MappingVariableType in one table without the other leaves lookups in the second
            // table to fail.
            variableTypeMappings.Add(MappingVariableType.Undefined, SolverDataType.Undefined);
            variableTypeMappings.Add(MappingVariableType.HeatTransferCoef, SolverDataType.HeatTransferCoef);
            // The name is not carried over. ImportedLoad resolves to SolverDataType.Displacement,
            // not to a like-named member.
            variableTypeMappings.Add(MappingVariableType.ImportedLoad, SolverDataType.Displacement);
            variableTypeMappings.Add(MappingVariableType.Mass, SolverDataType.Mass);
            variableTypeMappings.Add(MappingVariableType.HeatFlux, SolverDataType.HeatFlux);
            variableTypeMappings.Add(MappingVariableType.HeatGeneration, SolverDataType.HeatGeneration);
            variableTypeMappings.Add(MappingVariableType.Pressure, SolverDataType.Pressure);
            variableTypeMappings.Add(MappingVariableType.Temperature, SolverDataType.Temperature);
            // CoordinateSystem and Thickness both resolve to SolverDataType.Length. This is one of
            // the shared values that the reverse loop has to collapse.
            variableTypeMappings.Add(MappingVariableType.CoordinateSystem, SolverDataType.Length);
            variableTypeMappings.Add(MappingVariableType.HeatRate, SolverDataType.HeatRate);
            variableTypeMappings.Add(MappingVariableType.Force, SolverDataType.Force);
            variableTypeMappings.Add(MappingVariableType.Velocity, SolverDataType.Velocity);
            variableTypeMappings.Add(MappingVariableType.Stress, SolverDataType.Stress);
            variableTypeMappings.Add(MappingVariableType.Strain, SolverDataType.Strain);
            variableTypeMappings.Add(MappingVariableType.Angle, SolverDataType.Angle);
            variableTypeMappings.Add(MappingVariableType.Thickness, SolverDataType.Length);
            // Undefined, Null and Unknown all resolve to SolverDataType.Undefined. Forward lookups
            // keep them distinct, but the reverse table holds only one of them.
            variableTypeMappings.Add(MappingVariableType.Null, SolverDataType.Undefined);
            variableTypeMappings.Add(MappingVariableType.Unknown, SolverDataType.Undefined);
            #endregion

            #region Constructing a reverse mapping for SolverDataType => MappingVariableType
            // This loop must run after every forward entry has been added. Moved earlier, it would
            // copy a partial table, and later Adds would not update the reverse copy. Worked
            // count: the 18 forward entries produce 15 reverse entries, because three keys
            // collapse into Undefined and two into Length.
            foreach (KeyValuePair<MappingVariableType, SolverDataType> kvp in variableTypeMappings)
            {
                // The indexer overwrites rather than throws, because the forward values are not
                // unique. Undefined receives three keys and Length receives two. The key kept for a
                // shared value is whichever of them the enumeration visits last. Changing which
                // duplicate comes later in the forward table can change the result, so do not rely
                // on a particular one.
                reverseVariableTypeMappings[kvp.Value] = kvp.Key;
            }
            #endregion

            #region MappingVariableType -> "Quantity Name" mappings
            // This table is independent of the SolverDataType table, so a type's quantity name
            // need not match its data type. ImportedLoad maps to Displacement above but to
            // "Length" here.
            variableTypeToQuantityNameMappings.Add(MappingVariableType.Undefined, "Dimensionless");
            variableTypeToQuantityNameMappings.Add(MappingVariableType.HeatTransferCoef, "Heat Transfer Coefficient");
            variableTypeToQuantityNameMappings.Add(MappingVariableType.ImportedLoad, "Length");
            // Mass is looked up as "Specific Weight", one of the category strings in the unit
            // category table. The string comparison there is exact.
            variableTypeToQuantityNameMappings.Add(MappingVariableType.Mass, "Specific Weight");
            variableTypeToQuantityNameMappings.Add(MappingVariableType.HeatFlux, "Heat Flux");
            variableTypeToQuantityNameMappings.Add(MappingVariableType.HeatGeneration, "Heat Generation");
            variableTypeToQuantityNameMappings.Add(MappingVariableType.Pressure, "Pressure");
            variableTypeToQuantityNameMappings.Add(MappingVariableType.Temperature, "Temperature");
            variableTypeToQuantityNameMappings.Add(MappingVariableType.CoordinateSystem, "Length");
            variableTypeToQuantityNameMappings.Add(MappingVariableType.HeatRate, "Heat Rate");
            variableTypeToQuantityNameMappings.Add(MappingVariableType.Force, "Force");
            variableTypeToQuantityNameMappings.Add(MappingVariableType.Velocity, "Velocity");
            variableTypeToQuantityNameMappings.Add(MappingVariableType.Angle, "Angle");
            variableTypeToQuantityNameMappings.Add(MappingVariableType.Stress, "Stress");
            variableTypeToQuantityNameMappings.Add(MappingVariableType.Strain, "Strain");
            variableTypeToQuantityNameMappings.Add(MappingVariableType.Thickness, "Length");
            variableTypeToQuantityNameMappings.Add(MappingVariableType.Null, "Dimensionless");
            variableTypeToQuantityNameMappings.Add(MappingVariableType.Unknown, "Dimensionless");
#endregion
        }

        /// <summary>
        /// This backing field is assigned only in the static constructor. Nothing in this class
        /// replaces it afterwards.
        /// </summary>
        private static Dictionary<DSPhysicsType, SolverPhysics> physicsTypeMappings;

        /// <summary>
        /// The getter returns the same Dictionary instance on every call. An Add or Remove by one
        /// caller is therefore seen by every other caller for the rest of the application domain.
        /// </summary>
        public static Dictionary<DSPhysicsType, SolverPhysics> PhysicsTypeMappings
        {
            get { return physicsTypeMappings; }
        }

        /// <summary>
        /// This dictionary is keyed by DSSimulationType and holds SolverDomain values. Two keys
        /// share Harmonic.
        /// </summary>
        private static Dictionary<DSSimulationType, SolverDomain> analysisTypeMappings;

        /// <summary>
        /// Like the other properties, this exposes the shared instance rather than a copy.
        /// </summary>
        public static Dictionary<DSSimulationType, SolverDomain> AnalysisTypeMappings
        {
            get { return analysisTypeMappings; }
        }

        /// <summary>
        /// These string values are compared by callers, not parsed here. Their text must stay
        /// exactly as written above.
        /// </summary>
        private static Dictionary<WBUnitSystemType, string> unitSystemMappings;
        public static Dictionary<WBUnitSystemType, string> UnitSystemMappings
        {
            get { return unitSystemMappings; }
        }
        /// <summary>
        /// This is the only table keyed by string, so it is the only one whose lookups depend on
        /// the casing and spacing of the caller's text.
        /// </summary>
        private static Dictionary<string, WBUnitCategoryType> unitCategoryMappings;
        public static Dictionary<string, WBUnitCategoryType> UnitCategoryMappings
        {
            get { return unitCategoryMappings; }
        }
        /// <summary>
        /// ReverseVariableTypeMappings was computed from this dictionary once. Changing this
        /// dictionary later does not update the reverse one.
        /// </summary>
        private static Dictionary<MappingVariableType, SolverDataType> variableTypeMappings;
        public static Dictionary<MappingVariableType, SolverDataType> VariableTypeMappings
        {
            get { return variableTypeMappings; }
        }
        /// <summary>
        /// This table holds 15 entries. For the shared values Undefined and Length it keeps only
        /// one of the forward keys.
        /// </summary>
        private static Dictionary<SolverDataType, MappingVariableType> reverseVariableTypeMappings;
        public static Dictionary<SolverDataType, MappingVariableType> ReverseVariableTypeMappings
        {
            get { return reverseVariableTypeMappings; }
        }
        /// <summary>
        /// This table has the same 18 keys as the variable type table. Undefined, Null and Unknown
        /// all resolve to "Dimensionless".
        /// </summary>
        private static Dictionary<MappingVariableType, string> variableTypeToQuantityNameMappings;
        /// <summary>
        /// The getter returns the shared dictionary, like every other property in this class. An
        /// edit through it affects all later lookups.
        /// </summary>
        public static Dictionary<MappingVariableType, string> VariableTypeToQuantityNameMappings
        {
            get { return variableTypeToQuantityNameMappings; }
        }
    }
}
