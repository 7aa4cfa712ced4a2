// Stand-in for the host's type library AnsCoreObjects: the host's 1-based collections, its
// enumerator and its delegate object.
using System.Collections.Generic;

namespace Melmedex.Common.Interop.AnsCoreObjects
{
    public interface IAnsBSTRColl
    {
        uint Count { get; }
        string this[uint index] { get; }
        void Add(string item);
    }

    public interface IAnsVARIANTColl
    {
        uint Count { get; }
        object this[uint index] { get; }
    }

    public interface IAnsDoubleColl
    {
        uint Count { get; }
        double this[uint index] { get; }
    }

    public interface IAnsEnumerator
    {
        object Current { get; }
        bool MoveNext();
        void Reset();
    }

    public interface IAnsDelegate
    {
        void Fire(object sender, object args);
    }

    /// <summary>
    /// A collection indexed from 1 to Count, as the host's collections are.
    /// </summary>
    public class AnsColl<T>
    {
        private List<T> items = new List<T>();

        public uint Count
        {
            get { return (uint)items.Count; }
        }

        public T this[uint index]
        {
            get { return items[(int)index - 1]; }
        }

        public void Add(T item)
        {
            items.Add(item);
        }
    }

    public class AnsBSTRColl : AnsColl<string>, IAnsBSTRColl
    {
    }

    public class AnsVARIANTColl : AnsColl<object>, IAnsVARIANTColl
    {
    }

    public class AnsDoubleColl : AnsColl<double>, IAnsDoubleColl
    {
    }

    public delegate void AnsHandler(object sender, object args);

    /// <summary>
    /// Fire calls every handler the host added, in the order they were added.
    /// </summary>
    public class AnsDelegate : IAnsDelegate
    {
        private List<AnsHandler> handlers = new List<AnsHandler>();

        public void Add(AnsHandler handler)
        {
            handlers.Add(handler);
        }

        public void Fire(object sender, object args)
        {
            foreach (AnsHandler handler in handlers)
            {
                handler(sender, args);
            }
        }
    }
}
