/*
 * Serves the spec list of one product type in two modes chosen by the act query value. Without
 * act, the page checks typeID, loads the type on the first request and stores its id in
 * hfProductTypeID. With act=loadData, the request posts that id back and receives only the
 * rendered spec rows. With act=del, one spec named by the posted specID is removed and the outcome
 * goes out through ResponseOk or ResponseError. Any other act value leaves ifok false and reaches
 * ResponseError.
 */
using System;
using PRINENOR.Modules.Membershop.Core.Business.Basic;
using PRINENOR.Modules.Membershop.WebBase;
using PRINENOR.Utils;
using PRINENOR.Modules.Membershop.Core;
using PRINENOR.BizComponents.CommonEntities;
using PRINENOR.BizComponents.SystemBasic.Entities.Models;
using PRINENOR.Modules.Membershop.Core.Business;


namespace PRINENOR.Modules.Membershop.basic
{
    /// <summary>
    /// producttype_spec_manage 的摘要说明
    /// </summary>
    public partial class producttype_spec_manage : BasePage_Edit
    {
        ProductType productType = new ProductType();

        /// <summary>
        /// Set from the query string on plain requests only; command requests leave it at 0.
        /// </summary>
        public int typeID = 0;

        //经完整性验证后的数据实体
        public ProductTypeInfo productTypeInfo = new ProductTypeInfo();

        //当前总记录数
        public int rdCnt = 0;

        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.WebControls.Repeater rpMain;
        protected System.Web.UI.WebControls.HiddenField hfProductTypeID;

        protected void Page_Load(object sender, EventArgs e)
        {
            
            string act = Request.QueryString["act"];  		//获取当前的操作状态值

            if (!string.IsNullOrEmpty(act))
            {
                bool ifok = false;
                string errorInfo = null;

                // The match is case-sensitive, so loadData and del must arrive with exactly this
                // casing.
                switch (act)
                {
                    case "loadData":
                        // loadData sends back only the rendered spec rows and ends the response,
                        // so the status handling below is skipped.
                        int _typeID = int.Parse(Request.Form["hfProductTypeID"]);
                        // The field is replaced by the entity for the posted id, so that its Specs
                        // collection can feed both the repeater and the count.
                        productTypeInfo = productType.GetEntity(_typeID, true);

                        rpMain.DataSource = productTypeInfo.Specs;
                        rpMain.DataBind();

                        rdCnt = productTypeInfo.Specs.Count;
                        Response.Write(new PRINENOR.Utils.Control().RenderControl(rpMain));
                        Response.End();
                        break;

                    case "del":
                        ifok = Delete(out errorInfo);
                        break;
                }


                if (ifok)
                {
                    ResponseOk();
                }
                else
                {
                    // This test can never be true, because act is known to be non-empty.
                    if (string.IsNullOrEmpty(act))
                    {
                        errorInfo = "未知的参数值：act=" + act;
                    }
                    ResponseError(errorInfo);
                }
            }
            else
            {
                //先获取路径参数
                typeID = context.GetIntFromQueryString("typeID");
                // -1 means typeID was missing or invalid, which stops the page.
                if (typeID == -1)
                {
                    Response.Write("参数[typeID]的值无效！");
                    Response.End();
                }

                // The entity is loaded and checked only on the first request; postbacks skip the
                // lookup, and the hidden field keeps its posted value.
                if (!base.IsPostBack)
                {
                    productTypeInfo = productType.GetEntity(typeID, true);

                    //如果当前类型实体的TypeID=0 则会提示，不存在。
                    if (productTypeInfo == null || productTypeInfo.Type_ID == 0)
                    {
                        Response.Write("商品类型不存在或已经删除!");
                        Response.End();
                    }

                    // Putting typeID in the hidden field hands it to the client, and the loadData
                    // command reads it back as the form value hfProductTypeID.
                    hfProductTypeID.Value = typeID.ToString();

                }
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <returns></returns>
        private bool Delete(out string errorInfo)
        {
            errorInfo = string.Empty;
            int specID = 0;

            // Parsing gets its own try, so that a missing or non-numeric specID is reported as a
            // validation failure before DeleteSpec is ever called.
            try
            {
                specID = int.Parse(Request.Form["specID"]);
            }
            catch (Exception ex)
            {
                errorInfo = "数据赋值及校验失败：" + ex.Message;
                return false;
            }

            try
            {
                
                string _errorInfo = null;
                // When DeleteSpec returns false, its own error text is passed out unchanged.
                bool ifok = productType.DeleteSpec(specID, out _errorInfo);
                if (ifok)
                {
                    return true;
                }
                else
                {
                    errorInfo = _errorInfo;
                    return false;
                }
            }
            catch ( Exception ex)
            {
                // This message says "add", even though the operation is a delete.
                errorInfo = "执行添加时发生异常：" + ex.Message;
                return false;
            }
        }


    }
}
