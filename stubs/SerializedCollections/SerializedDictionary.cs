// Stand-in for AYellowpaper's SerializedCollections, not that package: a dictionary that Unity's
// inspector would edit.
using System;
using System.Collections.Generic;

namespace AYellowpaper.SerializedCollections
{
    [Serializable]
    public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue> { }
}
