/*
 * Enumerates three receipt validation outcomes, stored as integers 0 to 2.
 */
namespace UnityEngine.Purchasing
{
    public enum ValidateReceiptState
    {
        /// <summary>
        /// Explicit values keep each code fixed if members are reordered.
        /// </summary>
        ValidateSucceed = 0,
        ValidateFailed = 1,
        NotKnown = 2,
    }
}
