/*
 * Adapts a MappingValidationSettings object to the workbench validation, reverse-mapping, DBA,
 * source-value and unit-conversion interfaces. Enum properties translate proxy enum values into
 * interop enum values one case at a time, and an unmatched value falls back to a default. The
 * limit properties pick their storage by OutputType. Absolute and SourceValue limits are
 * Quantities, read in SI through VariableUnitQuantity and written in this.Units through
 * SetQuantityProperty, while other output types use plain doubles. VariableType sets
 * VariableUnitQuantity from MapValidationType at the time of the call, so the validation type has
 * to be set before the variable type.
 */
using Melmedex.SolverManager.ServerLib;
using Melmedex.SolverManager.ServerLib.ClientApi;
using Melmedex.Common.Interop.MappingWrapper;
using Melmedex.Core.Units;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.SolverManager.Proxies.MappingInterpolator;
using MappingValidationType = Melmedex.Common.Interop.MappingWrapper.MappingValidationType;
using ProxyValidationType = Melmedex.SolverManager.Proxies.MappingInterpolator.MappingValidationType;

namespace Melmedex.SolverManager.WBWrappers
{
    /// <summary>
	/// Wrapper of the MappingValidationSettings that is called by workbench MappingInterpolator.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
    public class MappingValidationSettingsWrapper : SolverSettingsWrapper, IAnsMappingValidationSettings, IAnsReverseMappingValidationSettings, IAnsDBAValidationSettings, IAnsSourceValueValidationSettings, IUnitConvertHelper
    {
        /// <summary>
        /// The cast uses `as`, so a base settings object of another type yields null here. Every
        /// member of this class would then throw a NullReferenceException.
        /// </summary>
        private MappingValidationSettings ValidationSettings { get { return Settings as MappingValidationSettings; } }

        /// <summary>
        /// constructor needed for registration work
        /// </summary>
        public MappingValidationSettingsWrapper()
            : base(new MappingValidationSettings())
        {
            SolverManagerClient solverclient = SolverManagerClient.Instance;
        }

        /// <summary>
        /// Wraps a settings object supplied by the caller, instead of the new
        /// MappingValidationSettings that the parameterless constructor creates.
        /// </summary>
        public MappingValidationSettingsWrapper(MappingValidationSettings settingsToWrap) : base(settingsToWrap)
        {
        }

        #region IAnsMappingValidationSettings members

        public MappingValidationType ValidationType
        {
            get
            {
                // Each proxy value is matched to the interop value of the same meaning. Any other
                // proxy value, such as Parameters, is reported as None.
                if (ValidationSettings.MapValidationType == ProxyValidationType.Absolute)
                    return MappingValidationType.Absolute;
                else if (ValidationSettings.MapValidationType == ProxyValidationType.DBA)
                    return MappingValidationType.DBA;
                else if (ValidationSettings.MapValidationType == ProxyValidationType.Relative)
                    return MappingValidationType.Relative;
                else if (ValidationSettings.MapValidationType == ProxyValidationType.SourceValue)
                    return MappingValidationType.SourceValue;
                else
                    return MappingValidationType.None;
            }
        }

        public int Id
        {
            get { return ValidationSettings.Id; }
            set { ValidationSettings.Id = value; }
        }

        public MappingValidationDisplayOption DisplayOption
        {
            get
            {
                // Display options map one to one, except that Isoline becomes Isolines. Any value
                // not listed reads as Off.
                if (ValidationSettings.Display == DisplayOptions.Off)
                    return MappingValidationDisplayOption.Off;
                else if (ValidationSettings.Display == DisplayOptions.Warning)
                    return MappingValidationDisplayOption.Warning;
                else if (ValidationSettings.Display == DisplayOptions.Average)
                    return MappingValidationDisplayOption.Average;
                else if (ValidationSettings.Display == DisplayOptions.Maximum)
                    return MappingValidationDisplayOption.Maximum;
                else if (ValidationSettings.Display == DisplayOptions.OffAverage)
                    return MappingValidationDisplayOption.OffAverage;
                else if (ValidationSettings.Display == DisplayOptions.OffMaximum)
                    return MappingValidationDisplayOption.OffMaximum;
                else if (ValidationSettings.Display == DisplayOptions.Isoline)
                    return MappingValidationDisplayOption.Isolines;
                else
                    return MappingValidationDisplayOption.Off;
            }
        }

        public double Maximum
        {
            get
            {
                // Absolute and SourceValue output keep the limit as a Quantity. An undefined value
                // reads as 0.0; otherwise the value is converted to SI for the quantity named by
                // VariableUnitQuantity. Every other output type returns the plain Maximum double
                // with no conversion.
                if (ValidationSettings.OutputType == ValidationOutputType.Absolute)
                {
                    if (ValidationSettings.IsUndefined(ValidationSettings.MaximumAbsolute.Value))
                        return 0.0;
                    else
                    {
                        // The conversion depends on VariableUnitQuantity, which the VariableType
                        // setter assigns, so a stale variable type gives a value in the wrong
                        // quantity.
                        Quantity quantity = ValidationSettings.MaximumAbsolute.ConvertToUnitSystem("SI", ValidationSettings.VariableUnitQuantity);
                        return quantity.Value;
                    }
                }
                else if (ValidationSettings.OutputType == ValidationOutputType.SourceValue)
                {
                    if (ValidationSettings.IsUndefined(ValidationSettings.MaximumSourceValue.Value))
                        return 0.0;
                    else
                    {
                        Quantity quantity = ValidationSettings.MaximumSourceValue.ConvertToUnitSystem("SI", ValidationSettings.VariableUnitQuantity);
                        return quantity.Value;
                    }
                }
                else
                    return ValidationSettings.Maximum;
            }
            set
            {
                // The setter follows the same three branches as the getter. For quantity branches,
                // the incoming number is taken in this.Units and written by property name, so the
                // name string must match the settings property exactly.
                if (ValidationSettings.OutputType == ValidationOutputType.Absolute)
                {
                    // The write only happens when the existence probe returns a Quantity;
                    // otherwise the assignment is silently dropped.
                    Quantity oldValue = ValidationSettings.GetProperty("MaximumAbsolute") as Quantity;
                    if (oldValue != null)
                        this.SetQuantityProperty("MaximumAbsolute", value, this.Units);
                }
                else if (ValidationSettings.OutputType == ValidationOutputType.SourceValue)
                {
                    // Same guard as the absolute branch, applied to the source-value limit.
                    Quantity oldValue = ValidationSettings.GetProperty("MaximumSourceValue") as Quantity;
                    if (oldValue != null)
                        this.SetQuantityProperty("MaximumSourceValue", value, this.Units);
                }
                else
                    ValidationSettings.Maximum = value;
            }
        }

        public double Minimum
        {
            get
            {
                // Mirrors Maximum: an undefined quantity limit reads as 0.0, a defined one is
                // converted to SI, and non-quantity output types return the plain Minimum.
                if (ValidationSettings.OutputType == ValidationOutputType.Absolute)
                {
                    if ( ValidationSettings.IsUndefined(ValidationSettings.MinimumAbsolute.Value))
                        return 0.0;
                    else
                    {
                        Quantity quantity = ValidationSettings.MinimumAbsolute.ConvertToUnitSystem("SI", ValidationSettings.VariableUnitQuantity);
                        return quantity.Value;
                    }
                }
                else if (ValidationSettings.OutputType == ValidationOutputType.SourceValue)
                {
                    if (ValidationSettings.IsUndefined(ValidationSettings.MinimumSourceValue.Value))
                        return 0.0;
                    else
                    {
                        Quantity quantity = ValidationSettings.MinimumSourceValue.ConvertToUnitSystem("SI", ValidationSettings.VariableUnitQuantity);
                        return quantity.Value;
                    }
                }
                else
                    return ValidationSettings.Minimum;
            }
            set
            {
                // Same branch order and existence guard as the Maximum setter, applied to the
                // minimum properties.
                if (ValidationSettings.OutputType == ValidationOutputType.Absolute)
                {
                    Quantity oldValue = ValidationSettings.GetProperty("MinimumAbsolute") as Quantity;
                    if (oldValue != null)
                        this.SetQuantityProperty("MinimumAbsolute", value, this.Units);
                }
                else if (ValidationSettings.OutputType == ValidationOutputType.SourceValue)
                {
                    Quantity oldValue = ValidationSettings.GetProperty("MinimumSourceValue") as Quantity;
                    if (oldValue != null)
                        this.SetQuantityProperty("MinimumSourceValue", value, this.Units);
                }
                else
                    ValidationSettings.Minimum = value;
            }
        }

        public int NumberOfItems
        {
            get { return ValidationSettings.NumberOfItems; }
            set { ValidationSettings.NumberOfItems = value; }
        }

        /// <summary>
        /// Read-only here; this wrapper exposes no way to change the scale.
        /// </summary>
        public double Scale
        {
            get { return ValidationSettings.Scale; }
        }

        public double PercentError
        {
            get { return ValidationSettings.PercentError; }
            set { ValidationSettings.PercentError = value; }
        }

        public MappingValidationOutputType OutputType 
        {
            get
            {
                // Only Absolute maps to Absolute. SourceValue and every other output type are
                // reported as Fraction, even though Maximum and Minimum treat SourceValue as a
                // quantity.
                if(ValidationSettings.OutputType == ValidationOutputType.Absolute)
                    return MappingValidationOutputType.Absolute;
                else
                    return MappingValidationOutputType.Fraction;
            }
        }

        #endregion

        #region IAnsValidationSettings members

        public MappingVariableType VariableType
        {
            // The dictionary indexer throws KeyNotFoundException if the stored variable type has
            // no entry in the reverse table.
            get { return WorkbenchMappings.ReverseVariableTypeMappings[ValidationSettings.VariableType]; }
            set 
            {
                // The variable type and its unit quantity are written together, because every
                // quantity limit getter converts with VariableUnitQuantity.
                ValidationSettings.VariableType = WorkbenchMappings.VariableTypeMappings[value];
                ValidationSettings.VariableUnitQuantity = WorkbenchMappings.VariableTypeToQuantityNameMappings[value];
                // If not in Parameters, and the Validation type is Temperature, must be a temperature difference
                if ((ValidationSettings.MapValidationType != ProxyValidationType.Parameters) && 
                    (value == MappingVariableType.Temperature))
                    ValidationSettings.VariableUnitQuantity = "Temperature Difference";
            }
        }

        /// <summary>
        /// Rebuilds the proxy flag set from zero, copying Faces, Nodes, Elements and Vertices one
        /// bit at a time. Faces|Nodes becomes the proxy Faces|Nodes, and any other bits are
        /// dropped. The result replaces the previous value rather than merging with it.
        /// </summary>
        public void set_MeshCanProvide(MappingMeshType meshType, MappingMeshData meshData)
        {
            Proxies.MappingInterpolator.MeshData shimMeshData = 0;

            // The test `(flag & meshData) == flag` is true only when that whole flag is present in
            // the input.
            if ((MappingMeshData.Faces & meshData) == MappingMeshData.Faces)
                shimMeshData |= Proxies.MappingInterpolator.MeshData.Faces;
            if ((MappingMeshData.Nodes & meshData) == MappingMeshData.Nodes)
                shimMeshData |= Proxies.MappingInterpolator.MeshData.Nodes;
            if ((MappingMeshData.Elements & meshData) == MappingMeshData.Elements)
                shimMeshData |= Proxies.MappingInterpolator.MeshData.Elements;
            if ((MappingMeshData.Vertices & meshData) == MappingMeshData.Vertices)
                shimMeshData |= Proxies.MappingInterpolator.MeshData.Vertices;

            // A mesh type other than SourceMesh or TargetMesh leaves both meshes unchanged.
            if (meshType == MappingMeshType.SourceMesh)
                ValidationSettings.SourceMesh = shimMeshData;
            else if (meshType == MappingMeshType.TargetMesh)
                ValidationSettings.TargetMesh = shimMeshData;
        }
        #endregion

        #region IAnsDBAValidationSettingsMembers

        public int LegendDivisions
        {
            get { return ValidationSettings.LegendDivisions; }
            set { ValidationSettings.LegendDivisions = value; }
        }

        /// <summary>
        /// Write-only pass-through, with no getter on this wrapper.
        /// </summary>
        public object DSUnited
        {
            set { ValidationSettings.DSUnited = value; }
        }

        public IAnsMappingSettings ParentSettings
        {
            set { ValidationSettings.ParentSettings = value; }
        }

        public int NumPoints
        {
            get { return ValidationSettings.NumPoints; }
            set { ValidationSettings.NumPoints = value; }
        }

        public bool DisplayInParent
        {
            get
            {
                // Any proxy value other than Off reads as true.
                if (ValidationSettings.DisplayInParent == Proxies.MappingInterpolator.OnOffType.Off)
                    return false;
                else
                    return true;
            }
        }
        #endregion




        public double DisplayMaximum
        {
            get
            {
                // Same scheme as Maximum, except that non-quantity output types use
                // DisplayMaximumRelative.
                if (ValidationSettings.OutputType == ValidationOutputType.Absolute)
                {
                    if (ValidationSettings.IsUndefined(ValidationSettings.DisplayMaximumAbsolute.Value))
                        return 0.0;
                    else
                    {
                        Quantity quantity = ValidationSettings.DisplayMaximumAbsolute.ConvertToUnitSystem("SI", ValidationSettings.VariableUnitQuantity);
                        return quantity.Value;
                    }
                }
                else if (ValidationSettings.OutputType == ValidationOutputType.SourceValue)
                {
                    if (ValidationSettings.IsUndefined(ValidationSettings.DisplayMaximumSourceValue.Value))
                        return 0.0;
                    else
                    {
                        Quantity quantity = ValidationSettings.DisplayMaximumSourceValue.ConvertToUnitSystem("SI", ValidationSettings.VariableUnitQuantity);
                        return quantity.Value;
                    }
                }
                else
                    return ValidationSettings.DisplayMaximumRelative;
            }
            set
            {
                // Unlike the Maximum setter, there is no existence check here, so the quantity is
                // written by name whatever the current property holds.
                if (ValidationSettings.OutputType == ValidationOutputType.Absolute)
                    this.SetQuantityProperty("DisplayMaximumAbsolute", value, this.Units);
                else if (ValidationSettings.OutputType == ValidationOutputType.SourceValue)
                    this.SetQuantityProperty("DisplayMaximumSourceValue", value, this.Units);
                else
                    ValidationSettings.DisplayMaximumRelative = value;
            }
        }

        public double DisplayMinimum
        {
            get
            {
                // Mirrors DisplayMaximum, using the minimum quantities and DisplayMinimumRelative.
                if (ValidationSettings.OutputType == ValidationOutputType.Absolute)
                {
                    if (ValidationSettings.IsUndefined(ValidationSettings.DisplayMinimumAbsolute.Value))
                        return 0.0;
                    else
                    {
                        Quantity quantity = ValidationSettings.DisplayMinimumAbsolute.ConvertToUnitSystem("SI", ValidationSettings.VariableUnitQuantity);
                        return quantity.Value;
                    }
                }
                else if (ValidationSettings.OutputType == ValidationOutputType.SourceValue)
                {
                    if (ValidationSettings.IsUndefined(ValidationSettings.DisplayMinimumSourceValue.Value))
                        return 0.0;
                    else
                    {
                        Quantity quantity = ValidationSettings.DisplayMinimumSourceValue.ConvertToUnitSystem("SI", ValidationSettings.VariableUnitQuantity);
                        return quantity.Value;
                    }
                }
                else
                    return ValidationSettings.DisplayMinimumRelative;
            }
            set
            {
                // Writes directly by name without the existence check used by the Minimum setter.
                if (ValidationSettings.OutputType == ValidationOutputType.Absolute)
                    this.SetQuantityProperty("DisplayMinimumAbsolute", value, this.Units);
                else if (ValidationSettings.OutputType == ValidationOutputType.SourceValue)
                    this.SetQuantityProperty("DisplayMinimumSourceValue", value, this.Units);
                else
                    ValidationSettings.DisplayMinimumRelative = value;
            }
        }

        public MappingIsolineTypes IsolineLineType 
        {
            get 
            {
                // Line and Band map across. Any other stored value reads as Line.
                if(ValidationSettings.IsolineLineType == IsolineLineTypes.Line)
                    return MappingIsolineTypes.Line;
                else if(ValidationSettings.IsolineLineType == IsolineLineTypes.Band)
                    return MappingIsolineTypes.Band;
                return MappingIsolineTypes.Line;
            }
            set
            {
                // A value that is neither Line nor Band leaves the stored type unchanged.
                if (value == MappingIsolineTypes.Line)
                    ValidationSettings.IsolineLineType = IsolineLineTypes.Line;
                else if (value == MappingIsolineTypes.Band)
                    ValidationSettings.IsolineLineType = IsolineLineTypes.Band;
            }
        }

        public MappingIsolineThicknessTypes IsolineThickness 
        {
            get 
            {
                // Thin, Thick and Shaded map across. Any other stored value reads as Thin.
                if(ValidationSettings.IsolineLineThickness == IsolineLineThicknessTypes.Thin)
                    return MappingIsolineThicknessTypes.Thin;
                else if(ValidationSettings.IsolineLineThickness == IsolineLineThicknessTypes.Thick)
                    return MappingIsolineThicknessTypes.Thick;
                else if(ValidationSettings.IsolineLineThickness == IsolineLineThicknessTypes.Shaded)
                    return MappingIsolineThicknessTypes.Shaded;
                return MappingIsolineThicknessTypes.Thin;
            }
            set
            {
                // An unmatched value leaves the stored thickness unchanged.
                if (value == MappingIsolineThicknessTypes.Thin)
                    ValidationSettings.IsolineLineThickness = IsolineLineThicknessTypes.Thin;
                else if (value == MappingIsolineThicknessTypes.Thick)
                    ValidationSettings.IsolineLineThickness = IsolineLineThicknessTypes.Thick;
                else if (value == MappingIsolineThicknessTypes.Shaded)
                    ValidationSettings.IsolineLineThickness = IsolineLineThicknessTypes.Shaded;
            }
        }


        #region IUnitConvertHelper Members

        /// <summary>
        /// Forwards to the settings' own UnitConvertHelper. SolverSettingWrapper casts its parent
        /// to IUnitConvertHelper and, when IsInitialized is true, converts through these methods
        /// instead of its own unit-system table.
        /// </summary>
        public Quantity UnitConvertToMKS(double dValue, string quantityName, bool angleInDegree, bool metricTemperatureInCelsius)
        {
            return ValidationSettings.UnitConvertHelper.UnitConvertToMKS(dValue, quantityName, angleInDegree, metricTemperatureInCelsius);
        }

        public Quantity UnitConvertToUserDefined(Quantity value, string quantityName, bool angleInDegree, bool metricTemperatureInCelsius)
        {
            return ValidationSettings.UnitConvertHelper.UnitConvertToUserDefined(value, quantityName, angleInDegree, metricTemperatureInCelsius);
        }

        /// <summary>
        /// When this is false, SolverSettingWrapper skips the helper and converts with its own
        /// unit-system mapping.
        /// </summary>
        public bool IsInitialized
        {
            get { return ValidationSettings.UnitConvertHelper.IsInitialized; }
        }


        #endregion

    }
}
