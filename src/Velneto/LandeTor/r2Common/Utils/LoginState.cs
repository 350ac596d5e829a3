namespace Velneto.LandeTor.r2Common.Utils
{
    /// <summary>
    /// Where the user's sign-in stands (UserContext.LoginState).
    /// </summary>
    public enum LoginState
    {
        NO_LOGIN,
        SUCCESS_NEXT_STUDY,
        SUCCESS_IN_PROGRESS_STUDY_ONLY,
        EXPIRED_PASSWORD,
        RetryNeedPassword
    }
}
