using System;
using Melmedex.Common.Interop.WBPropertyBrowsing;
using Melmedex.SolverManager.ServerLib;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Units;

namespace Melmedex.SolverManager.WBWrappers
{
	[System.Runtime.InteropServices.ComVisible(true)]
	public class SolverSettingWrapper : IAnsProperty
	{
		// Parent
		private SolverSettingsWrapper parent;

		// Data spec and name
		private string propertyName;
		private DataSpec spec;

		// Tag
		private object tag;

		/// <summary>
		/// The setting holds no value of its own; every read and write goes through
		/// parent.WrappedSettings under propertyName.
		/// </summary>
		public SolverSettingWrapper(String propertyName, DataSpec spec, SolverSettingsWrapper parent)
		{
			this.propertyName = propertyName;
			this.spec = spec;
			this.parent = parent;
		}

		#region IAnsProperty Members

		public string Name
		{
			get
			{
				return this.propertyName;
			}
		}

		public string DisplayName
		{
			get
			{
				return parent.WrappedSettings.GetLocalizedString(spec.Label);
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public string GroupName
		{
			get
			{
				return parent.WrappedSettings.GetLocalizedString(spec.Group);
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public int ID
		{
			get
			{
				// The hash is per instance, so IDs change with each new wrapper.
				// Math.Abs(int.MinValue) throws OverflowException, and the modulus only folds
				// int.MaxValue to 0.
				return Math.Abs(this.GetHashCode()) % int.MaxValue;
			}
		}

		public AnsPropertyAccess Access
		{
			get
			{
				// Both Input and Output specs are reported as modifiable, and any other access
				// value as no access at all.
				if (spec.Access == SpecAccess.ReadOnly)
					return AnsPropertyAccess.ansBrowse;
				else if (spec.Access == SpecAccess.Input || spec.Access == SpecAccess.Output)
					return AnsPropertyAccess.ansModify;
				else
					return AnsPropertyAccess.ansNone;
			}
		}

		public object Owner
		{
			get
			{
				return this.parent;
			}
		}

		public object Tag
		{
			get
			{
				return this.tag;
			}
			set
			{
				this.tag = value;
			}
		}

		public ushort Type
		{
			get
			{
				Type valueType = spec.DataType;
				System.Runtime.InteropServices.VarEnum type;

				if (valueType == typeof(int))
				{
					type = System.Runtime.InteropServices.VarEnum.VT_I4;
				}
				else if (valueType == typeof(double))
				{
					type = System.Runtime.InteropServices.VarEnum.VT_R8;
				}
				else if (valueType == typeof(bool))
				{
					type = System.Runtime.InteropServices.VarEnum.VT_BOOL;
				}
				else if (valueType == typeof(string))
				{
					type = System.Runtime.InteropServices.VarEnum.VT_BSTR;
				}
				else
				{
					// Every other type, Quantity and enums included, is reported as a VARIANT.
					type = System.Runtime.InteropServices.VarEnum.VT_VARIANT;
				}

				return (ushort)type;
			}
		}

		public object Value
		{
			get
			{
				string unitSystem = this.parent.WrappedSettings.UnitSystemName;

				// Normal case, prop doesn't require conversion or no unit system is defined
				if (spec.DataType != typeof(Quantity) || string.IsNullOrEmpty(unitSystem))
					return parent.WrappedSettings.GetProperty(propertyName);

				// WBU case, convert to display units, if one is defined
				Quantity value = parent.WrappedSettings.GetProperty(propertyName) as Quantity;
				string quantityName = null;
				QuantitySpec quantitySpec = spec as QuantitySpec;
				if (quantitySpec == null || quantitySpec.QuantityName == null || quantitySpec.QuantityName == string.Empty)
				{
					// If the spec didn't provide a meaningful quantity name, try to infer one from the MKS unit of the value
					quantityName = UnitsManager.GetQuantityNamesForUnit(value.Unit)[0];
				}
				else
				{
					quantityName = quantitySpec.QuantityName;
				}

				Quantity output = null;

				IUnitConvertHelper converter = parent as IUnitConvertHelper;

				// An initialized converter on the parent takes precedence over every built-in
				// mapping below.
				if (converter!= null && converter.IsInitialized)
				{
					output = converter.UnitConvertToUserDefined(value, quantityName, parent.AngleInDegrees, parent.MetricTemperatureInCelsius);
				}
				else if (quantityName == "Angle")
				{
					string outputUnitName;
					// Check if angle display units are degrees
					if (parent.AngleInDegrees)
					{
						outputUnitName = UnitsManager.GetQuantityUnitForUnitSystem("microMKS", "Angle");
					}
					else
					{
						outputUnitName = UnitsManager.GetQuantityUnitForUnitSystem("DS_SOLV_MKS", "Angle");
					}

					output = value.ConvertUnit(outputUnitName);
				}
				else
				{
					// When the branch is not taken, unitSystem keeps the raw solver name. Solver
					// names not listed also stay unchanged.
					if (!parent.MetricTemperatureInCelsius || quantityName == "Force" || quantityName == "Pressure" ||
						(quantityName == "Heat Transfer Coefficient" && !parent.MetricTemperatureInCelsius))
					{
						// Map the solver unit system to its display unit system
						if (parent.WrappedSettings.UnitSystemName == "DS_SOLV_CGS")
						{
							unitSystem = "CGS";
						}
						else if (parent.WrappedSettings.UnitSystemName == "DS_SOLV_MKS")
						{
							unitSystem = "SI";
						}
						else if (parent.WrappedSettings.UnitSystemName == "DS_SOLV_NMM")
						{
							unitSystem = "Newton millimeter";
						}
						else if (parent.WrappedSettings.UnitSystemName == "DS_SOLV_UMKS")
						{
							unitSystem = "microMKS";
						}
						else if (parent.WrappedSettings.UnitSystemName == "DS_SOLV_BFT")
						{
							unitSystem = "English Engineering";
						}
						else if (parent.WrappedSettings.UnitSystemName == "DS_SOLV_BIN")
						{
							unitSystem = "US Engineering";
						}
						
					}

					output = value.ConvertToUnitSystem(unitSystem, quantityName);
				}

				return output;
			}
			// For quantities the incoming value must be a string holding a number; anything else
			// makes the cast or double.Parse throw.
			set
			{
				// Not a quantity, so set the value directly
				if (spec.DataType != typeof(Quantity))
				{
					// Translate integers for certain types
					SetWrappedSettingValue(this, value);
					return;
				}

				Quantity currentValue = parent.WrappedSettings.GetProperty(propertyName) as Quantity;
				string quantityName = null;

				QuantitySpec quantitySpec = spec as QuantitySpec;

				if (quantitySpec == null || quantitySpec.QuantityName == null || quantitySpec.QuantityName == string.Empty)
				{
					// If the spec didn't provide a meaningful quantity name, try to infer one from the MKS unit of the value
					quantityName = UnitsManager.GetQuantityNamesForUnit(currentValue.Unit)[0];
				}
				else
				{
					quantityName = quantitySpec.QuantityName;
				}

				Quantity newQuantity;
				IUnitConvertHelper converter = parent as IUnitConvertHelper;

				if (converter != null && converter.IsInitialized)
				{
					newQuantity = converter.UnitConvertToMKS(double.Parse((string)value), quantityName, parent.AngleInDegrees, parent.MetricTemperatureInCelsius);	
				}
				else
				{
					string inputUnitName = null;

					// No unit system: the number is in the stored unit, as the getter shows it
					if (string.IsNullOrEmpty(parent.WrappedSettings.UnitSystemName))
					{
						inputUnitName = currentValue.Unit;
					}
					else if (quantityName == "Angle")
					{
						// Check if angle display units are degrees
						if (parent.AngleInDegrees)
						{
							inputUnitName = UnitsManager.GetQuantityUnitForUnitSystem("microMKS", "Angle");
						}
						else
						{
							inputUnitName = UnitsManager.GetQuantityUnitForUnitSystem("DS_SOLV_MKS", "Angle");
						}
					}
					else if (!parent.MetricTemperatureInCelsius || quantityName == "Force" || quantityName == "Pressure" || 
					         (quantityName == "Heat Transfer Coefficient" && !parent.MetricTemperatureInCelsius))
					{
						string unitSystemName = null;
						
						// Map the solver unit system to its display unit system
						if (parent.WrappedSettings.UnitSystemName == "DS_SOLV_CGS")
						{
							unitSystemName = "CGS";
						}
						else if (parent.WrappedSettings.UnitSystemName == "DS_SOLV_MKS")
						{
							unitSystemName = "SI";
						}
						else if (parent.WrappedSettings.UnitSystemName == "DS_SOLV_NMM")
						{
							unitSystemName = "Newton millimeter";
						}
						else if (parent.WrappedSettings.UnitSystemName == "DS_SOLV_UMKS")
						{
							unitSystemName = "microMKS";
						}
						else if (parent.WrappedSettings.UnitSystemName == "DS_SOLV_BFT")
						{
							unitSystemName = "English Engineering";
						}
						else if (parent.WrappedSettings.UnitSystemName == "DS_SOLV_BIN")
						{
							unitSystemName = "US Engineering";
						}
						else
						{
							// Unlike the getter, unlisted solver systems here are passed through
							// explicitly.
							unitSystemName = parent.WrappedSettings.UnitSystemName;
						}
						
						inputUnitName = UnitsManager.GetQuantityUnitForUnitSystem(unitSystemName, quantityName);
					}
					else
					{
						inputUnitName = UnitsManager.GetQuantityUnitForUnitSystem(parent.WrappedSettings.UnitSystemName, quantityName);
					}


					newQuantity = new Quantity(double.Parse((string)value), inputUnitName);
			
					// Always convert back to DS_SOLV_MKS version of the quantity name
					newQuantity = newQuantity.ConvertToUnitSystem("DS_SOLV_MKS", quantityName);
				}
				parent.WrappedSettings.SetProperty(propertyName, newQuantity);
			}
		}

		private static void SetWrappedSettingValue(SolverSettingWrapper setting, Object value)
		{
			Object convertedValue = null;

			// Convert the value to the type of the wrapped setting
			Type t = setting.WrappedSpec.DataType;
			if (t.IsEnum)
			{
				// Enum names are matched case-insensitively, and numeric strings parse to their
				// underlying value.
				convertedValue = Enum.Parse(t, value.ToString(), true);
			}
			else if (t == typeof(bool)) // bool arrives as an int
			{
				int i = 0;
				// Any nonzero integer becomes true; other values, such as "true", are converted
				// as text and throw when they are not a boolean.
				if (int.TryParse(value.ToString(), out i))
				{
					convertedValue = Convert.ChangeType(i, t);
				}
				else
				{
					convertedValue = Convert.ChangeType(value, t);
				}
			}
			else // other wise just set the value
			{
				// A failed conversion is raised, and the setting keeps its value.
				try
				{
					convertedValue = System.Convert.ChangeType(value, t);
				}
				catch (Exception)
				{
					throw;
				}
			}
			setting.Parent.WrappedSettings.SetProperty(setting.propertyName, convertedValue);
		}



		/// <summary>
		/// Settings wrapper that owns this setting
		/// </summary>
		internal SolverSettingsWrapper Parent
		{
			get
			{
				return this.parent;
			}
		}

		/// <summary>
		/// Name of the setting property this object is wrapping
		/// </summary>
		internal string PropertyName
		{
			get
			{
				return this.propertyName;
			}
		}

		internal DataSpec WrappedSpec
		{
			get
			{
				return this.spec;
			}
		}
		#endregion
	}
}
