/*
 * Adapts a SolverSettings object to COM-visible property-browsing, persistence, time-step and
 * event interfaces. The wrapping constructor subscribes to the settings' value-changed and message
 * events and builds one SolverSettingWrapper per member of the settings' struct type spec, which
 * the collection members expose with 1-based indices. Per-property queries cast the incoming
 * IAnsProperty to SolverSettingWrapper and pass its PropertyName to the wrapped settings. Events
 * are re-fired through two AnsDelegate objects, with MetaProperty arguments wrapped first.
 * Time-step members forward only when the settings implement ISupportsTimeSteps, and Quantity
 * values are converted between unit systems on get and set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Melmedex.Core.Units;
using Melmedex.Core.DataSpecs;
using Melmedex.Common.Interop;
using Melmedex.Common.Interop.WBUnitTypes;
using Melmedex.Common.Interop.AnsCoreObjects;
using Melmedex.Common.Interop.WBPropertyBrowsing;
using Melmedex.Common.Interop.SolutionManagerItfs;

using Melmedex.SolverManager.ServerLib;

namespace Melmedex.SolverManager.WBWrappers
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class SolverSettingsWrapper : IWBPropertyBrowsing2, IAnsPropertyColl, IAnsProvideProperties,
        IAnsPerPropertyBrowsing, IAnsPersistence, IAnsTimeSteps, IAnsSettingsEvents, IPropertyLookup,
        IAnsSettingsMessageEvents
                                      
    {
        #region Private Data

        /// <summary>
        /// Assigned only by the constructor that takes a SolverSettings; every forwarding member
        /// relies on that constructor having been used.
        /// </summary>
        private SolverSettings wrappedSettings;
        /// <summary>
        /// Re-fires SettingValueChanged from the wrapped settings to COM listeners; exposed through
        /// ValueChanged.
        /// </summary>
        private IAnsDelegate valueChangedDel;
        /// <summary>
        /// Re-fires SettingMessageRaised from the wrapped settings; exposed through MessageRaised.
        /// </summary>
        private IAnsDelegate messageRaisesDel;
        /// <summary>
        /// Starts as WB_SYSTEM_UNDEFINED and changes only through the Units setter.
        /// </summary>
        private WBUnitSystemType dsUnitSystem;
        /// <summary>
        /// Holds one wrapper per type-spec member in enumeration order, so item 1 is the first
        /// member kept.
        /// </summary>
        private List<SolverSettingWrapper> settings;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates the delegates and an empty settings list but leaves wrappedSettings unset.
        /// </summary>
        public SolverSettingsWrapper()
        {
            valueChangedDel = new AnsDelegate();
            messageRaisesDel = new AnsDelegate();
            dsUnitSystem = WBUnitSystemType.WB_SYSTEM_UNDEFINED;
            settings = new List<SolverSettingWrapper>();
           
        }

        /// <summary>
        /// Chains to this() so the delegates and the list exist before the handlers are attached
        /// and the list is filled.
        /// </summary>
        public SolverSettingsWrapper(SolverSettings settingsToWrap) : this()
        {
            wrappedSettings = settingsToWrap;
            wrappedSettings.SettingValueChanged += new SettingValueChangedDelegate(wrappedSettings_SettingValueChanged);
            wrappedSettings.SettingMessageRaised += new SettingMessageRaisedDelegate(wrappedSettings_SettingMessageRaised);

            // The explicit cast throws InvalidCastException if the settings' TypeSpec is not a
            // StructSpec.
            var specs = ((StructSpec)wrappedSettings.TypeSpec).GetMembers();
            foreach (var spec in specs)
            {
                // DisplayText is skipped, so it never counts toward Count and cannot be reached by
                // index.
                if(spec.Key == "DisplayText")
                {
                    continue;
                }
                // Each child wrapper receives this object as its parent.
                SolverSettingWrapper setting = new SolverSettingWrapper(spec.Key, spec.Value, this);
                settings.Add(setting);
            }           
        }

        #endregion

        #region Public Properties

        public SolverSettings Settings
        {
            get
            {
                return wrappedSettings;
            }
        }

        #endregion

        #region Settings Class to SolverSettings Class Events

        /// <summary>
        /// MetaProperty arguments are wrapped in a MetaPropertyWrapper before firing; any other
        /// argument passes through unchanged.
        /// </summary>
        void wrappedSettings_SettingValueChanged(SolverSettings sender, object args)
        {
            if (args is MetaProperty)
            {
                MetaPropertyWrapper mp = new MetaPropertyWrapper(args as MetaProperty);
                valueChangedDel.Fire(sender, mp);
            }
            else
            {
                valueChangedDel.Fire(sender, args);
            }
        }

        /// <summary>
        /// Same wrapping rule as the value-changed handler, but fired through the message delegate.
        /// </summary>
        void wrappedSettings_SettingMessageRaised(SolverSettings sender, object args)
        {
            if (args is MetaProperty)
            {
                MetaPropertyWrapper mp = new MetaPropertyWrapper(args as MetaProperty);
                messageRaisesDel.Fire(sender, mp);
            }
            else
            {
                messageRaisesDel.Fire(sender, args);
            }
        }

        #endregion

        #region IWBPropertyBrowsing2 Members
        /// <summary>
        /// The collection is fixed at construction, so adding properties is rejected with
        /// NotSupportedException.
        /// </summary>
        public void Add(IAnsProperty item)
        {
            throw new NotSupportedException();
        }

        public uint Count
        {
            get { return (uint)settings.Count; }
        }

        /// <summary>
        /// Indices are 1-based: index 1 returns settings[0], while 0 or anything above Count makes
        /// the list throw ArgumentOutOfRangeException.
        /// </summary>
        public IAnsProperty get_ItemByID(int index)
        {
            return settings[index - 1];
        }

        /// <summary>
        /// Converts the uint index to int and uses the same 1-based lookup as get_ItemByID.
        /// </summary>
        public IAnsProperty this[uint index]
        {
            get
            {
                return get_ItemByID((int)index);
            }
        }

        /// <summary>
        /// pProperty must be a SolverSettingWrapper; any other type yields null from the as cast
        /// and the PropertyName access then throws. The other per-property queries below share this
        /// rule.
        /// </summary>
        public void get_AllowDisplay(IAnsProperty pProperty, out bool pFlag)
        {
            SolverSettingWrapper item = pProperty as SolverSettingWrapper;
            pFlag = wrappedSettings.AllowDisplay(item.PropertyName);
        }


        public void get_AllowEdit(IAnsProperty pProperty, out bool pFlag)
        {
            // ReadOnly is checked before the property is inspected, so while it is set every
            // property reports as not editable.
            if (this.ReadOnly)
            {
                pFlag = false;
                return;
            }
            SolverSettingWrapper item = pProperty as SolverSettingWrapper;
            pFlag = wrappedSettings.AllowEdit(item.PropertyName);
        }

        public void get_CanParameterize(IAnsProperty pProperty, out bool pFlag)
        {
            SolverSettingWrapper item = pProperty as SolverSettingWrapper;
            pFlag = wrappedSettings.CanParameterize(item.PropertyName);
        }

        /// <summary>
        /// The increment value comes straight from the settings and replaces whatever the caller
        /// passed in.
        /// </summary>
        public void get_Increment(IAnsProperty pProperty, ref object pFlag)
        {
            SolverSettingWrapper item = pProperty as SolverSettingWrapper;            
            pFlag = wrappedSettings.Increment(item.PropertyName);
        }

        public void get_IsValid(IAnsProperty pProperty, out bool pFlag)
        {
            SolverSettingWrapper item = pProperty as SolverSettingWrapper;
            pFlag = wrappedSettings.IsValid(item.PropertyName);           
        }

        /// <summary>
        /// Copies the settings' Minimum and Maximum into the caller's bounds struct; other fields
        /// of the struct are left as passed in.
        /// </summary>
        public void get_Range(IAnsProperty pProperty, ref WBRangeBounds pBounds)
        {
            SolverSettingWrapper item = pProperty as SolverSettingWrapper;
            var range = wrappedSettings.Range(item.PropertyName);
            pBounds.vLower = range.Minimum;
            pBounds.vUpper = range.Maximum;
        }

        public void get_Type(IAnsProperty pProperty, out uint pType)
        {
            // While read-only, every property reports WB_PROP_NONE instead of its real type.
            if (this.ReadOnly)
            {
                pType = (uint)WBOwnerPropertyType.WB_PROP_NONE;
                return;
            }
            SolverSettingWrapper item = pProperty as SolverSettingWrapper;
            // This GetType(string) is the settings' own per-property method, not Object.GetType;
            // its result is cast to uint.
            pType = (uint)wrappedSettings.GetType(item.PropertyName);
        }

        public string GetClassName()
        {
            // Uses the runtime type, so a subclass reports its own name.
            return this.GetType().Name;
        }

        /// <summary>
        /// The wrapper is its own property collection.
        /// </summary>
        public IAnsPropertyColl GetProperties()
        {
            return this;
        }

        public void GetDisplayString(IAnsProperty pProperty, out string pBstr)
        {
            SolverSettingWrapper item = pProperty as SolverSettingWrapper;
            pBstr = wrappedSettings.GetDisplayString(item.PropertyName);            
        }

        /// <summary>
        /// Fills the counted arrays through the struct overload, then writes each into caller
        /// memory as a 32-bit count at offset 0 and a pointer at offset IntPtr.Size, for example
        /// bytes 0 and 8 in a 64-bit process.
        /// </summary>
        public void GetPredefinedStrings(IAnsProperty pProperty, IntPtr pCaStringsOut, IntPtr pCaCookiesOut)
        {
            tagCALPOLESTR pCAStringsOutVal;
            tagCADWORD pCaCookiesOutVal;
            GetPredefinedStrings(pProperty, out pCAStringsOutVal, out pCaCookiesOutVal);

            System.Runtime.InteropServices.Marshal.WriteInt32(pCaStringsOut, (int)pCAStringsOutVal.cElems);
            System.Runtime.InteropServices.Marshal.WriteIntPtr(pCaStringsOut, IntPtr.Size, pCAStringsOutVal.pElems);

            System.Runtime.InteropServices.Marshal.WriteInt32(pCaCookiesOut, (int)pCaCookiesOutVal.cElems);
            System.Runtime.InteropServices.Marshal.WriteIntPtr(pCaCookiesOut, IntPtr.Size, pCaCookiesOutVal.pElems); 
        }

        public void GetPredefinedStrings(IAnsProperty pProperty, out tagCALPOLESTR pCaStringsOut, out tagCADWORD pCaCookiesOut)
        {
            // Zeroing first means an early return hands back two empty arrays with null pointers.
            pCaStringsOut.cElems = 0;
            pCaStringsOut.pElems = IntPtr.Zero;
            pCaCookiesOut.cElems = 0;
            pCaCookiesOut.pElems = IntPtr.Zero;

            string[] names = null;
            uint[] ids = null;
            SolverSettingWrapper item = pProperty as SolverSettingWrapper;
            wrappedSettings.GetPredefinedStrings(item.PropertyName, ref names, ref ids);
            // If either list is missing, both outputs stay empty, even when the other list was
            // returned.
            if(names == null || ids == null)
            {
                return;
            }            
            
            // Counts are set independently, so names and ids may differ in length.
            pCaStringsOut.cElems= (uint)names.Length;
            pCaCookiesOut.cElems = (uint)ids.Length;

            // Allocated with CoTaskMem and filled with CoTaskMem strings, so the receiver frees each
            // string and both arrays with CoTaskMemFree.
            pCaStringsOut.pElems = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(names.Length * IntPtr.Size);
            // Each name gets its own CoTaskMem Unicode string; the array copied below holds only
            // their pointers.
            IntPtr[] stringPointers = new IntPtr[names.Length];
            for(int i = 0; i < names.Length; ++i)
            {
                stringPointers[i] = System.Runtime.InteropServices.Marshal.StringToCoTaskMemUni(names[i]);
            }
            System.Runtime.InteropServices.Marshal.Copy(stringPointers, 0, pCaStringsOut.pElems, names.Length);

            // Marshal.Copy has no uint[] overload, so ids are cast to int; the bit pattern is
            // unchanged even for values above int.MaxValue.
            int[] pIDs = new int[ids.Length];
            for(int i = 0; i < ids.Length; ++i)
            {
                pIDs[i] = (int)ids[i];
            }
            // Four bytes per entry, matching the size of each int copied.
            pCaCookiesOut.pElems = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(ids.Length * 4); //Length of int
            System.Runtime.InteropServices.Marshal.Copy(pIDs, 0, pCaCookiesOut.pElems, ids.Length);

        }

        /// <summary>
        /// Restores settings from a string such as the one Save returns.
        /// </summary>
        public void Resume(String str) 
        {
            wrappedSettings.Resume(str);
        }

        public string Save()
        {
            string result = wrappedSettings.Save();
            return result;
        }



        #endregion

        #region IAnsTimeSteps Members

        /// <summary>
        /// Reports 0 steps when the settings lack ISupportsTimeSteps; the setter is then ignored.
        /// </summary>
        int IAnsTimeSteps.Count
        {
            get
            {
                if (wrappedSettings is ISupportsTimeSteps)
                {
                    return (wrappedSettings as ISupportsTimeSteps).Count;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if (wrappedSettings is ISupportsTimeSteps)
                {
                    (wrappedSettings as ISupportsTimeSteps).Count = value;
                }
            }
        }

        /// <summary>
        /// Returns 0.0 for any index when the settings lack time-step support.
        /// </summary>
        double IAnsTimeSteps.get_EndTime(int iVal)
        {
            if (wrappedSettings is ISupportsTimeSteps)
            {
                return (wrappedSettings as ISupportsTimeSteps).EndTime(iVal);
            }
            else
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Silently does nothing when the settings lack time-step support.
        /// </summary>
        void IAnsTimeSteps.set_EndTime(int iVal, double pVal)
        {
            if (wrappedSettings is ISupportsTimeSteps)
            {
                (wrappedSettings as ISupportsTimeSteps).EndTime(iVal, pVal);
            }
        }

        public int Current
        {
            get
            {
                if (wrappedSettings is ISupportsTimeSteps)
                {
                    return (wrappedSettings as ISupportsTimeSteps).Current;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                // Writes only when the value differs, so assigning the current step leaves the
                // settings untouched.
                if ( (wrappedSettings is ISupportsTimeSteps) && 
                   ((wrappedSettings as ISupportsTimeSteps).Current != value) )
                {
                    (wrappedSettings as ISupportsTimeSteps).Current = value;
                }
            }
        }

        public int RestartFromSubStep
        {
            get
            {
                if (wrappedSettings is ISupportsTimeSteps)
                {
                    return (wrappedSettings as ISupportsTimeSteps).RestartFromSubStep;
                }
                else
                {
                    return 0;
                }
            }
            set
            {
                if ((wrappedSettings is ISupportsTimeSteps) &&
                    (wrappedSettings as ISupportsTimeSteps).RestartFromSubStep != value)
                {
                    (wrappedSettings as ISupportsTimeSteps).RestartFromSubStep = value;
                }
            }
        }

        /// <summary>
        /// Inserts dVal so end times stay ascending and returns its 1-based position, or -1 if dVal
        /// already exists or time steps are unsupported. For steps 1.0, 2.0, 3.0 and dVal 2.5, the
        /// result is 3.
        /// </summary>
        public int AddStep(double dVal)
        {
            if (wrappedSettings is ISupportsTimeSteps)
            {
                ISupportsTimeSteps step = (wrappedSettings as ISupportsTimeSteps);
                int insertLoc = step.Count + 1;
                // Assumes existing end times are ascending; the first end time greater than dVal
                // fixes the insert position, and equality is tested first so a duplicate stops the
                // search.
                for (int i = 1; i <= step.Count; ++i)
                {
                    //Dont add a duplicate step
                    if(step.EndTime(i) == dVal)
                    {
                        return -1;
                    }
                    //Must inject this step between existing steps.. so push back all, 
                    //add step, then re-push back
                    if (step.EndTime(i) > dVal)
                    {
                        insertLoc = i;
                        break;
                    }
                }

                // Inserting before existing steps: with 1.0, 2.0, 3.0 and dVal 2.5, restSteps
                // holds 3.0, Count goes to 2 and then 4, step 3 becomes 2.5 and step 4 becomes
                // 3.0.
                if (insertLoc <= step.Count)
                {
                    // The new size is captured before Count is changed below.
                    int stepSize = step.Count + 1;
                    double[] restSteps = new double[step.Count - insertLoc + 1];
                    for (int i = step.Count; i >= insertLoc; --i)
                    {
                        restSteps[i - insertLoc] = step.EndTime(i);                        
                    }
                    // Count is cut to insertLoc - 1 and then raised to the new size, so the tail
                    // entries are rewritten from restSteps rather than relying on what the resize
                    // leaves there.
                    step.Count = insertLoc - 1;
                    step.Count = stepSize;                
                    step.EndTime(insertLoc, dVal);
                    for (int i = 0; i < restSteps.Length; ++i)
                    {
                        step.EndTime(i + insertLoc + 1, restSteps[i]);
                    }
                }
                else
                {
                    // dVal is larger than every existing step, so it is appended: adding 4.0 to
                    // three steps sets Count to 4 and returns 4.
                    step.Count += 1;
                    step.EndTime(step.Count, dVal);
                }
                return insertLoc;
            }
            // Reached only when the settings do not implement ISupportsTimeSteps.
            return -1;
        }


        #endregion

        #region IAnsSettingsEvents Members

        /// <summary>
        /// Equivalent to SolverSettings.SettingValueChanged delegate
        /// </summary>
        public IAnsDelegate ValueChanged
        {
            get { return valueChangedDel; }
        }

        #endregion

        #region IPersistence Members

        /// <summary>
        /// Write-only; the location is passed straight to the settings.
        /// </summary>
        public String Location
        {
            set
            {
                wrappedSettings.Location = value;
            }
        }

        #endregion

        #region IAnsSolverSettings Members

        public WBUnitSystemType Units
        {
            get { return dsUnitSystem; }
            set 
            {
                // Negative values are ignored, leaving both the cached unit system and the
                // settings unchanged.
                if ((int)value < 0)
                    return;

                dsUnitSystem = value;
                // The settings receive the unit-system name mapped from the Workbench value, while
                // this wrapper keeps the enum value for the getter.
                wrappedSettings.UnitSystemName = WorkbenchMappings.UnitSystemMappings[value];
                
            }
        }

        /// <summary>
        /// Besides forwarding, this flag drives get_AllowEdit and get_Type above.
        /// </summary>
        public bool ReadOnly
        {
            get { return wrappedSettings.ReadOnly; }
            set { wrappedSettings.ReadOnly = value; }
        }

        public int SignificantDigits
        {
            get { return wrappedSettings.SignificantDigits; }
            set { wrappedSettings.SignificantDigits = value; }
        }

        public bool MetricTemperatureInCelsius
        {
            get { return wrappedSettings.MetricTemperatureInCelsius; }
            set { wrappedSettings.MetricTemperatureInCelsius = value; }
        }

        public bool BetaKeyOn
        {
            get { return wrappedSettings.BetaKeyOn; }
            set { wrappedSettings.BetaKeyOn = value; }
        }

        public bool AngleInDegrees
        {
            get { return wrappedSettings.AngleInDegrees; }
            set { wrappedSettings.AngleInDegrees = value; }
        }

        #endregion

        #region IAnsSettingsMessageEvents Members

        /// <summary>
        /// Equivalent to SolverSettings.SettingMessageRaised
        /// </summary>
        public IAnsDelegate MessageRaised
        {
            get { return messageRaisesDel; }
        }

        #endregion


        #region IAnsProvideProperties Members

        /// <summary>
        /// Internal accessor returning the same object as Settings.
        /// </summary>
        internal SolverSettings WrappedSettings
        {
            get { return wrappedSettings; }
        }

        public object GetProperty(string propertyName)
        {
            // The exact type test means only Quantity itself, not a subclass, is converted. The
            // value is converted to DS_SOLV_MKS using the first quantity name for its unit and
            // returned as an en-us formatted string, so the decimal separator is a period.
            if (wrappedSettings.GetProperty(propertyName).GetType() == typeof(Quantity))
            {
                //Since handler (workbench) is dealing with non-palette units...
                //Convert quantity value to MKS unit system and return.
                Quantity retVal = wrappedSettings.GetProperty(propertyName) as Quantity;
                string quantityName = UnitsManager.GetQuantityNamesForUnit(retVal.Unit)[0];
                Quantity conv = retVal.ConvertToUnitSystem("DS_SOLV_MKS", quantityName);
                return conv.Value.ToString(System.Globalization.CultureInfo.CreateSpecificCulture("en-us"));
            }
            else
            {
                // Non-Quantity values are returned as the settings hold them, not as strings.
                return wrappedSettings.GetProperty(propertyName);
            }
            
        }

        public object GetPropertyNames()
        {
            // Copies the property names into a COM string collection in the order the settings
            // return them.
            IAnsBSTRColl retVal = new AnsBSTRColl();
            foreach (String s in wrappedSettings.GetPropertyNames())
                retVal.Add(s);
            return retVal;
        }

        public void SetProperty(string propertyName, object val)
        {
            // No unit conversion is applied here, unlike SetQuantityProperty.
            wrappedSettings.SetProperty(propertyName, val);
        }

        /// <summary>
        /// Applies only when the current value is a Quantity; otherwise val is dropped without
        /// error. val is taken as being in the unit of iVal's unit system, so for a length in a
        /// millimetre-based system 5 is stored as 5 of that system's length unit.
        /// </summary>
        public void SetQuantityProperty(string propertyName, double val, WBUnitSystemType iVal)
        {
            //In the case of IAnsProvideProperties, the parent is providing values
            //consistent with wbUnitsSystem type. Need to convert into supplied 
            //type and call underlying

            //Force property into default (conversion) unit system. 
            //Cannot allow user to switch units   
            //a) enforce workbench unit system
            if (wrappedSettings.GetProperty(propertyName).GetType() == typeof(Quantity))
            {
                Quantity valueToSet = wrappedSettings.GetProperty(propertyName) as Quantity;
                string quantityName = UnitsManager.GetQuantityNamesForUnit(valueToSet.Unit)[0];
                //Strange Workbench issue when using Temperature.
                //need to use K otherwise get error in log:
                //[ WB_UI_P F371360][UILib::NxHandler::FetchDataForNode
                //this =0x0C7F7E58, err = 510019] Unit ConvertFromSIUnitToSystemUnits failed.
                string unitString;
                if (quantityName == "Temperature")
                {
                    // Temperature ignores iVal and is always stored in K, so val 300 becomes 300
                    // K.
                    unitString = "K";
                }
                else
                {
                    string unitsSystemName = WorkbenchMappings.UnitSystemMappings[iVal];
                    unitString = UnitsManager.GetQuantityUnitForUnitSystem(unitsSystemName, quantityName);
                }
                // The new Quantity replaces the old one, including its unit.
                Quantity retVal = new Quantity(val, unitString);
                wrappedSettings.SetProperty(propertyName, retVal);
            }
        }
        #endregion
    }
}
