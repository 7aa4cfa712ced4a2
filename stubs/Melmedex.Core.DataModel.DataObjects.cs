// Stand-in for the core data model (Melmedex.Core.DataModel.DataObjects): an object holding its
// values by name.
using System.Collections.Generic;

namespace Melmedex.Core.DataModel.DataObjects
{
    public class PropertyObject
    {
        protected Dictionary<string, object> Values = new Dictionary<string, object>();

        public virtual object GetProperty(string name)
        {
            return Values[name];
        }
    }
}
