/*
 * Base for comparable version kinds: FromString picks a subclass by format, and equality and the
 * ordering operators all reduce to the subclass's CompareTo.
 */
using System;
using DRAVEVIO.DriveStartup.Versioning.Exceptions;
using Core.Lib.Extensions;
using TextVersioning;

namespace DRAVEVIO.DriveStartup.Versioning
{
    public abstract class Version : IComparable<Version>, IEquatable<Version>
    {
        public abstract int CompareTo(Version other);

        public static Version FromString(string version)
        {
            // Patterns are tried in this order, so a string accepted by more than one becomes a
            // NumberedVersion first; a string accepted by none throws.
            if (version.IsExactMatch(NumberedVersion.Pattern))
            {
                return new NumberedVersion(version);
            }

            if (version.IsExactMatch(DriveSoftwareVersion.Pattern))
            {
                return new DriveSoftwareVersion(version);
            }

            if (version.IsExactMatch(TextVersion.Pattern))
            {
                return new TextVersion(version);
            }

            throw new InvalidVersionFormatException(version);
        }

        public virtual bool IsCompatibleWith(Version other)
        {
            return Equals(other);
        }

        public bool Equals(Version other)
        {
            return CompareTo(other) == 0;
        }

        public static bool operator ==(Version v1, Version v2)
        {
            // Casting to object avoids calling this operator again; two nulls are equal, and a
            // null right operand is passed on to CompareTo.
            return null == (object)v1 ? null == (object)v2 : v1.Equals(v2);
        }

        public static bool operator !=(Version v1, Version v2)
        {
            return !(v1 == v2);
        }

        public static bool operator >(Version v1, Version v2)
        {
            // Swaps the operands, so the left-hand null check in < applies to v2.
            return v2 < v1;
        }

        public static bool operator <(Version v1, Version v2)
        {
            if (v1 == null)
            {
                throw new ArgumentNullException(nameof(v1));
            }

            return v1.CompareTo(v2) < 0;
        }

        public static bool operator <=(Version v1, Version v2)
        {
            if (v1 == null)
            {
                throw new ArgumentNullException(nameof(v1));
            }

            return v1.CompareTo(v2) <= 0;
        }

        public static bool operator >=(Version v1, Version v2)
        {
            return v2 <= v1;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Unlike Equals(Version), this keeps object's reference-based equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }
    }
}
