using System.Runtime.CompilerServices;

namespace Fork.Biturbo
{
    /// <summary>
    /// A Git object id held inline as its 20 raw bytes, as BtReference's layout needs.
    /// </summary>
    [InlineArray(20)]
    public struct BtOid
    {
        byte _element0;
    }
}
