namespace GameModel
{
    /// <summary>
    /// Login errors of the hall server that the anti-addiction model answers (OnServerLoginError).
    /// </summary>
    public enum LoginHallError
    {
        /// <summary>The account must pass real-name identification first.</summary>
        LHE_IDENTIFICATION_NEED = 1,
        /// <summary>A guest reached the pay limit and must bind an account.</summary>
        LHE_GUEST_PAY_LIMIT = 2,
    }
}
