/*
 * Exposes MetaProperty objects through COM-style interfaces. The enumerator creates a new
 * MetaPropertyWrapper on each read of Current. Each of those wraps the property's attribute
 * dictionary in a MetaAttributesWrapper, whose Keys and Values copy the dictionary into new BSTR
 * collections on every call.
 */
using System;
using System.Collections.Generic;
using Melmedex.Common.Interop.SolutionManagerItfs;
using Melmedex.Common.Interop.AnsCoreObjects;
using Melmedex.SolverManager.ServerLib;


namespace Melmedex.SolverManager.WBWrappers
{
    public class MetaAttributesWrapper : IAnsMetaAttributes
    {
        private Dictionary<String, String> wrappedAttributes;
        public MetaAttributesWrapper(Dictionary<String, String> attributes)
        {
            // Keeps a reference to the dictionary, so later changes to it show up through this
            // wrapper.
            wrappedAttributes = attributes;
        }

        #region IAnsMetaAttributes Members

        public string GetValue(string key)
        {
            // The dictionary indexer throws KeyNotFoundException for a key that is not present.
            return wrappedAttributes[key];
        }

        public IAnsBSTRColl Keys
        {
            get
            {
                IAnsBSTRColl keys = new AnsBSTRColl();
                // Keys and Values follow the dictionary's matching order, so the nth key pairs
                // with the nth value when the dictionary is not changed between the two calls.
                foreach (String key in wrappedAttributes.Keys)
                {
                    keys.Add(key);
                }
                
                return keys;
            }
        }

        public IAnsBSTRColl Values
        {
            get
            {
                IAnsBSTRColl values = new AnsBSTRColl();
                foreach (String value in wrappedAttributes.Values)
                {
                    values.Add(value);
                }

                return values;
            }
        }

        #endregion
    }

    public class MetaPropertyWrapper : IAnsMetaProperty
    {
        private MetaProperty wrappedMetaProperty;
        private MetaAttributesWrapper attributes;

        internal MetaPropertyWrapper(MetaProperty property)
        {
            wrappedMetaProperty = property;
            attributes = new MetaAttributesWrapper(property.Attributes);
        }
        #region IAnsMetaProperty Members

        public object Attributes
        {
            get { return attributes; }
        }

        public string Name
        {
            get { return wrappedMetaProperty.Name; }
        }

        public int Priority
        {
            get { return wrappedMetaProperty.Priority; }
        }

        public string Category
        {
            get { return wrappedMetaProperty.Category; }
        }

        #endregion
    }

    public class MetaPropertyEnumerator : IAnsEnumerator
    {
        private IEnumerable<MetaProperty> wrappedProperties;
        private IEnumerator<MetaProperty> enumerator;

        public MetaPropertyEnumerator(IEnumerable<MetaProperty> properties)
        {
            wrappedProperties = properties;
            // The enumerator is taken once, here; MoveNext and Reset act on this single instance.
            enumerator = properties.GetEnumerator();
        }

        #region IAnsEnumerator Members


        public object Current
        {
            get
            {
                // Builds a new wrapper on every read, so two reads of Current return distinct
                // objects. MoveNext must have returned true first.
                return new MetaPropertyWrapper(enumerator.Current);
            }
        }

        public bool MoveNext()
        {
            return enumerator.MoveNext();
        }

        public void Reset()
        {
            // How Reset behaves depends on the enumerator that the wrapped sequence returns.
            enumerator.Reset();
        }

        #endregion
    }
}
