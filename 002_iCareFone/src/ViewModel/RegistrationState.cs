namespace iCareFone
{
    /// <summary>
    /// The result of one registration attempt. It sits in the namespace iCareFone, apart from the
    /// licence service's WebLogWrapper.RegistrationState, so that both the view model and the
    /// manager find it before that one.
    /// </summary>
    public enum RegistrationState
    {
        Registering,
        Successful,
        CodeInvalid,
        EmailInvalid,
        ReachTimeLimit,
        ReachNumberLimit,
        InvalidParameters,
        UnknownError,
        All
    }
}
