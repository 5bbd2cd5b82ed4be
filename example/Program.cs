/*
 * Runs the page's view model from the console instead of a browser. It serves the organization,
 * makes a PageThread the current SynchronizationContext so that each completion the organization
 * posts waits in its queue, and drains that queue before each printout. Each input line is mapped
 * to the property or command that one of the page's controls drives. After a known command, the
 * queue is drained again and the whole page state is reprinted; an unknown line only prints a
 * message.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Windows.Threading;
using ReportToPDF_Settings.ViewModel;
namespace ReportToPDF_Settings.Example
{
    /// <summary>
    /// Serves the organization of the file given (stubs/organization.xml when none is), opens the
    /// page and then reads one command a line, each doing what a control of the page does.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // The first argument, when present, replaces the organization.xml that sits beside the
            // executable.
            string organizationFile = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "organization.xml");
            string settings = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "appsettings.json"));
            // appsettings.json must hold a string OrganizationUrl; GetProperty throws when it is
            // missing.
            Uri organizationUrl = new Uri(JsonDocument.Parse(settings).RootElement.GetProperty("OrganizationUrl").GetString());

            PageThread page = new PageThread();
            // Must come before Host.Open and the view model, because each call captures the
            // context current at that moment; otherwise completions would go to the default
            // context instead of this queue.
            SynchronizationContext.SetSynchronizationContext(page);
            Host.Open(organizationFile, organizationUrl);
            ReportToPDF_SettingsViewModel viewModel = new ViewModelLocator().ReportToPDF_SettingsViewModel;
            // Runs the completions posted while the view model was created, so the first printout
            // shows loaded data.
            page.RunUntilIdle();
            Print(viewModel);

            string line;
            // Ends at end of input, when ReadLine gives null.
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                if (Run(viewModel, line.Trim()))
                {
                    page.RunUntilIdle();
                    Print(viewModel);
                }
            }
        }

        /// <summary>
        /// Does what the page's control does for the command; false, having said so, when the
        /// command or the name is unknown.
        /// </summary>
        private static bool Run(ReportToPDF_SettingsViewModel viewModel, string line)
        {
            // Only the first word is the command; the name is the rest, so "check Equipment Loan"
            // gives command "check" and name "Equipment Loan". An empty line gives command "" and
            // falls through to the unknown message.
            string command = line.Split(' ')[0];
            string name = line.Substring(command.Length).Trim();
            switch (command)
            {
                case "check":
                case "uncheck":
                    // The name must match a drop-down label exactly, case included.
                    ComboBoxItemsModel item = viewModel.ComboboxItems.FirstOrDefault(i => i.Value == name);
                    if (item == null)
                        break;
                    // Sets the flag and then runs the command, in that order, as the check box's
                    // binding and command do.
                    item.IsChecked = command == "check";
                    viewModel.MultySelectChk.Execute(null);
                    return true;
                case "add":
                    viewModel.AddCommand.Execute(null);
                    return true;
                case "select":
                    ListBoxItemsModel selected = viewModel.ListboxCollection.FirstOrDefault(i => i.Value == name);
                    if (selected == null)
                        break;
                    viewModel.ListboxSelected = selected;
                    return true;
                case "remove":
                    viewModel.RemoveCommand.Execute(null);
                    return true;
                case "download":
                    if (name != "on" && name != "off")
                        break;
                    viewModel.SolutionDownloadCheckBox = name == "on";
                    return true;
                case "save":
                    // Saving is accepted only while the download panel is shown and a path was
                    // given; otherwise it falls through to the unknown message.
                    if (!viewModel.ShowDownloadIndicatort || name.Length == 0)
                        break;
                    File.WriteAllBytes(name, viewModel.ByteArray);
                    viewModel.cancelisDownload();
                    return true;
                case "cancel":
                    viewModel.CancelCommand.Execute(null);
                    return true;
            }
            Console.WriteLine("Unknown command or name: " + line);
            return false;
        }

        private static void Print(ReportToPDF_SettingsViewModel viewModel)
        {
            Console.WriteLine("Select Entity:");
            foreach (ComboBoxItemsModel item in viewModel.ComboboxItems)
                Console.WriteLine("  [" + (item.IsChecked ? "x" : " ") + "] " + item.Value);
            Console.WriteLine("Selected Entities: " + viewModel.SelectedEntitiesInComboBox);
            // The replacement adds 11 spaces, the width of "  tooltip: ", so the tooltip's later
            // lines line up under its first.
            Console.WriteLine("  tooltip: " + viewModel.SelectedEntitiesForToolTip.Replace("\n", "\n           "));
            Console.WriteLine("Existing Entities:");
            foreach (ListBoxItemsModel item in viewModel.ListboxCollection)
                Console.WriteLine((item == viewModel.ListboxSelected ? "  > " : "    ") + item.Value);
            // An indicator that is off becomes null and is filtered out below; when all are off,
            // the line ends right after "Indicators on: ".
            string[] indicators =
            {
                viewModel.ShowBusyIndicator ? "busy" : null,
                viewModel.ShowRetrievingIndicatort ? "retrieving" : null,
                viewModel.ShowImporIndicatort ? "importing" : null,
                viewModel.ShowRemovingIndicatort ? "removing" : null,
                viewModel.ShowDataSettingCompletedIndicatort ? "completed" : null
            };
            Console.WriteLine("Indicators on: " + string.Join(", ", indicators.Where(i => i != null)));
            Console.WriteLine("Download box: " + (viewModel.SolutionDownloadCheckBox ? "ticked" : "clear")
                + "; download panel: " + (viewModel.ShowDownloadIndicatort ? "shown" : "hidden")
                + (viewModel.ByteArray == null ? "" : "; package: " + viewModel.ByteArray.Length + " bytes"));
            Console.WriteLine();
        }
    }
}
