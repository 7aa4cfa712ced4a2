/*
 * Exercises the settings wrapper that the solution manager returns for a solver, physics and
 * analysis type. The tests check how the wrapper exposes proxy settings as one-based browsable
 * properties, converts text and numbers, shows quantities in display units, marshals predefined
 * strings, saves and resumes, manages time steps and raises change and message events. Most tests
 * get their wrapper through get_SolverProperties on the manager field, and repeated requests
 * return the same wrapper. Others wrap a freshly built MBDSolverSettings or MappingSettings
 * directly, so no earlier values carry over. The helpers Property and Number find a property by
 * name and unwrap a Quantity after checking its unit.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

using Melmedex.Common.Interop.AnsCoreObjects;
using Melmedex.Common.Interop.DSObjectTypes;
using Melmedex.Common.Interop.SolutionManagerItfs;
using Melmedex.Common.Interop.WBPropertyBrowsing;
using Melmedex.Common.Interop.WBUnitTypes;
using Melmedex.Core.Units;
using Melmedex.SolverManager.Proxies.MappingInterpolator;
using Melmedex.SolverManager.Proxies.MBD;
using Melmedex.SolverManager.WBWrappers;
using Xunit;

namespace WBWrappers.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// The manager hands back the same wrapper for repeated requests with equal arguments, so
        /// values one test sets on it can still be there for a later call.
        /// </summary>
        private AnsSolutionManager manager = new AnsSolutionManager();

        /// <summary>
        /// Gets the MBD structural wrapper for the given analysis, transient unless stated. The
        /// cast assumes the manager returns a SolverSettingsWrapper for this combination.
        /// </summary>
        private SolverSettingsWrapper Mbd(DSSimulationType analysis = DSSimulationType.DSTransientStructuralType)
        {
            return (SolverSettingsWrapper)manager.get_SolverProperties("MBD", DSPhysicsType.DSStructuralType, analysis);
        }

        /// <summary>
        /// Scans the wrapper's one-based indexer from 1 to Count and returns the first property
        /// whose Name matches. If nothing matches it throws ArgumentException carrying the name, so
        /// a misspelled name fails the test instead of giving null.
        /// </summary>
        internal static IAnsProperty Property(SolverSettingsWrapper settings, string name)
        {
            for (uint i = 1; i <= settings.Count; ++i)
            {
                if (settings[i].Name == name)
                {
                    return settings[i];
                }
            }
            throw new ArgumentException(name);
        }

        /// <summary>
        /// Asserts the boxed Quantity's unit string before returning its number, so a value in the
        /// wrong unit fails before any numeric comparison. For example, a 5 mm quantity read with
        /// "mm" returns 5.
        /// </summary>
        private static double Number(object quantity, string unit)
        {
            Assert.Equal(unit, ((Quantity)quantity).Unit);
            return ((Quantity)quantity).Value;
        }

        [Fact]
        public void SolverPropertiesWrapTheProxySettingsOnce()
        {
            SolverSettingsWrapper transient = Mbd();
            Assert.IsType<MBDSolverSettings>(transient.Settings);
            // A second request for the same solver and analysis returns the identical wrapper,
            // while the static analysis gets different underlying settings.
            Assert.Same(transient, Mbd());
            Assert.NotSame(transient.Settings, Mbd(DSSimulationType.DSStaticStructuralType).Settings);
            SolverSettingsWrapper mapping = (SolverSettingsWrapper)manager.get_SolverProperties("MappingInterpolator", DSPhysicsType.DSThermalType, DSSimulationType.DSSteadyStateThermalType);
            Assert.IsType<MappingSettings>(mapping.Settings);
            // An unknown solver name, or a solver that does not serve the physics and analysis
            // pair, yields null instead of throwing.
            Assert.Null(manager.get_SolverProperties("Unknown", DSPhysicsType.DSStructuralType, DSSimulationType.DSTransientStructuralType));
            Assert.Null(manager.get_SolverProperties("MBD", DSPhysicsType.DSThermalType, DSSimulationType.DSSteadyStateThermalType));
        }

        [Fact]
        public void PropertiesAreBrowsedFromOne()
        {
            SolverSettingsWrapper settings = Mbd();
            // MKS units and automatic time stepping are set first, and the display flags asserted
            // below are checked in that state.
            settings.Units = WBUnitSystemType.WBMetricMKS;
            Property(settings, "AutoTimeStepping").Value = "On";
            Assert.Same(settings.get_ItemByID(1), settings[1]);
            Assert.Equal("NumberOfSteps", settings[1].Name);
            Assert.Throws<ArgumentOutOfRangeException>(() => settings.get_ItemByID(0));
            Assert.Throws<ArgumentOutOfRangeException>(() => settings[settings.Count + 1]);
            // Count is one less than the number of names from GetPropertyNames, so one named
            // property is not reachable through the indexer.
            Assert.Equal(SolutionManagerTests.Names(settings.GetPropertyNames()).Count - 1, (int)settings.Count);

            IAnsProperty initial = Property(settings, "InitialTimeStep");
            IAnsProperty timeStep = Property(settings, "TimeStep");
            // The value is given as text and read as seconds in MKS, which the display string at
            // the end confirms.
            initial.Value = "0.02";
            Assert.Equal("Initial Time Step", initial.DisplayName);
            Assert.Equal("Step Controls", initial.GroupName);
            Assert.Equal(AnsPropertyAccess.ansModify, initial.Access);
            // The quantity-valued InitialTimeStep reports VT_VARIANT, while the integer
            // NumberOfSteps at index 1 reports VT_I4.
            Assert.Equal((ushort)VarEnum.VT_VARIANT, initial.Type);
            Assert.Equal((ushort)VarEnum.VT_I4, settings[1].Type);

            bool flag;
            settings.get_AllowDisplay(initial, out flag);
            Assert.True(flag);
            settings.get_AllowDisplay(timeStep, out flag);
            Assert.False(flag);
            settings.get_AllowEdit(initial, out flag);
            Assert.True(flag);
            settings.get_CanParameterize(Property(settings, "AutoTimeStepping"), out flag);
            Assert.False(flag);
            settings.get_IsValid(initial, out flag);
            Assert.True(flag);
            object increment = null;
            // get_Increment fills its ref argument, and for the integer NumberOfSteps the step is
            // 1.
            settings.get_Increment(settings[1], ref increment);
            Assert.Equal(1, increment);
            WBRangeBounds bounds = new WBRangeBounds();
            // The range for InitialTimeStep has a lower bound of 0.0 and no upper bound, which
            // comes back as null.
            settings.get_Range(initial, ref bounds);
            Assert.Equal(0.0, bounds.vLower);
            Assert.Null(bounds.vUpper);
            uint type;
            settings.get_Type(initial, out type);
            Assert.Equal((uint)WBOwnerPropertyType.WB_PROP_QUANTITY, type);
            string display;
            settings.GetDisplayString(initial, out display);
            // The display string joins the number with the active system's unit, so the text 0.02
            // in MKS shows as "0.02 s".
            Assert.Equal("0.02 s", display);
        }

        [Fact]
        public void ReadOnlySettingsBlockEditingAndReportTypeNone()
        {
            // Built on new settings, so nothing from the manager's wrappers affects it.
            SolverSettingsWrapper settings = new SolverSettingsWrapper(new MBDSolverSettings());
            IAnsProperty alpha = Property(settings, "Alpha");
            // ReadOnly turns editing off and makes a property that normally reports
            // WB_PROP_PREDEFINED report WB_PROP_NONE, and clearing the flag restores both.
            settings.ReadOnly = true;
            bool edit;
            uint type;
            settings.get_AllowEdit(alpha, out edit);
            settings.get_Type(Property(settings, "AutoTimeStepping"), out type);
            Assert.False(edit);
            Assert.Equal((uint)WBOwnerPropertyType.WB_PROP_NONE, type);
            settings.ReadOnly = false;
            settings.get_AllowEdit(alpha, out edit);
            settings.get_Type(Property(settings, "AutoTimeStepping"), out type);
            Assert.True(edit);
            Assert.Equal((uint)WBOwnerPropertyType.WB_PROP_PREDEFINED, type);
        }

        [Fact]
        public void QuantitiesAreShownInDisplayUnitsAndStoredInMks()
        {
            // The units switch to NMM before the value is set, so "5" is read as 5 mm.
            SolverSettingsWrapper settings = (SolverSettingsWrapper)manager.get_SolverProperties("MappingInterpolator", DSPhysicsType.DSStructuralType, DSSimulationType.DSStaticStructuralType);
            IAnsProperty distance = Property(settings, "MaxOutsideDistance");
            settings.Units = WBUnitSystemType.WBMetricNMM;
            distance.Value = "5";
            // The proxy holds the value in metres, so 5 mm becomes 0.005 m, while reading through
            // the wrapper converts it back to 5 mm.
            Assert.Equal(0.005, Number(settings.Settings.GetProperty("MaxOutsideDistance"), "m"), 9);
            Assert.Equal(5.0, Number(distance.Value, "mm"), 9);
            // An enum-valued setting accepts the member name as text.
            Property(settings, "KOut").Value = "Extended";
            Assert.Equal(kOutType.Extended, ((MappingSettings)settings.Settings).KOut);
        }

        [Fact]
        public void PlainValuesAreConvertedToTheSettingType()
        {
            SolverSettingsWrapper settings = new SolverSettingsWrapper(new MappingSettings());
            IAnsProperty control = Property(settings, "Control");
            IAnsProperty relative = Property(settings, "UseRelativeBucketTolerance");
            // Text is matched to enum names without regard to case, so "user" gives
            // MappingControl.User.
            control.Value = "user";
            Assert.Equal(MappingControl.User, control.Value);
            // An integer is taken as the enum's numeric value, and 1 gives Program here.
            control.Value = 1;
            Assert.Equal(MappingControl.Program, control.Value);
            // For a boolean, 0 gives false and a nonzero number such as "2" gives true, while
            // "false" is parsed by name.
            relative.Value = 0;
            Assert.Equal(false, relative.Value);
            relative.Value = "2";
            Assert.Equal(true, relative.Value);
            relative.Value = "false";
            Assert.Equal(false, relative.Value);
            Property(settings, "Limit").Value = "12";
            // Text that does not parse throws FormatException, and the earlier 12 stays in place.
            Assert.Throws<FormatException>(() => Property(settings, "Limit").Value = "many");
            Assert.Equal(12, settings.Settings.GetProperty("Limit"));
        }

        [Fact]
        public void DisplayUnitFollowsUnitsAngleAndTemperatureFlags()
        {
            MappingSettings mapping = new MappingSettings();
            SolverSettingsWrapper settings = new SolverSettingsWrapper(mapping);
            IAnsProperty distance = Property(settings, "MaxOutsideDistance");
            IAnsProperty legend = Property(settings, "LegendMaximum");
            // With Units never set, distances show in metres.
            distance.Value = "3";
            Assert.Equal(3.0, Number(distance.Value, "m"), 9);
            settings.Units = WBUnitSystemType.WBMetricMKSA;
            distance.Value = "2";
            Assert.Equal(2.0, Number(distance.Value, "m"), 9);
            // Assigning WB_SYSTEM_UNDEFINED is ignored and the previous MKSA system is kept.
            settings.Units = WBUnitSystemType.WB_SYSTEM_UNDEFINED;
            Assert.Equal(WBUnitSystemType.WBMetricMKSA, settings.Units);
            settings.Units = WBUnitSystemType.WBUSCUSTOMARY_SLG;
            // US customary shows the stored 2 m in inches, which is 2 / 0.0254, about 78.74.
            Assert.Equal(2.0 / 0.0254, Number(distance.Value, "in"), 6);

            // VariableUnitQuantity picks which physical quantity LegendMaximum carries. With Angle
            // and AngleInDegrees set, "90" is read as degrees and stored as pi/2 rad.
            mapping.VariableUnitQuantity = "Angle";
            settings.AngleInDegrees = true;
            legend.Value = "90";
            Assert.Equal(Math.PI / 2, Number(mapping.LegendMaximum, "rad"), 9);
            Assert.Equal(90.0, Number(legend.Value, "°"), 9);
            // Clearing the flag changes only the display unit, and the same pi/2 now shows in
            // radians.
            settings.AngleInDegrees = false;
            Assert.Equal(Math.PI / 2, Number(legend.Value, "rad"), 9);

            settings.Units = WBUnitSystemType.WBMetricMKS;
            mapping.VariableUnitQuantity = "Temperature";
            legend.Value = "300";
            // Without the Celsius flag, "300" in MKS is read as 300 K, and the proxy reports it as
            // 26.85 °C, which is 300 − 273.15.
            Assert.Equal(26.85, Number(mapping.LegendMaximum, "°C"), 9);
            Assert.Equal(300.0, Number(legend.Value, "K"), 9);
            // With MetricTemperatureInCelsius set, the same value shows as 26.85 °C, and new input
            // such as "30" is read as °C.
            settings.MetricTemperatureInCelsius = true;
            Assert.Equal(26.85, Number(legend.Value, "°C"), 9);
            legend.Value = "30";
            Assert.Equal(30.0, Number(mapping.LegendMaximum, "°C"), 9);
        }

        [Fact]
        public void PredefinedStringsComeInCountedArrays()
        {
            SolverSettingsWrapper settings = Mbd();
            tagCALPOLESTR names;
            tagCADWORD ids;
            // The out overload returns a counted array of string pointers and a parallel array of
            // 32-bit ids. UseStabilization has four entries, and the third is "Low" with id 2.
            settings.GetPredefinedStrings(Property(settings, "UseStabilization"), out names, out ids);
            Assert.Equal(4u, names.cElems);
            Assert.Equal("Low", Marshal.PtrToStringUni(Marshal.ReadIntPtr(names.pElems, 2 * IntPtr.Size)));
            Assert.Equal(2, Marshal.ReadInt32(ids.pElems, 2 * 4));
            // The caller owns each returned string and the pointer array, and frees them with
            // FreeCoTaskMem.
            for (int i = 0; i < names.cElems; ++i)
            {
                Marshal.FreeCoTaskMem(Marshal.ReadIntPtr(names.pElems, i * IntPtr.Size));
            }
            Marshal.FreeCoTaskMem(names.pElems);
            // A property without predefined values gives a zero count and a null id pointer.
            settings.GetPredefinedStrings(settings[1], out names, out ids);
            Assert.Equal(0u, names.cElems);
            Assert.Equal(IntPtr.Zero, ids.pElems);

            // The pointer overload writes into blocks the caller allocates. The strings block
            // holds a 32-bit count and, at offset IntPtr.Size, a pointer to the string-pointer
            // array. The cookies block holds, at the same offset, a pointer to 32-bit ids.
            // AutoTimeStepping has two entries, and the second is "Off" with id 1.
            IntPtr strings = Marshal.AllocHGlobal(2 * IntPtr.Size);
            IntPtr cookies = Marshal.AllocHGlobal(2 * IntPtr.Size);
            settings.GetPredefinedStrings(Property(settings, "AutoTimeStepping"), strings, cookies);
            Assert.Equal(2, Marshal.ReadInt32(strings));
            Assert.Equal("Off", Marshal.PtrToStringUni(Marshal.ReadIntPtr(Marshal.ReadIntPtr(strings, IntPtr.Size), IntPtr.Size)));
            Assert.Equal(1, Marshal.ReadInt32(Marshal.ReadIntPtr(cookies, IntPtr.Size), 4));
            Marshal.FreeHGlobal(strings);
            Marshal.FreeHGlobal(cookies);
        }

        [Fact]
        public void SavedTextResumesOnFreshSettings()
        {
            SolverSettingsWrapper settings = Mbd();
            IAnsTimeSteps steps = settings;
            // Alpha, two steps with the second ending at 2.5, and Location are all set so that the
            // Save text carries each of them.
            settings.SetProperty("Alpha", 0.3);
            steps.Count = 2;
            steps.set_EndTime(2, 2.5);
            settings.Location = "/projects/run1";
            // Location is passed straight through to the proxy settings.
            Assert.Equal("/projects/run1", settings.Settings.Location);

            SolverSettingsWrapper fresh = new SolverSettingsWrapper(new MBDSolverSettings());
            // Resume on an unrelated wrapper restores the value, the step count and the end times
            // from the saved text alone.
            fresh.Resume(settings.Save());
            Assert.Equal(0.3, fresh.GetProperty("Alpha"));
            Assert.Equal(2, ((IAnsTimeSteps)fresh).Count);
            Assert.Equal(2.5, ((IAnsTimeSteps)fresh).get_EndTime(2));
        }

        [Fact]
        public void TimeStepsAreInsertedInOrder()
        {
            SolverSettingsWrapper settings = Mbd(DSSimulationType.DSStaticStructuralType);
            IAnsTimeSteps steps = settings;
            steps.Count = 1;
            steps.set_EndTime(1, 1.0);
            // Growing Count from 1 to 3 leaves step 2 at 2.0, as the final list shows, and step 3
            // is then set to 4.0.
            steps.Count = 3;
            steps.set_EndTime(3, 4.0);
            // AddStep inserts 3.0 between 2.0 and 4.0, returns its one-based position 3, and moves
            // 4.0 to step 4.
            Assert.Equal(3, steps.AddStep(3.0));
            Assert.Equal(new[] { 1.0, 2.0, 3.0, 4.0 }, new[] { steps.get_EndTime(1), steps.get_EndTime(2), steps.get_EndTime(3), steps.get_EndTime(4) });
            // Current is forwarded to the proxy's CurrentStepNumber.
            steps.Current = 2;
            steps.RestartFromSubStep = 5;
            Assert.Equal(2, ((MBDSolverSettings)settings.Settings).CurrentStepNumber);
            Assert.Equal(5, steps.RestartFromSubStep);
        }

        [Fact]
        public void AddStepPlacesBeforeAfterAndRefusesDuplicates()
        {
            IAnsTimeSteps steps = new SolverSettingsWrapper(new MBDSolverSettings());
            steps.set_EndTime(1, 2.0);
            // Setting step 1 to 2.0 on fresh settings is enough to add around it. 1.0 goes before
            // it at position 1, 5.0 goes after at position 3, and an end time already present
            // returns -1 and leaves the list as it was.
            Assert.Equal(1, steps.AddStep(1.0));
            Assert.Equal(3, steps.AddStep(5.0));
            Assert.Equal(-1, steps.AddStep(2.0));
            Assert.Equal(new[] { 1.0, 2.0, 5.0 }, new[] { steps.get_EndTime(1), steps.get_EndTime(2), steps.get_EndTime(3) });
        }

        [Fact]
        public void SettingsWithoutTimeStepsHaveNone()
        {
            IAnsTimeSteps steps = new SolverSettingsWrapper(new MappingSettings());
            // MappingSettings has no time steps, so the setters have no effect, the getters return
            // 0 and AddStep returns -1.
            steps.Count = 3;
            steps.Current = 2;
            Assert.Equal(0, steps.Count);
            Assert.Equal(0, steps.Current);
            Assert.Equal(0.0, steps.get_EndTime(1));
            Assert.Equal(-1, steps.AddStep(1.0));
        }

        [Fact]
        public void ChangesAndMessagesReachTheHost()
        {
            SolverSettingsWrapper settings = Mbd();
            IAnsMetaProperty changed = null;
            IAnsMetaProperty message = null;
            ((AnsDelegate)settings.ValueChanged).Add((sender, args) => changed = (IAnsMetaProperty)args);
            ((AnsDelegate)settings.MessageRaised).Add((sender, args) => message = (IAnsMetaProperty)args);
            // A valid Beta raises ValueChanged with that property's metadata and raises no
            // message. Then -1 raises MessageRaised with a MetaPropertyWrapper whose Message
            // attribute names Beta.
            Property(settings, "Beta").Value = "0.5";
            Assert.Equal("Beta", changed.Name);
            Assert.Null(message);
            Property(settings, "Beta").Value = "-1";
            Assert.IsType<MetaPropertyWrapper>(message);
            Assert.Contains("Beta", ((IAnsMetaAttributes)message.Attributes).GetValue("Message"));
            // Puts Beta back to 0 on the wrapper the manager shares across calls.
            Property(settings, "Beta").Value = "0";
        }

        [Fact]
        public void PropertiesAreProvidedInMksNumbers()
        {
            SolverSettingsWrapper settings = Mbd();
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under de-DE the decimal separator is a comma, yet GetProperty still returns "0.025"
            // with a point.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            settings.SetQuantityProperty("TimeStep", 0.025, WBUnitSystemType.WBMetricNMM);
            Assert.Equal("0.025", settings.GetProperty("TimeStep"));
            // Restores the culture so later tests format and parse as before.
            CultureInfo.CurrentCulture = culture;
            settings.SetProperty("Beta", 0.25);
            Assert.Equal(0.25, settings.GetProperty("Beta"));
            Assert.Contains("TimeStep", SolutionManagerTests.Names(settings.GetPropertyNames()));

            MappingSettings mapping = new MappingSettings();
            mapping.VariableUnitQuantity = "Temperature";
            // For a temperature, 300 given under US customary LBM comes back from the proxy as 300
            // K.
            new SolverSettingsWrapper(mapping).SetQuantityProperty("LegendMaximum", 300, WBUnitSystemType.WBUSCUSTOMARY_LBM);
            Assert.Equal(300.0, Number(mapping.LegendMaximum, "K"));
        }
    }
}
