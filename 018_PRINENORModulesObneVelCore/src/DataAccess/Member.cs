using System;
using System.Data;
using System.Data.SqlClient;
using PRINENOR.Modules.ObneVel.Core.Model;

namespace PRINENOR.Modules.ObneVel.Core.DataAccess
{
    /// <summary>
    /// [DAL] Member_BasicInfo
    /// </summary>
    public class Member : TableDAO<MemberBasicInfo>
    {
        public Member() : base("Member_BasicInfo", "MemberID", "MemberName") { }
    }
}
