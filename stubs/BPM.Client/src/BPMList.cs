// Stand-in for the workflow-engine client library BPM.Client (outside product, not available): the BPM namespace's list base and packing interfaces, with only the members the project calls.
using System.Collections.Generic;

namespace BPM
{
    /// <summary>A typed list the engine client fills; behaves as a List.</summary>
    public class BPMList<T> : List<T>
    {
    }

    /// <summary>An item a packable collection can create and take.</summary>
    public interface IPackableItem
    {
    }

    /// <summary>A collection the client can fill item by item.</summary>
    public interface IPackableCollection
    {
        IPackableItem GetNewItem();
        void InterAdd(IPackableItem value);
    }
}

namespace BPM
{
    /// <summary>Comparison of engine object names.</summary>
    public static class NameCompare
    {
        /// <summary>True when both names are equal, ignoring case.</summary>
        public static bool EquName(string name1, string name2)
        {
            return string.Equals(name1, name2, System.StringComparison.OrdinalIgnoreCase);
        }
    }
}
