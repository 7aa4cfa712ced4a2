// Stand-in for the multibody-dynamics solver proxy (Melmedex.SolverManager.Proxies.MBD): its
// settings for each physics and domain it supports, with time steps and initial data.
using System.Collections.Generic;
using System.Xml;

using Melmedex.Core.Units;
using Melmedex.SolverManager.ServerLib;

namespace Melmedex.SolverManager.Proxies.MBD
{
    /// <summary>
    /// Settings for the MBD solver. The proxy supports structural physics in transient and static
    /// domains and keeps one settings object for each domain. GetDefaultSettings returns that
    /// object, or null for any other physics or domain. The settings class defines each value with
    /// a group and a default, and some values also get a lower bound and a condition for being
    /// shown. Step end times live in a list outside the base store: StepEndTime uses the entry of
    /// CurrentStepNumber, and setting NumberOfSteps trims or extends the list, with each new step
    /// ending 1.0 after the step before. Save appends one Step line per step, and Resume writes
    /// those lines back into the existing entries in order.
    /// </summary>
    public enum AutoTimeSteppingType { On, Off }

    public enum ResultCalculationTimePoints { AtCoupling, EquallySpaced }

    public enum ProgramControlType { High, Medium, Low, Off }

    public enum TimeIntegrationType { First, Second }

    public class MBDSolverProxy : SolverProxy, IPhysicsAnalysisSettingsProvider
    {
        private Dictionary<SolverDomain, MBDSolverSettings> settingsByDomain = new Dictionary<SolverDomain, MBDSolverSettings>();

        public MBDSolverProxy()
            : base("MBD", new SolverCapabilities(new[] { SolverPhysics.Structural }, new[] { SolverDomain.Transient, SolverDomain.Static }), new MBDSolverSettings())
        {
            settingsByDomain[SolverDomain.Transient] = (MBDSolverSettings)Settings;
            settingsByDomain[SolverDomain.Static] = new MBDSolverSettings();
        }

        /// <summary>
        /// The same settings object each time for a supported physics and domain, else null.
        /// </summary>
        public SolverSettings GetDefaultSettings(SolverPhysics physics, SolverDomain domain)
        {
            MBDSolverSettings settings = null;
            if (Capabilities.SupportsPhysicsType(physics))
            {
                settingsByDomain.TryGetValue(domain, out settings);
            }
            return settings;
        }
    }

    /// <summary>
    /// StepEndTime is the end time of step CurrentStepNumber. With ValidateTimes on, a step must
    /// end after the step before it.
    /// </summary>
    public class MBDSolverSettings : SolverSettings, ISupportsTimeSteps, IDefaults
    {
        private List<Quantity> stepEndTimes = new List<Quantity> { CreateQuantity(1.0, "Time") };

        public MBDSolverSettings()
        {
            ValidateTimes = true;
            Define("NumberOfSteps", "StepControls", 1);
            DefineRange("NumberOfSteps", 0, null);
            Define("CurrentStepNumber", "StepControls", 1);
            DefineRange("CurrentStepNumber", 1, null);
            Define("StepEndTime", "StepControls", stepEndTimes[0], "Time");
            Define("AutoTimeStepping", "StepControls", AutoTimeSteppingType.On);
            Define("InitialTimeStep", "StepControls", CreateQuantity(0.01, "Time"), "Time");
            Define("MinimumTimeStep", "StepControls", CreateQuantity(1e-5, "Time"), "Time");
            Define("MaximumTimeStep", "StepControls", CreateQuantity(0.05, "Time"), "Time");
            Define("TimeStep", "StepControls", CreateQuantity(0.01, "Time"), "Time");
            Define("TimeIntegrationTypeSetting", "SolverControls", TimeIntegrationType.Second);
            Define("UseStabilization", "SolverControls", ProgramControlType.Off);
            Define("Alpha", "SolverControls", 0.0);
            Define("Beta", "SolverControls", 0.0);
            Define("EnergyAccuracyTolerance", "SolverControls", ProgramControlType.Medium);
            Define("EnergyAccuracyToleranceValue", "SolverControls", 0.01);
            Define("RelativeAssemblyTolerance", "SolverControls", ProgramControlType.Medium);
            Define("RelativeAssemblyToleranceValue", "SolverControls", 1e-4);
            Define("CalculateResultsAt", "OutputControls", ResultCalculationTimePoints.AtCoupling);
            Define("NumberOfTimePoints", "OutputControls", 100);
            DefineRange("NumberOfTimePoints", 1, null);
            foreach (string name in new[] { "StepEndTime", "InitialTimeStep", "MinimumTimeStep", "MaximumTimeStep", "TimeStep", "Alpha", "Beta" })
            {
                DefineRange(name, 0.0, null);
            }
            foreach (string name in new[] { "InitialTimeStep", "MinimumTimeStep", "MaximumTimeStep" })
            {
                ShowWhen(name, () => AutoTimeStepping == AutoTimeSteppingType.On);
            }
            ShowWhen("TimeStep", () => AutoTimeStepping == AutoTimeSteppingType.Off);
            ShowWhen("Alpha", () => UseStabilization != ProgramControlType.Off);
            ShowWhen("Beta", () => UseStabilization != ProgramControlType.Off);
            ShowWhen("NumberOfTimePoints", () => CalculateResultsAt == ResultCalculationTimePoints.EquallySpaced);
        }

        public bool ValidateTimes { get; set; }
        public int RestartFromSubStep { get; set; }

        public int NumberOfSteps { get { return Get<int>(); } set { Set(value); } }
        public int CurrentStepNumber { get { return Get<int>(); } set { Set(value); } }
        public Quantity StepEndTime { get { return Get<Quantity>(); } set { Set(value); } }
        public AutoTimeSteppingType AutoTimeStepping { get { return Get<AutoTimeSteppingType>(); } set { Set(value); } }
        public Quantity InitialTimeStep { get { return Get<Quantity>(); } set { Set(value); } }
        public Quantity MinimumTimeStep { get { return Get<Quantity>(); } set { Set(value); } }
        public Quantity MaximumTimeStep { get { return Get<Quantity>(); } set { Set(value); } }
        public Quantity TimeStep { get { return Get<Quantity>(); } set { Set(value); } }
        public TimeIntegrationType TimeIntegrationTypeSetting { get { return Get<TimeIntegrationType>(); } set { Set(value); } }
        public ProgramControlType UseStabilization { get { return Get<ProgramControlType>(); } set { Set(value); } }
        public double Alpha { get { return Get<double>(); } set { Set(value); } }
        public double Beta { get { return Get<double>(); } set { Set(value); } }
        public ProgramControlType EnergyAccuracyTolerance { get { return Get<ProgramControlType>(); } set { Set(value); } }
        public double EnergyAccuracyToleranceValue { get { return Get<double>(); } set { Set(value); } }
        public ProgramControlType RelativeAssemblyTolerance { get { return Get<ProgramControlType>(); } set { Set(value); } }
        public double RelativeAssemblyToleranceValue { get { return Get<double>(); } set { Set(value); } }
        public ResultCalculationTimePoints CalculateResultsAt { get { return Get<ResultCalculationTimePoints>(); } set { Set(value); } }
        public int NumberOfTimePoints { get { return Get<int>(); } set { Set(value); } }

        #region ISupportsTimeSteps

        int ISupportsTimeSteps.Count
        {
            get { return NumberOfSteps; }
            set { NumberOfSteps = value; }
        }

        int ISupportsTimeSteps.Current
        {
            get { return CurrentStepNumber; }
            set { CurrentStepNumber = value; }
        }

        double ISupportsTimeSteps.EndTime(int step)
        {
            return stepEndTimes[step - 1].Value;
        }

        void ISupportsTimeSteps.EndTime(int step, double endTime)
        {
            stepEndTimes[step - 1] = CreateQuantity(endTime, "Time");
            Report("StepEndTime", CheckStep(step));
        }

        #endregion

        public void GetInitialData(XmlTextWriter writer)
        {
            WriteInitialData(writer);
        }

        public override object GetProperty(string name)
        {
            if (name == "StepEndTime")
            {
                return CurrentStepNumber <= stepEndTimes.Count ? stepEndTimes[CurrentStepNumber - 1] : null;
            }
            return base.GetProperty(name);
        }

        /// <summary>
        /// Adds the end time of every step to the settings' text.
        /// </summary>
        public override string Save()
        {
            string text = base.Save();
            foreach (Quantity endTime in stepEndTimes)
            {
                text += "Step=" + endTime.Value.ToString("R", System.Globalization.CultureInfo.InvariantCulture) + "\n";
            }
            return text;
        }

        public override void Resume(string text)
        {
            base.Resume(text);
            int step = 0;
            foreach (string line in text.Split('\n'))
            {
                if (line.StartsWith("Step="))
                {
                    stepEndTimes[step++] = CreateQuantity(double.Parse(line.Substring(5), System.Globalization.CultureInfo.InvariantCulture), "Time");
                }
            }
        }

        protected override void StoreProperty(string name, object value)
        {
            if (name == "StepEndTime")
            {
                if (CurrentStepNumber <= stepEndTimes.Count)
                {
                    stepEndTimes[CurrentStepNumber - 1] = (Quantity)value;
                }
                return;
            }
            base.StoreProperty(name, value);
            if (name == "NumberOfSteps")
            {
                // Steps added at the end each end a second after the step before; the current step
                // stays within the steps left.
                int count = value == null ? 0 : (int)value;
                while (stepEndTimes.Count > count && stepEndTimes.Count > 0)
                {
                    stepEndTimes.RemoveAt(stepEndTimes.Count - 1);
                    if (stepEndTimes.Count > 0 && CurrentStepNumber > stepEndTimes.Count)
                    {
                        base.StoreProperty("CurrentStepNumber", stepEndTimes.Count);
                    }
                }
                while (stepEndTimes.Count < count)
                {
                    double last = stepEndTimes.Count == 0 ? 0.0 : stepEndTimes[stepEndTimes.Count - 1].Value;
                    stepEndTimes.Add(CreateQuantity(last + 1.0, "Time"));
                }
            }
        }

        protected override string CheckProperty(string name)
        {
            string message = base.CheckProperty(name);
            if (message == null && name == "CurrentStepNumber" && CurrentStepNumber > NumberOfSteps)
            {
                message = "Current Step Number must lie between 1 and " + NumberOfSteps + ".";
            }
            if (message == null && name == "StepEndTime")
            {
                message = CheckStep(CurrentStepNumber);
            }
            return message;
        }

        private string CheckStep(int step)
        {
            if (ValidateTimes && step > 1 && stepEndTimes[step - 1].Value <= stepEndTimes[step - 2].Value)
            {
                return "Step " + step + " must end after step " + (step - 1) + ".";
            }
            return null;
        }
    }
}
