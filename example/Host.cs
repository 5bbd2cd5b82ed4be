using System;
using System.Windows.Browser;
using CrmServer;
namespace ReportToPDF_Settings.Example
{
    /// <summary>
    /// The CRM page that hosts the application: serves the organization and puts window.Xrm on
    /// the page.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// Serves the organization of the file at the URL, and sets window.Xrm so that
        /// Xrm.Page.context.getServerUrl() returns that URL and Xrm.ClientName is there.
        /// </summary>
        public static Organization Open(string organizationFile, Uri organizationUrl)
        {
            Organization organization = Organization.Load(organizationFile);
            organization.Serve(organizationUrl);
            ScriptObject context = new ScriptObject();
            context.SetProperty("getServerUrl", (Func<string>)(() => organizationUrl.ToString().TrimEnd('/')));
            ScriptObject page = new ScriptObject();
            page.SetProperty("context", context);
            ScriptObject xrm = new ScriptObject();
            xrm.SetProperty("Page", page);
            xrm.SetProperty("ClientName", "Web");
            HtmlPage.Window.SetProperty("Xrm", xrm);
            return organization;
        }
    }
}
