/*
 * Reads the SEO keywords and description from appSettings when constructed; ThemeName is never
 * read and stays an empty string.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;

namespace PRINENOR.FX.Core.Config
{
	/// <summary>
    ///Holds the website properties read from the application settings.
	/// </summary>
    public class WebSiteProperties
    {
        public string SEO_Keywords = String.Empty;
        public string SEO_Description = String.Empty;
        public string ThemeName = String.Empty;

        public WebSiteProperties()
        {
            // AppSettings returns null for a missing key, so either field can become null instead
            // of empty.
            SEO_Keywords = ConfigurationManager.AppSettings["SEO_Keywords"];
            SEO_Description = ConfigurationManager.AppSettings["SEO_Description"];
        }
	}
}
