/*
 * Tests each job of the page as a user would drive it: tick drop-down items, run a command, then
 * drain the PageThread queue so that the whole chain of asynchronous completions finishes before
 * the assertions. Load reads a new organization and serves it at the same URL for every test, then
 * has the view model reload against it. Test outcomes are read from three places. The
 * organization's records and solution packages are examined directly. The view model's collections
 * and flags are checked. The MessageBox output that Console captures into _shown is searched for
 * expected messages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using System.Xml.Linq;
using CrmServer;
using LANTEBEX.CRM.Service;
using ReportToPDF_Settings.Example;
using ReportToPDF_Settings.ViewModel;
using Xunit;

namespace ReportToPDF_Settings.Tests
{
    /// <summary>
    /// Each job of the page, through the one view model that ViewModelLocator hands out, reloaded
    /// on a freshly loaded organization (stubs/organization.xml: Contract is configured).
    /// </summary>
    public class ReportToPDF_SettingsViewModelTests
    {
        private const string SolutionName = "MTCRTP_ReportToPDFSettings";
        private static readonly Uri OrganizationUrl = new Uri("http://localhost/tests");
        private readonly PageThread _page = new PageThread();
        private readonly StringWriter _shown = new StringWriter();
        private Organization _organization;

        private ReportToPDF_SettingsViewModel Load()
        {
            // Set on each Load, since a test may run on a different thread than the one before.
            SynchronizationContext.SetSynchronizationContext(_page);
            Console.SetOut(_shown);
            // Serving at the same URL replaces the organization of any earlier test, so each test
            // starts from the unchanged file.
            _organization = Host.Open("organization.xml", OrganizationUrl);
            ReportToPDF_SettingsViewModel viewModel = new ViewModelLocator().ReportToPDF_SettingsViewModel;
            // The locator may hand the same view model to every test, so the selection left by an
            // earlier test is cleared and IntializeCommands is called to reload from the
            // organization just served.
            viewModel.ListboxSelected = null;
            viewModel.IntializeCommands();
            _page.RunUntilIdle();
            return viewModel;
        }

        /// <summary>
        /// Ticks or clears the drop-down items as the check box's binding and command do.
        /// </summary>
        private void Tick(ReportToPDF_SettingsViewModel viewModel, bool isChecked, params string[] labels)
        {
            foreach (string label in labels)
            {
                // Single throws unless exactly one item has the label. The command runs after each
                // tick, as it would after each click.
                viewModel.ComboboxItems.Single(i => i.Value == label).IsChecked = isChecked;
                viewModel.MultySelectChk.Execute(null);
            }
        }

        private void Run(BaseCommand command)
        {
            command.Execute(null);
            // Draining after Execute lets every follow-up call that the command's completions
            // start finish before the caller asserts.
            _page.RunUntilIdle();
        }

        private void Remove(ReportToPDF_SettingsViewModel viewModel, string label)
        {
            viewModel.ListboxSelected = viewModel.ListboxCollection.Single(i => i.Value == label);
            Run(viewModel.RemoveCommand);
        }

        /// <summary>
        /// Adds a settings record for an entity that the organization lacks, which the reloaded
        /// list box shows by its stored name with no Key.
        /// </summary>
        private void AddSettingOfMissingEntity(ReportToPDF_SettingsViewModel viewModel)
        {
            // mtcrtp_name is given a name that no entity in the organization's metadata has.
            Entity setting = new Entity { LogicalName = "mtcrtp_reporttopdfsetting", Id = Guid.NewGuid() };
            setting["mtcrtp_name"] = "new_retired";
            _organization.Records.Add(setting);
            // Reloads so that the list box shows the new record.
            viewModel.IntializeCommands();
            _page.RunUntilIdle();
        }

        private static string[] Values(IEnumerable<ComboBoxItemsModel> items)
        {
            return items.Select(i => i.Value).ToArray();
        }

        private static string[] Values(IEnumerable<ListBoxItemsModel> items)
        {
            return items.Select(i => i.Value).ToArray();
        }

        private string[] SettingsRecordNames()
        {
            // Sorted, so assertions do not depend on the order in which records were created.
            return _organization.Records.Where(r => r.LogicalName == "mtcrtp_reporttopdfsetting").Select(r => (string)r["mtcrtp_name"]).OrderBy(n => n).ToArray();
        }

        private static XElement Customizations(byte[] solutionZip)
        {
            using (ZipArchive archive = new ZipArchive(new MemoryStream(solutionZip)))
            using (Stream customizations = archive.GetEntry("customizations.xml").Open())
            {
                return XElement.Load(customizations);
            }
        }

        private static string[] EntityNames(byte[] solutionZip)
        {
            // Each Entity element's Name, that is the schema name, in the order the package lists
            // them.
            return Customizations(solutionZip).Descendants("Entity").Select(e => e.Element("Name").Value).ToArray();
        }

        [Fact]
        public void Load_ListsConfiguredEntitiesAndOffersTheOtherCustomOnesByLabel()
        {
            ReportToPDF_SettingsViewModel viewModel = Load();

            Assert.Equal(new[] { "Contract" }, Values(viewModel.ListboxCollection));
            Assert.Equal("new_contract", viewModel.ListboxCollection[0].Key);
            // Contract is left out because it is already configured; index 2 is Project, whose Key
            // is checked next.
            Assert.Equal(new[] { "Article", "Equipment Loan", "Project", "Supplier", "Vehicle" }, Values(viewModel.ComboboxItems));
            Assert.Equal("new_project", viewModel.ComboboxItems[2].Key);
            Assert.Equal(-1, viewModel.SelectedIndex);
            Assert.False(viewModel.ShowRetrievingIndicatort);
            Assert.True(viewModel.ShowDataSettingCompletedIndicatort);
        }

        [Fact]
        public void Ticking_SummarisesTheTickedEntitiesAndKeepsTheDropDownUnselected()
        {
            ReportToPDF_SettingsViewModel viewModel = Load();
            viewModel.SelectedIndex = 2;

            // With four ticked, the summary shows the first three and then "...", and the tooltip
            // breaks the line after every three names.
            Tick(viewModel, true, "Article", "Equipment Loan", "Project", "Supplier");

            Assert.Equal("Article,Equipment Loan,Project...", viewModel.SelectedEntitiesInComboBox);
            Assert.Equal("Article,Equipment Loan,Project,\nSupplier,", viewModel.SelectedEntitiesForToolTip);
            // The drop-down is back at -1 although the test set it to 2 before ticking.
            Assert.Equal(-1, viewModel.SelectedIndex);

            Tick(viewModel, false, "Article", "Equipment Loan", "Supplier");
            // With one item ticked, the summary keeps its trailing comma.
            Assert.Equal("Project,", viewModel.SelectedEntitiesInComboBox);

            Tick(viewModel, false, "Project");
            Assert.Equal("", viewModel.SelectedEntitiesInComboBox);
            Assert.Equal("Select Entities in dropbox", viewModel.SelectedEntitiesForToolTip);
        }

        [Fact]
        public void Add_ImportsTheRibbonForExistingAndNewEntitiesAndCreatesTheirSettings()
        {
            ReportToPDF_SettingsViewModel viewModel = Load();
            Tick(viewModel, true, "Vehicle", "Project");

            Run(viewModel.AddCommand);

            // Settings records are named by logical name, while the solution lists schema names;
            // Contract is imported again beside the two new entities.
            Assert.Equal(new[] { "new_contract", "new_project", "new_vehicle" }, SettingsRecordNames());
            Assert.Equal(new[] { "new_Contract", "new_Project", "new_Vehicle" }, EntityNames(_organization.Solutions[SolutionName]));
            // ElementAt(1) is Project's CustomActions, the second Entity in the package; its only
            // action is the home page grid one, with {0} replaced by new_project.
            XElement projectActions = Customizations(_organization.Solutions[SolutionName]).Descendants("CustomActions").ElementAt(1);
            Assert.Equal(new[] { "Mscrm.HomepageGrid.new_project.MainTab.ExportData.Controls._children" },
                projectActions.Elements("CustomAction").Select(a => (string)a.Attribute("Location")).ToArray());
            Assert.Equal(new[] { "Contract", "Project", "Vehicle" }, Values(viewModel.ListboxCollection));
            Assert.Equal(new[] { "Article", "Equipment Loan", "Supplier" }, Values(viewModel.ComboboxItems));
            Assert.False(viewModel.ShowImporIndicatort);
            Assert.False(viewModel.ShowDownloadIndicatort);

            AddSettingOfMissingEntity(viewModel);
            Tick(viewModel, true, "Supplier");
            Run(viewModel.AddCommand);

            // new_retired never enters the solution, because Import fails for an entity missing
            // from the metadata; Supplier is added after the entities already imported.
            Assert.Equal(new[] { "new_Contract", "new_Project", "new_Vehicle", "new_Supplier" }, EntityNames(_organization.Solutions[SolutionName]));
            // The record of the missing entity is listed under its stored name, among the labels
            // of the others.
            Assert.Equal(new[] { "Contract", "new_retired", "Project", "Supplier", "Vehicle" }, Values(viewModel.ListboxCollection));
        }

        [Fact]
        public void Add_WithNothingTicked_SaysSoAndImportsNothing()
        {
            ReportToPDF_SettingsViewModel viewModel = Load();

            Run(viewModel.AddCommand);

            // The text is matched exactly as the view model spells it.
            Assert.Contains("Check the checkbox of the requried/selected Item from the list of Entities", _shown.ToString());
            Assert.Empty(_organization.Solutions);
            Assert.Equal(new[] { "new_contract" }, SettingsRecordNames());
            Assert.False(viewModel.ShowBusyIndicator);
            Assert.True(viewModel.ShowDataSettingCompletedIndicatort);
        }

        [Fact]
        public void Remove_OneOfSeveral_ReimportsTheOthersAndDeletesItsSettings()
        {
            ReportToPDF_SettingsViewModel viewModel = Load();
            Tick(viewModel, true, "Project", "Supplier");
            Run(viewModel.AddCommand);

            Remove(viewModel, "Project");

            // Removing one of several re-imports the rest, deletes its settings record and offers
            // the entity in the drop-down again.
            Assert.Equal(new[] { "new_Contract", "new_Supplier" }, EntityNames(_organization.Solutions[SolutionName]));
            Assert.Equal(new[] { "new_contract", "new_supplier" }, SettingsRecordNames());
            Assert.Equal(new[] { "Contract", "Supplier" }, Values(viewModel.ListboxCollection));
            Assert.Contains("Project", Values(viewModel.ComboboxItems));
            Assert.False(viewModel.ShowRemovingIndicatort);

            AddSettingOfMissingEntity(viewModel);
            Remove(viewModel, "Supplier");
            // new_retired is still kept out of the import while the remaining entities are
            // re-imported.
            Assert.Equal(new[] { "new_Contract" }, EntityNames(_organization.Solutions[SolutionName]));
            Assert.Equal(new[] { "new_contract", "new_retired" }, SettingsRecordNames());

            Remove(viewModel, "new_retired");
            // Removing the entry of the missing entity deletes no record, yet the removing
            // indicator is still cleared.
            Assert.Equal(new[] { "new_contract", "new_retired" }, SettingsRecordNames());
            Assert.False(viewModel.ShowRemovingIndicatort);
            Assert.True(viewModel.ShowDataSettingCompletedIndicatort);
        }

        [Fact]
        public void Remove_TheLast_DeletesTheSolutionAndItsSettings_OrSaysWhyNot()
        {
            ReportToPDF_SettingsViewModel viewModel = Load();

            Remove(viewModel, "Contract");
            // Removing the last entry deletes the whole solution; the fresh organization has none,
            // so the fault's text is shown and the settings record stays.
            Assert.Contains("Error occures while Importing : The organization has no solution " + SolutionName + ".", _shown.ToString());
            Assert.Equal(new[] { "new_contract" }, SettingsRecordNames());

            // An empty package is enough for the delete to succeed, since only the solution's name
            // is looked up.
            _organization.Solutions[SolutionName] = new byte[0];
            Remove(viewModel, "Contract");

            Assert.Empty(_organization.Solutions);
            Assert.Empty(SettingsRecordNames());
            Assert.Empty(viewModel.ListboxCollection);
            Assert.Contains("Contract", Values(viewModel.ComboboxItems));
        }

        [Fact]
        public void Remove_WithNothingSelected_SaysSo()
        {
            ReportToPDF_SettingsViewModel viewModel = Load();

            Run(viewModel.RemoveCommand);

            Assert.Contains("Select atleast one item from the list of Existing Entities", _shown.ToString());
            Assert.Equal(new[] { "new_contract" }, SettingsRecordNames());
        }

        [Fact]
        public void Download_KeepsTheImportedPackageOfferedThroughTheReloadsUntilCancel()
        {
            ReportToPDF_SettingsViewModel viewModel = Load();
            viewModel.SolutionDownloadCheckBox = true;
            Tick(viewModel, true, "Article");

            Run(viewModel.AddCommand);

            Assert.True(viewModel.ShowDownloadIndicatort);
            // Assert.Equal compares the arrays element by element, so the offered package must be
            // byte for byte the one the organization stored.
            Assert.Equal(_organization.Solutions[SolutionName], viewModel.ByteArray);
            // The label Article belongs to the entity whose schema name is KbArticle.
            Assert.Equal(new[] { "new_Contract", "KbArticle" }, EntityNames(viewModel.ByteArray));

            Run(viewModel.CancelCommand);
            // Reloading after cancel shows that the panel and the check box stay cleared and are
            // not raised again by the reload.
            viewModel.IntializeCommands();
            _page.RunUntilIdle();

            Assert.False(viewModel.ShowDownloadIndicatort);
            Assert.False(viewModel.SolutionDownloadCheckBox);
        }
    }
}
