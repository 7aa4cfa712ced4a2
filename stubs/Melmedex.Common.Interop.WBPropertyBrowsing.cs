// Stand-in for the host's type library WBPropertyBrowsing: the property-browser interfaces and
// structures the host calls the settings through.
using System;

namespace Melmedex.Common.Interop.WBPropertyBrowsing
{
    /// <summary>
    /// Property-browser types: the access and display kind of a property, range bounds held as
    /// objects, counted pointer arrays for predefined strings and cookies, and the property itself.
    /// A browsing interface adds and fetches properties, answers per-property questions through out
    /// parameters, and saves and resumes as text.
    /// </summary>
    public enum AnsPropertyAccess
    {
        ansBrowse,
        ansModify,
        ansNone
    }

    /// <summary>
    /// How the host's browser draws a property: plainly, as a quantity with units, or as a choice
    /// of predefined strings.
    /// </summary>
    public enum WBOwnerPropertyType
    {
        WB_PROP_NONE,
        WB_PROP_QUANTITY,
        WB_PROP_PREDEFINED
    }

    public struct WBRangeBounds
    {
        public object vLower;
        public object vUpper;
    }

    public struct tagCALPOLESTR
    {
        public uint cElems;
        public IntPtr pElems;
    }

    public struct tagCADWORD
    {
        public uint cElems;
        public IntPtr pElems;
    }

    public interface IAnsProperty
    {
        string Name { get; }
        string DisplayName { get; set; }
        string GroupName { get; set; }
        int ID { get; }
        AnsPropertyAccess Access { get; }
        object Owner { get; }
        object Tag { get; set; }
        ushort Type { get; }
        object Value { get; set; }
    }

    public interface IAnsPropertyColl
    {
    }

    public interface IAnsPerPropertyBrowsing
    {
    }

    public interface IWBPropertyBrowsing2
    {
        void Add(IAnsProperty item);
        uint Count { get; }
        IAnsProperty get_ItemByID(int index);
        IAnsProperty this[uint index] { get; }
        void get_AllowDisplay(IAnsProperty pProperty, out bool pFlag);
        void get_AllowEdit(IAnsProperty pProperty, out bool pFlag);
        void get_CanParameterize(IAnsProperty pProperty, out bool pFlag);
        void get_Increment(IAnsProperty pProperty, ref object pFlag);
        void get_IsValid(IAnsProperty pProperty, out bool pFlag);
        void get_Range(IAnsProperty pProperty, ref WBRangeBounds pBounds);
        void get_Type(IAnsProperty pProperty, out uint pType);
        string GetClassName();
        IAnsPropertyColl GetProperties();
        void GetDisplayString(IAnsProperty pProperty, out string pBstr);
        void GetPredefinedStrings(IAnsProperty pProperty, IntPtr pCaStringsOut, IntPtr pCaCookiesOut);
        void GetPredefinedStrings(IAnsProperty pProperty, out tagCALPOLESTR pCaStringsOut, out tagCADWORD pCaCookiesOut);
        void Resume(string str);
        string Save();
    }
}
