/*
 * Message identifiers that come in request and response pairs; values 1 to 6 run consecutively,
 * then the CRC pair jumps to 12 and 13.
 */
namespace PRINENOR.Controls
{
    public enum RequestMessageIDs
    {
        STATUS_REQUEST_MSGID = 1,
        STATUS_RESPONSE_MSGID = 2,
        START_PROGRAM_MSGID = 3,
        START_PROGRAM_READY_MSGID = 4,
        LOAD_BLOCK_MSGID = 5,
        LOAD_BLOCK_RESPONSE_MSGID = 6,
        COMPUTE_CRC_REQUEST_MSGID = 0x0C,
        COMPUTE_CRC_RESEPONSE_MSGID = 0x0D
    }
}
