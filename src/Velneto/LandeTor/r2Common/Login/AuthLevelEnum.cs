namespace Velneto.LandeTor.r2Common.Login
{
    /// <summary>
    /// The access a user has to a secured item (a control, menu, tool or feature key). There are
    /// four levels; the other names are the spellings the screens use for them. Full access is 0,
    /// as the screens that compare a level with 0 (and AuthLevel0) read it.
    /// </summary>
    public enum AuthLevelEnum
    {
        /// <summary>No access: the item is hidden.</summary>
        NotAvailable = -1,
        None = NotAvailable,
        NONE = NotAvailable,
        NoAccess = NotAvailable,
        AccessDenied = NotAvailable,
        Hide = NotAvailable,
        INVISIBLE = NotAvailable,
        AuthLevel_Hidden = NotAvailable,
        ViewScanDocType_Disabled = NotAvailable,
        // The scheduling-group lists take a group when its level is All, or None, on the same item.
        All = NotAvailable,

        /// <summary>Read only: the item is shown but cannot be used.</summary>
        AuthLevel_R = 1,
        View = AuthLevel_R,

        /// <summary>The item is shown masked.</summary>
        AuthLevel_Mask = 2,

        /// <summary>Full access.</summary>
        AuthLevel_RW = 0,
        AuthLevel0 = AuthLevel_RW,
        Allow = AuthLevel_RW,
        ALLOW = AuthLevel_RW,
        Allowed = AuthLevel_RW,
        Access = AuthLevel_RW,
        ACCESS_ALLOWED = AuthLevel_RW,
        Authorized = AuthLevel_RW,
        ENABLED = AuthLevel_RW,
        Full = AuthLevel_RW,
        FULL = AuthLevel_RW,
        FullAccess = AuthLevel_RW,
        FullControl = AuthLevel_RW,
        Granted = AuthLevel_RW,
        // The new-order screen asks for LEVEL_1 where the order-schedule wizard asks for Granted on the same item.
        LEVEL_1 = AuthLevel_RW,
        REGULAR = AuthLevel_RW,
        Unlimited = AuthLevel_RW,
        Visible = AuthLevel_RW,
        Yes = AuthLevel_RW,
        ViewScanDocType_Full_Authority = AuthLevel_RW
    }
}
