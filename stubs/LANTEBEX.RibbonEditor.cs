// Stand-in for LANTEBEX.RibbonEditor, which builds a solution of ribbon customizations and imports
// it into the organization: only the members that the view model calls, working on the in-memory
// organization of CrmServer.Organization.
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using CrmServer;
using LANTEBEX.CRM.Service;

namespace LANTEBEX.RibbonEditor.CRMService
{
    public class ExecuteCompletedEventArgs : LANTEBEX.CRM.Service.ExecuteCompletedEventArgs
    {
        public ExecuteCompletedEventArgs(OrganizationResponse result, Exception error)
            : base(result, error, null)
        {
        }
    }
}

namespace LANTEBEX.RibbonEditor
{
    public class RibbonEditor
    {
        /// <summary>
        /// Builds one solution with a RibbonDiffXml for each entity and puts it in place of the
        /// organization's solution of that name. Completes with Result.Results[0] =
        /// ("SolutionZip", the package holding customizations.xml), or with an error when the
        /// organization lacks one of the entities. isNew tells the newer CRM client; the package
        /// built here is the same for both.
        /// </summary>
        public void Import(string solutionName, string[] schemaNames, string[] logicalNames, XElement[] customActions,
            XElement[] commandDefinitions, XElement[] enableRules, XElement[] displayRules, bool[] gridFlags, bool[] formFlags,
            EventHandler<CRMService.ExecuteCompletedEventArgs> callback, Uri serverUrl, bool isNew)
        {
            Organization.Call(serverUrl, organization =>
            {
                XElement entities = new XElement("Entities");
                for (int i = 0; i < logicalNames.Length; i++)
                {
                    string logicalName = logicalNames[i];
                    if (!organization.EntityMetadata.Any(m => m.LogicalName == logicalName))
                        throw new FaultException("The organization has no entity " + logicalName + ".");
                    bool grid = gridFlags[i];
                    bool form = formFlags[i];
                    entities.Add(new XElement("Entity",
                        new XElement("Name", schemaNames[i]),
                        new XElement("RibbonDiffXml",
                            new XElement("CustomActions", customActions.Where(a => IsShown(a, grid, form))
                                                                       .Select(a => XElement.Parse(a.ToString().Replace("{0}", logicalName)))),
                            new XElement("CommandDefinitions", commandDefinitions.Select(d => new XElement(d))),
                            new XElement("RuleDefinitions",
                                new XElement("DisplayRules", displayRules.Select(r => new XElement(r))),
                                new XElement("EnableRules", enableRules.Select(r => new XElement(r)))))));
                }
                MemoryStream package = new MemoryStream();
                using (ZipArchive archive = new ZipArchive(package, ZipArchiveMode.Create))
                using (Stream customizations = archive.CreateEntry("customizations.xml").Open())
                {
                    new XElement("ImportExportXml", entities).Save(customizations);
                }
                byte[] solutionZip = package.ToArray();
                organization.Solutions[solutionName] = solutionZip;
                return solutionZip;
            }, (solutionZip, error) => callback(this, new CRMService.ExecuteCompletedEventArgs(new OrganizationResponse("SolutionZip", solutionZip), error)));
        }

        /// <summary>
        /// Deletes the organization's solution of that name; completes with an error when there
        /// is none.
        /// </summary>
        public void getExistingSolutionToDelete(string solutionName, Uri serverUrl, EventHandler<AsyncCompletedEventArgs> callback)
        {
            Organization.Call(serverUrl, organization =>
            {
                if (!organization.Solutions.Remove(solutionName))
                    throw new FaultException("The organization has no solution " + solutionName + ".");
                return solutionName;
            }, (deleted, error) => callback(this, new AsyncCompletedEventArgs(error, false, null)));
        }

        /// <summary>
        /// An action located in the home page grid's ribbon is shown only where grid is set, one
        /// in the form's ribbon only where form is set, any other always.
        /// </summary>
        private static bool IsShown(XElement customAction, bool grid, bool form)
        {
            string location = (string)customAction.Attribute("Location") ?? string.Empty;
            if (location.StartsWith("Mscrm.HomepageGrid."))
                return grid;
            if (location.StartsWith("Mscrm.Form."))
                return form;
            return true;
        }
    }
}
