// Stand-in for BestHTTP's PlatformSupport.Collections.ObjectModel.ObservableDictionary: a dictionary built from
// another one (the socket options' query parameters).
using System.Collections.Generic;

namespace PlatformSupport.Collections.ObjectModel
{
    public class ObservableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public ObservableDictionary(IDictionary<TKey, TValue> dictionary) : base(dictionary) { }
    }
}
