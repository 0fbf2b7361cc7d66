/*
 * Converts the keywords query parameter to its upper-case pinyin code and writes that code as the
 * whole response. A missing parameter makes Trim throw before the try block, so the exception is
 * not caught and "error" is not written.
 */
using System;
using PRINENOR.Modules.ObneVel.Core.Business.Basic;
using PRINENOR.Utils;
using PRINENOR.Modules.ObneVel.WebBase;

namespace PRINENOR.Modules.ObneVel.smartdropdownlist_datasrc
{
    public class get_inputcode : BasePage
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string keywords = Request.QueryString["keywords"].Trim();
            string html = string.Empty;

            keywords = SecurityHelper.FiltrateSqlInjectionCharacters(keywords);

            try
            {
                html = LoadData(keywords);
            }
            catch (Exception)
            {
                // Response.End stops the request, so "error" is the entire reply when the
                // conversion fails.
                Response.Write("error");
                Response.End();
            }

            Response.Write(html);
            Response.End();
        }

        private string LoadData(string keywords)
        {
            string inputcode = CodeChangeHelper.GetPinYinCodeUpper(keywords);

            return inputcode;
        }
    }
}
