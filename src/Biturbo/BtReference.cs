/*
 * Pairs a name held as a raw pointer with an object id.
 */
using System;

namespace Fork.Biturbo
{
    public struct BtReference
    {
        public IntPtr name;
        public BtOid oid;
    }
}
