/*
 * Declares a non-generic list interface that also exposes the collection object it wraps.
 */
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
    internal interface IWrappedCollection : IList, IEnumerable, ICollection
    {
        object UnderlyingCollection { get; }
    }
}
