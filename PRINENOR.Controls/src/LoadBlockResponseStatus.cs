namespace PRINENOR.Controls
{
    /// <summary>
    /// LoadBlockResponseStatus enum
    /// </summary>
    public enum LoadBlockResponseStatus
    {
        /// <summary>
        /// LOAD_BLOCK_VALIDATED
        /// </summary>
        LOAD_BLOCK_VALIDATED,
        /// <summary>
        /// LOAD_BLOCK_WRITE_FAILED
        /// </summary>
        LOAD_BLOCK_WRITE_FAILED,
        /// <summary>
        /// LOAD_BLOCK_CRC_FAILED
        /// </summary>
        LOAD_BLOCK_CRC_FAILED,
        /// <summary>
        /// LOAD_BLOCK_ADDRESS_INVALID
        /// </summary>
        LOAD_BLOCK_ADDRESS_INVALID,
        /// <summary>
        /// LOAD_BLOCK_LENGTH_TOO_LONG
        /// </summary>
        LOAD_BLOCK_LENGTH_TOO_LONG,
        /// <summary>
        /// LOAD_BLOCK_EXCEEDS_TOTAL_LENGTH
        /// </summary>
        LOAD_BLOCK_EXCEEDS_TOTAL_LENGTH
    }
}
