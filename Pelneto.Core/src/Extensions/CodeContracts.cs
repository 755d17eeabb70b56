namespace Pelneto.Extensions
{
    /// <summary>
    /// Use for argument and state integrity checking.
    /// Wherever a function parameter or a variable status must be in certain limits, the function can double check the state.
    /// </summary>
    public static class CodeContracts
    {
        /// <summary>
        /// Throw exception if precondition is false. Used when checking method parameters.
        /// </summary>
        public static void Require(bool precondition, string exceptionMessage = "")
        {
            // A false precondition always throws CodeContractException. The message may be empty.
            if (! precondition) 
                throw new Core.CodeContractException(exceptionMessage);
        }
    }
}
