using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess
{
    /// <summary>
    /// [DAL] Member_PointCards
    /// </summary>
    public class MemberPointCard : TableDAO<MemberPointCardInfo>
    {
        public MemberPointCard() : base("Member_PointCards", "RID", "PointCard_Name") { }
    }
}
