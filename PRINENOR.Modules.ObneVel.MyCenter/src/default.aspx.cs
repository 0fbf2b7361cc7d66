/*
 * Loads the signed-in member and the display name of their level for the start page. When the base
 * page supplies no MemberID, nothing loads and memberInfo stays null.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using PRINENOR.FX.Core.Config;
using PRINENOR.Modules.ObneVel.Core.Model;
using PRINENOR.FX.Core;
using PRINENOR.Modules.ObneVel.MyCenter.WebBase;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;

namespace PRINENOR.Modules.ObneVel.MyCenter
{
    public partial class _default : PRINENOR.Modules.ObneVel.MyCenter.WebBase.BasePage
    {
        public MemberBasicInfo memberInfo;
        public string memberLevelName;
        private string memberID;

        protected void Page_Load(object sender, EventArgs e)
        {
            this.memberID = this.MemberID;
            if (!string.IsNullOrEmpty(this.memberID))
            {
                PRINENOR.Modules.ObneVel.Core.Business.Member bllMember = new PRINENOR.Modules.ObneVel.Core.Business.Member();
                this.memberInfo = bllMember.GetEntity(this.memberID);
                // A missing member (null or an empty MemberID) writes an error naming the
                // requested ID and ends the response.
                if (this.memberInfo == null || string.IsNullOrEmpty(this.memberInfo.MemberID))
                {
                    Response.Write("ID为 " + this.memberID + " 的会员不存在！");
                    Response.End();
                }

                //获取会员级别名称
                try
                {
                    // Any exception in the level lookup falls back to the placeholder name. That
                    // includes a null entity, which throws on reading Level_Name.
                    MemberLevelDict bllMemberLevelDict = new MemberLevelDict();
                    this.memberLevelName = bllMemberLevelDict.GetEntity(memberInfo.Level_Code).Level_Name;
                }
                catch
                {
                    this.memberLevelName = "会员级别未知……";
                }
            }
        }

    }
}
