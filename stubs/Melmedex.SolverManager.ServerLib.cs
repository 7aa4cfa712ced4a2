// Stand-in for the solver manager's server library (Melmedex.SolverManager.ServerLib): solver
// settings with their specs, rules and events, the proxies and their inventory, and the
// interfaces the manager and the settings are reached through.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

using Melmedex.Common.Interop.WBPropertyBrowsing;
using Melmedex.Core.DataModel.DataObjects;
using Melmedex.Core.DataSpecs;
using Melmedex.Core.Units;

namespace Melmedex.SolverManager.ServerLib
{
    public enum SolverPhysics { Structural, Thermal, Magnetic, Electric, ElectricThermal, Acoustic, Fluid, FluidStructural }

    public enum SolverDomain { Static, Transient, Harmonic, Modal, Buckling, SteadyState, ResponseSpectrum, RandomVibration, TransientThermal }

    public enum SolverDataType
    {
        Undefined, HeatTransferCoef, Displacement, Mass, HeatFlux, HeatGeneration, Pressure, Temperature,
        Length, HeatRate, Force, Velocity, Stress, Strain, Angle
    }

    public delegate void SettingValueChangedDelegate(SolverSettings sender, object args);

    public delegate void SettingMessageRaisedDelegate(SolverSettings sender, object args);

    /// <summary>
    /// Steps are counted from 1; end times are in seconds.
    /// </summary>
    public interface ISupportsTimeSteps
    {
        int Count { get; set; }
        double EndTime(int step);
        void EndTime(int step, double endTime);
        int Current { get; set; }
        int RestartFromSubStep { get; set; }
    }

    public interface IUnitConvertHelper
    {
        Quantity UnitConvertToMKS(double dValue, string quantityName, bool angleInDegree, bool metricTemperatureInCelsius);
        Quantity UnitConvertToUserDefined(Quantity value, string quantityName, bool angleInDegree, bool metricTemperatureInCelsius);
        bool IsInitialized { get; }
    }

    public interface IDefaults
    {
        void GetInitialData(XmlTextWriter writer);
    }

    public interface IPhysicsAnalysisSettingsProvider
    {
        SolverSettings GetDefaultSettings(SolverPhysics physics, SolverDomain domain);
    }

    public interface ISolverManager
    {
        SolverInventory Inventory { get; }
        void Load(string solver, string caeRepFile);
        void LoadSolver(string solverProxyName, object solver, string caeRepPath);
        string Run(bool isPortal, string portalSelection, string name);
        string GetJobStatus(string sessionDescriptor);
        void CancelJob(string sessionDescriptor);
        void ReleaseJob(string sessionDescriptor);
        void InterruptJob(string sessionDescriptor);
        void DownloadJob(string sessionDescriptor);
        IEnumerable<MetaProperty> GetSupportedProperties(string category, string solverName, SolverPhysics physics, SolverDomain domain);
    }

    public class MetaProperty
    {
        public MetaProperty(string name, int priority, string category, Dictionary<string, string> attributes)
        {
            Name = name;
            Priority = priority;
            Category = category;
            Attributes = attributes;
        }

        public string Name { get; private set; }
        public int Priority { get; private set; }
        public string Category { get; private set; }
        public Dictionary<string, string> Attributes { get; private set; }
    }

    /// <summary>
    /// The bounds a setting's value must lie within; a null bound is open.
    /// </summary>
    public class SettingRange
    {
        public object Minimum { get; set; }
        public object Maximum { get; set; }
    }

    public class SolverCapabilities
    {
        private SolverPhysics[] physics;
        private SolverDomain[] domains;

        public SolverCapabilities(SolverPhysics[] physics, SolverDomain[] domains)
        {
            this.physics = physics;
            this.domains = domains;
        }

        public bool SupportsPhysicsType(SolverPhysics physicsType)
        {
            return physics.Contains(physicsType);
        }

        public bool SupportsAnalysisType(SolverDomain domain)
        {
            return domains.Contains(domain);
        }
    }

    public class SolverProxy
    {
        public SolverProxy(string name, SolverCapabilities capabilities, SolverSettings settings)
        {
            Name = name;
            Capabilities = capabilities;
            Settings = settings;
        }

        public string Name { get; private set; }
        public SolverCapabilities Capabilities { get; private set; }
        public SolverSettings Settings { get; private set; }

        /// <summary>
        /// The material as this solver reads it: the material, then each of the settings given.
        /// </summary>
        public string GetMaterialDataRepresentation(object material, object[] settings)
        {
            return Name + " material " + material + " (" + string.Join(", ", settings) + ")";
        }
    }

    public class SolverInventory
    {
        private List<SolverProxy> solvers;

        public SolverInventory(params SolverProxy[] proxies)
        {
            solvers = new List<SolverProxy>(proxies);
        }

        public IEnumerable<SolverProxy> Solvers
        {
            get { return solvers; }
        }

        public bool TryGetProxy(string name, ref SolverProxy proxy)
        {
            proxy = solvers.Find(solver => solver.Name == name);
            return proxy != null;
        }
    }

    /// <summary>
    /// Settings held by name, each described by a member of TypeSpec. Every change raises
    /// SettingValueChanged; a value that breaks its setting's rule also raises
    /// SettingMessageRaised and makes IsValid false until a good value is set.
    /// </summary>
    public class SolverSettings : PropertyObject
    {
        public event SettingValueChangedDelegate SettingValueChanged;
        public event SettingMessageRaisedDelegate SettingMessageRaised;

        private StructSpec typeSpec;
        private Dictionary<string, DataSpec> specs = new Dictionary<string, DataSpec>();
        private Dictionary<string, object> initialValues = new Dictionary<string, object>();
        private Dictionary<string, SettingRange> ranges = new Dictionary<string, SettingRange>();
        private Dictionary<string, Func<bool>> displayRules = new Dictionary<string, Func<bool>>();
        private HashSet<string> invalid = new HashSet<string>();

        public SolverSettings()
        {
            typeSpec = new StructSpec(GetType(), GetType().Name);
            SignificantDigits = 5;
            Define("DisplayText", "General", GetLocalizedString(GetType().Name), SpecAccess.ReadOnly);
        }

        public DataSpec TypeSpec
        {
            get { return typeSpec; }
        }

        public string Location { get; set; }
        public string UnitSystemName { get; set; }
        public bool ReadOnly { get; set; }
        public int SignificantDigits { get; set; }
        public bool MetricTemperatureInCelsius { get; set; }
        public bool BetaKeyOn { get; set; }
        public bool AngleInDegrees { get; set; }

        /// <summary>
        /// A quantity in the solver's own unit system, DS_SOLV_MKS.
        /// </summary>
        public static Quantity CreateQuantity(double value, string quantityName)
        {
            return new Quantity(value, UnitsManager.GetQuantityUnitForUnitSystem("DS_SOLV_MKS", quantityName));
        }

        public IEnumerable<string> GetPropertyNames()
        {
            return typeSpec.GetMembers().Select(member => member.Key);
        }

        public void SetProperty(string name, object value)
        {
            if (!specs.ContainsKey(name))
            {
                throw new KeyNotFoundException("Unknown setting " + name);
            }
            StoreProperty(name, value);
            Report(name, CheckProperty(name));
        }

        public bool AllowDisplay(string name)
        {
            Func<bool> rule;
            return !displayRules.TryGetValue(name, out rule) || rule();
        }

        public bool AllowEdit(string name)
        {
            return specs[name].Access == SpecAccess.Input;
        }

        public bool CanParameterize(string name)
        {
            Type type = specs[name].DataType;
            return AllowEdit(name) && (type == typeof(Quantity) || type == typeof(double) || type == typeof(int));
        }

        public bool IsValid(string name)
        {
            return !invalid.Contains(name);
        }

        public object Increment(string name)
        {
            return specs[name].DataType == typeof(int) ? (object)1 : null;
        }

        public SettingRange Range(string name)
        {
            SettingRange range;
            return ranges.TryGetValue(name, out range) ? range : new SettingRange();
        }

        /// <summary>
        /// How the host draws the setting: plainly, as a quantity, or as a choice of predefined
        /// strings.
        /// </summary>
        public WBOwnerPropertyType GetType(string name)
        {
            DataSpec spec = specs[name];
            return spec is QuantitySpec ? WBOwnerPropertyType.WB_PROP_QUANTITY
                : spec.DataType.IsEnum ? WBOwnerPropertyType.WB_PROP_PREDEFINED : WBOwnerPropertyType.WB_PROP_NONE;
        }

        public string GetDisplayString(string name)
        {
            object value = GetProperty(name);
            string digits = "G" + SignificantDigits;
            if (value is Quantity)
            {
                Quantity quantity = (Quantity)value;
                return (quantity.Value.ToString(digits, CultureInfo.InvariantCulture) + " " + quantity.Unit).Trim();
            }
            if (value is double)
            {
                return ((double)value).ToString(digits, CultureInfo.InvariantCulture);
            }
            if (value is Enum)
            {
                return GetLocalizedString(value.ToString());
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The names and ids of an enum setting's values; other settings leave both as they are.
        /// </summary>
        public void GetPredefinedStrings(string name, ref string[] names, ref uint[] ids)
        {
            Type type = specs[name].DataType;
            if (type.IsEnum)
            {
                names = Enum.GetNames(type);
                ids = Enum.GetValues(type).Cast<object>().Select(value => Convert.ToUInt32(value)).ToArray();
            }
        }

        /// <summary>
        /// Display text for a label or group key: its words parted, "InitialTimeStep" as
        /// "Initial Time Step".
        /// </summary>
        public string GetLocalizedString(string key)
        {
            return key == null ? null : Regex.Replace(key, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ").Replace('_', ' ');
        }

        /// <summary>
        /// Every setting as a line "name=value", which Resume reads back.
        /// </summary>
        public virtual string Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (string name in GetPropertyNames())
            {
                text.Append(name).Append('=').Append(Format(GetProperty(name))).Append('\n');
            }
            return text.ToString();
        }

        public virtual void Resume(string text)
        {
            foreach (string line in text.Split('\n'))
            {
                int equals = line.IndexOf('=');
                string name = equals < 0 ? line : line.Substring(0, equals);
                if (specs.ContainsKey(name))
                {
                    SetProperty(name, Parse(specs[name].DataType, line.Substring(equals + 1)));
                }
            }
        }

        internal MetaProperty GetMetaProperty(string name)
        {
            DataSpec spec = specs[name];
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            attributes["Label"] = GetLocalizedString(spec.Label);
            attributes["Type"] = spec.DataType.Name;
            attributes["Access"] = spec.Access.ToString();
            if (spec is QuantitySpec)
            {
                attributes["QuantityName"] = ((QuantitySpec)spec).QuantityName;
            }
            return new MetaProperty(name, GetPropertyNames().ToList().IndexOf(name), spec.Group, attributes);
        }

        protected void Define(string name, string group, object initial, SpecAccess access = SpecAccess.Input)
        {
            Define(name, new DataSpec(initial.GetType(), name, group, access), initial);
        }

        /// <summary>
        /// A quantity setting; an empty quantity name leaves it to the unit of its value.
        /// </summary>
        protected void Define(string name, string group, Quantity initial, string quantityName)
        {
            Define(name, new QuantitySpec(quantityName, name, group, SpecAccess.Input), initial);
        }

        private void Define(string name, DataSpec spec, object initial)
        {
            typeSpec.Add(name, spec);
            specs[name] = spec;
            initialValues[name] = initial;
            StoreProperty(name, initial);
        }

        protected void DefineRange(string name, object minimum, object maximum)
        {
            ranges[name] = new SettingRange { Minimum = minimum, Maximum = maximum };
        }

        protected void ShowWhen(string name, Func<bool> rule)
        {
            displayRules[name] = rule;
        }

        protected T Get<T>([CallerMemberName] string name = null)
        {
            return (T)GetProperty(name);
        }

        protected void Set(object value, [CallerMemberName] string name = null)
        {
            SetProperty(name, value);
        }

        protected virtual void StoreProperty(string name, object value)
        {
            Values[name] = value;
        }

        /// <summary>
        /// Why the setting's value breaks its rule, or null when it keeps it.
        /// </summary>
        protected virtual string CheckProperty(string name)
        {
            object value = GetProperty(name);
            if (value == null)
            {
                return GetLocalizedString(name) + " needs a value.";
            }
            SettingRange range = Range(name);
            double number = value is Quantity ? ((Quantity)value).Value : value is double || value is int ? Convert.ToDouble(value) : 0.0;
            if ((range.Minimum != null && number < Convert.ToDouble(range.Minimum)) ||
                (range.Maximum != null && number > Convert.ToDouble(range.Maximum)))
            {
                return GetLocalizedString(name) + " must lie between " + range.Minimum + " and " + range.Maximum + ".";
            }
            return null;
        }

        /// <summary>
        /// Records whether the setting is valid, raises the message when it is not, then the change.
        /// </summary>
        protected void Report(string name, string message)
        {
            MetaProperty property = GetMetaProperty(name);
            if (message == null)
            {
                invalid.Remove(name);
            }
            else
            {
                invalid.Add(name);
                property.Attributes["Message"] = message;
                if (SettingMessageRaised != null)
                {
                    SettingMessageRaised(this, property);
                }
            }
            if (SettingValueChanged != null)
            {
                SettingValueChanged(this, property);
            }
        }

        protected void WriteInitialData(XmlWriter writer)
        {
            foreach (string name in GetPropertyNames())
            {
                writer.WriteElementString(name, Format(initialValues[name]));
            }
        }

        private static string Format(object value)
        {
            if (value is Quantity)
            {
                return Format(((Quantity)value).Value) + " " + ((Quantity)value).Unit;
            }
            if (value is double)
            {
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object Parse(Type type, string text)
        {
            if (text.Length == 0 && type != typeof(string))
            {
                return null;
            }
            if (type == typeof(Quantity))
            {
                int space = text.IndexOf(' ');
                return new Quantity(double.Parse(text.Substring(0, space), CultureInfo.InvariantCulture), text.Substring(space + 1));
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
