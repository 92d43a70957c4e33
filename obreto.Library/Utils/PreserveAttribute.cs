using System;

namespace obreto.Library.Utils
{
    /// <summary>
    /// Tells the linker to keep the marked class (and, with AllMembers, every member of it).
    /// </summary>
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
    }
}
