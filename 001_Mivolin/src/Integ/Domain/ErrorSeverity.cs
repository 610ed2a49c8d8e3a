namespace Mivolin.Integ.Domain
{
    /// <summary>
    /// How the screen handles an error: Fatal ends the transaction, Retry lets the operator try
    /// the same action again, AskRetry asks whether to try again.
    /// </summary>
    public enum ErrorSeverity
    {
        Fatal,
        Retry,
        AskRetry
    }
}
