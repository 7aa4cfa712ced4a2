// Stand-in for the core units library (Melmedex.Core.Units): a quantity with its unit, and one
// small table of the unit each unit system gives each quantity. The conversion arithmetic is
// UnitsNet's; the table's unit strings are its abbreviations.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Melmedex.Core.Units
{
    public class Quantity
    {
        private double value;
        private string unit;

        public Quantity(double value, string unit)
        {
            this.value = value;
            this.unit = unit;
        }

        public double Value
        {
            get { return value; }
        }

        public string Unit
        {
            get { return unit; }
        }

        /// <summary>
        /// The same quantity in the unit that the named unit system gives quantityName.
        /// </summary>
        public Quantity ConvertToUnitSystem(string unitSystem, string quantityName)
        {
            string target = UnitsManager.GetQuantityUnitForUnitSystem(unitSystem, quantityName);
            return new Quantity(UnitsManager.Convert(value, unit, target, quantityName), target);
        }

        /// <summary>
        /// The same quantity in another unit, taken as the first quantity that uses both units.
        /// </summary>
        public Quantity ConvertUnit(string newUnit)
        {
            string[] targetNames = UnitsManager.GetQuantityNamesForUnit(newUnit);
            string quantityName = UnitsManager.GetQuantityNamesForUnit(unit).First(name => targetNames.Contains(name));
            return new Quantity(UnitsManager.Convert(value, unit, newUnit, quantityName), newUnit);
        }

        public override string ToString()
        {
            return (value + " " + unit).Trim();
        }
    }

    public static class UnitsManager
    {
        private static readonly string[] unitSystems =
        {
            "SI", "CGS", "Newton millimeter", "microMKS", "English Engineering", "US Engineering",
            "DS_SOLV_MKS", "DS_SOLV_CGS", "DS_SOLV_NMM", "DS_SOLV_UMKS", "DS_SOLV_BFT", "DS_SOLV_BIN"
        };

        // Quantity name, its UnitsNet quantity, and its unit in each of the unit systems above.
        // The display systems hold temperature in their absolute unit, the solver systems in
        // degrees; microMKS shows angles in degrees.
        private static readonly string[][] units =
        {
            new[] { "Dimensionless", "", "", "", "", "", "", "", "", "", "", "", "", "" },
            new[] { "Length", "Length", "m", "cm", "mm", "µm", "ft", "in", "m", "cm", "mm", "µm", "ft", "in" },
            new[] { "Time", "Duration", "s", "s", "s", "s", "s", "s", "s", "s", "s", "s", "s", "s" },
            new[] { "Angle", "Angle", "rad", "rad", "rad", "°", "rad", "rad", "rad", "rad", "rad", "rad", "rad", "rad" },
            new[] { "Temperature", "Temperature", "K", "K", "K", "K", "°R", "°R", "°C", "°C", "°C", "°C", "°F", "°F" },
            new[] { "Temperature Difference", "TemperatureDelta", "∆K", "∆K", "∆K", "∆K", "∆°R", "∆°R", "∆°C", "∆°C", "∆°C", "∆°C", "∆°F", "∆°F" },
            new[] { "Force", "Force", "N", "dyn", "N", "µN", "lbf", "lbf", "N", "dyn", "N", "µN", "lbf", "lbf" },
            new[] { "Pressure", "Pressure", "Pa", "dyn/cm²", "MPa", "MPa", "lb/ft²", "psi", "Pa", "dyn/cm²", "MPa", "MPa", "lb/ft²", "psi" },
            new[] { "Stress", "Pressure", "Pa", "dyn/cm²", "MPa", "MPa", "lb/ft²", "psi", "Pa", "dyn/cm²", "MPa", "MPa", "lb/ft²", "psi" },
            new[] { "Strain", "Ratio", "", "", "", "", "", "", "", "", "", "", "", "" },
            new[] { "Velocity", "Speed", "m/s", "cm/s", "mm/s", "µm/s", "ft/s", "in/s", "m/s", "cm/s", "mm/s", "µm/s", "ft/s", "in/s" },
            new[] { "Heat Flux", "HeatFlux", "W/m²", "mW/m²", "kW/m²", "W/m²", "BTU/s·ft²", "BTU/s·in²", "W/m²", "mW/m²", "kW/m²", "W/m²", "BTU/s·ft²", "BTU/s·in²" },
            new[] { "Heat Generation", "PowerDensity", "W/m³", "dW/m³", "MW/m³", "MW/m³", "W/ft³", "W/in³", "W/m³", "dW/m³", "MW/m³", "MW/m³", "W/ft³", "W/in³" },
            new[] { "Heat Rate", "Power", "W", "W", "mW", "pW", "Btu/h", "Btu/h", "W", "W", "mW", "pW", "Btu/h", "Btu/h" },
            new[] { "Heat Transfer Coefficient", "HeatTransferCoefficient", "W/m²·K", "W/m²·K", "W/m²·K", "W/m²·K", "Btu/h·ft²·°F", "Btu/h·ft²·°F", "W/m²·°C", "W/m²·°C", "W/m²·°C", "W/m²·°C", "Btu/h·ft²·°F", "Btu/h·ft²·°F" },
            new[] { "Specific Weight", "SpecificWeight", "N/m³", "N/m³", "N/mm³", "kN/mm³", "lbf/ft³", "lbf/in³", "N/m³", "N/m³", "N/mm³", "kN/mm³", "lbf/ft³", "lbf/in³" }
        };

        /// <summary>
        /// The names of the quantities that use the unit in some unit system, plainest first.
        /// </summary>
        public static string[] GetQuantityNamesForUnit(string unit)
        {
            return units.Where(row => row.Skip(2).Contains(unit)).Select(row => row[0]).ToArray();
        }

        public static string GetQuantityUnitForUnitSystem(string unitSystem, string quantityName)
        {
            int column = Array.IndexOf(unitSystems, unitSystem);
            if (column < 0)
            {
                throw new KeyNotFoundException("Unknown unit system " + unitSystem);
            }
            return Row(quantityName)[column + 2];
        }

        /// <summary>
        /// An unset value, NaN, stays unset in any unit.
        /// </summary>
        internal static double Convert(double value, string fromUnit, string toUnit, string quantityName)
        {
            if (fromUnit == toUnit || double.IsNaN(value))
            {
                return value;
            }
            Type unitType = UnitsNet.Quantity.ByName[Row(quantityName)[1]].UnitType;
            Enum from = UnitsNet.UnitParser.Default.Parse(fromUnit, unitType);
            Enum to = UnitsNet.UnitParser.Default.Parse(toUnit, unitType);
            return UnitsNet.UnitConverter.Convert(value, from, to);
        }

        private static string[] Row(string quantityName)
        {
            string[] row = units.FirstOrDefault(r => r[0] == quantityName);
            if (row == null)
            {
                throw new KeyNotFoundException("Unknown quantity " + quantityName);
            }
            return row;
        }
    }
}
