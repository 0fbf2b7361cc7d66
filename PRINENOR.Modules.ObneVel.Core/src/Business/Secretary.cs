/*
 * Declares an internal class named Secretary with no members.
 */
using System.Data.SqlClient;

namespace PRINENOR.Modules.ObneVel.Core.Business {
    class Secretary {
    }
}
