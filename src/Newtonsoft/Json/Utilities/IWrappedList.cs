/*
 * Declares a non-generic list interface that also exposes the list object it wraps.
 */
using System.Collections;

namespace Newtonsoft.Json.Utilities
{
    internal interface IWrappedList : IList, IEnumerable, ICollection
    {
        object UnderlyingList { get; }
    }
}
