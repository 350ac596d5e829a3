/*
 * Wraps an AuthLevelEnum value in a struct that converts implicitly both ways, so callers can pass
 * either form. Equality, hash code and text all come from the wrapped level alone, so a value made
 * by conversion equals the matching static field.
 */
namespace Velneto.LandeTor.r2Common.Login
{
    /// <summary>
    /// An access level as the dashboard keeps it; converts from the level AuthorizationManager
    /// gives.
    /// </summary>
    public struct SystemPermissionType
    {
        public static readonly SystemPermissionType None = new SystemPermissionType(AuthLevelEnum.NotAvailable);
        public static readonly SystemPermissionType Read = new SystemPermissionType(AuthLevelEnum.AuthLevel_R);
        public static readonly SystemPermissionType Full = new SystemPermissionType(AuthLevelEnum.AuthLevel_RW);

        /// <summary>
        /// This is the only state. A default value of the struct holds AuthLevelEnum's zero value,
        /// which need not be the level that None holds.
        /// </summary>
        private readonly AuthLevelEnum mLevel;

        private SystemPermissionType(AuthLevelEnum aLevel)
        {
            mLevel = aLevel;
        }

        public static implicit operator SystemPermissionType(AuthLevelEnum aLevel)
        {
            return new SystemPermissionType(aLevel);
        }

        public static implicit operator AuthLevelEnum(SystemPermissionType aType)
        {
            return aType.mLevel;
        }

        public static bool operator ==(SystemPermissionType a, SystemPermissionType b)
        {
            return a.mLevel == b.mLevel;
        }

        public static bool operator !=(SystemPermissionType a, SystemPermissionType b)
        {
            return a.mLevel != b.mLevel;
        }

        public override bool Equals(object obj)
        {
            return obj is SystemPermissionType && ((SystemPermissionType)obj).mLevel == mLevel;
        }

        public override int GetHashCode()
        {
            // Equal levels give equal hashes, which keeps hashing consistent with == and Equals
            // when the struct is used as a dictionary key.
            return (int)mLevel;
        }

        public override string ToString()
        {
            return mLevel.ToString();
        }
    }
}
