// Stand-in for the core data specifications (Melmedex.Core.DataSpecs): the type, label, group
// and access of a value, and the members of a structure in a fixed order.
using System;
using System.Collections.Generic;

namespace Melmedex.Core.DataSpecs
{
    public enum SpecAccess
    {
        ReadOnly,
        Input,
        Output
    }

    public class DataSpec
    {
        public DataSpec(Type dataType, string label, string group, SpecAccess access)
        {
            DataType = dataType;
            Label = label;
            Group = group;
            Access = access;
        }

        public Type DataType { get; private set; }
        public string Label { get; private set; }
        public string Group { get; private set; }
        public SpecAccess Access { get; private set; }
    }

    public class QuantitySpec : DataSpec
    {
        /// <summary>
        /// An empty quantity name leaves the quantity to be read from the value's unit.
        /// </summary>
        public QuantitySpec(string quantityName, string label, string group, SpecAccess access)
            : base(typeof(Units.Quantity), label, group, access)
        {
            QuantityName = quantityName;
        }

        public string QuantityName { get; private set; }
    }

    public class StructSpec : DataSpec
    {
        private List<KeyValuePair<string, DataSpec>> members = new List<KeyValuePair<string, DataSpec>>();

        public StructSpec(Type dataType, string label) : base(dataType, label, string.Empty, SpecAccess.Input)
        {
        }

        public void Add(string name, DataSpec spec)
        {
            members.Add(new KeyValuePair<string, DataSpec>(name, spec));
        }

        public IEnumerable<KeyValuePair<string, DataSpec>> GetMembers()
        {
            return members;
        }
    }
}
