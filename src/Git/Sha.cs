/*
 * Holds a Git object id as lowercase hex and compares ids by that text, so ids parsed from text in
 * different cases are equal. TryParse is the only way to build one.
 */
using System;
using System.Linq;

namespace Fork.Git
{
    /// <summary>
    /// A Git object id in its hexadecimal form.
    /// </summary>
    public readonly struct Sha : IEquatable<Sha>
    {
        readonly string _hex;

        Sha(string hex)
        {
            _hex = hex;
        }

        public static bool TryParse(string text, out Sha sha)
        {
            sha = default;
            // Accepts 40 hex digits (SHA-1) or 64 (SHA-256). Null or anything else leaves sha as
            // default and returns false.
            if (text == null || (text.Length != 40 && text.Length != 64) || !text.All(Uri.IsHexDigit))
                return false;

            sha = new Sha(text.ToLowerInvariant());
            return true;
        }

        public string ToAbbreviatedString() => _hex.Substring(0, 7);

        public override string ToString() => _hex;

        public bool Equals(Sha other) => _hex == other._hex;

        public override bool Equals(object obj) => obj is Sha other && Equals(other);

        /// <summary>
        /// A default Sha has a null _hex, hashes to 0 and equals only other default values.
        /// </summary>
        public override int GetHashCode() => _hex?.GetHashCode() ?? 0;

        public static bool operator ==(Sha left, Sha right) => left.Equals(right);

        public static bool operator !=(Sha left, Sha right) => !left.Equals(right);
    }
}
