/*
 * Drives a settings page that chooses which CRM entity types get a "Report To PDF" ribbon button.
 * It loads entity metadata and the saved mtcrtp_reporttopdfsetting records, then fills a list box
 * with the configured types and a check-box drop-down with the rest. Loading is a chain of async
 * callbacks (RetrieveEntites, reqcomp, RetrieveExistingRecords, RetrExistingRecCompleted,
 * settComboboxdata), and each step relies on the Entities collection set before it. Adding passes
 * the existing and ticked types to RibbonEditor.Import with fixed ribbon XML, then creates one
 * settings record per new type. Removing either re-imports the remaining types or, when one entry
 * is left, calls getExistingSolutionToDelete, and then deletes that type's settings record. Every
 * successful create or delete reruns IntializeCommands, which reloads both lists from the server.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Collections.Generic;
using LANTEBEX.CRM;
using LANTEBEX.CRM.Service;
using System.Windows.Browser;

using System.Xml.Linq;
using LANTEBEX.RibbonEditor;
using System.ServiceModel;
namespace ReportToPDF_Settings.ViewModel
{
    public partial class ReportToPDF_SettingsViewModel : BaseViewModel
    {
        #region Field

        /// <summary>
        /// Set once a solution zip has been stored in ByteArray and cleared only by the cancel
        /// methods. While it is true, IntializeCommands leaves ShowDownloadIndicatort alone, so the
        /// download prompt survives the reload that follows an add or remove.
        /// </summary>
        private bool isDownloadActive = false;
        private ObservableCollection<ComboBoxItemsModel> _comboboxItems;
        private string _listBoxValue;
        private ObservableCollection<EntityMetadata> _entities;
        private ObservableCollection<ListBoxItemsModel> _listboxCollection;
        private ListBoxItemsModel _listboxSelected;

        public int _selectedindex;
        private bool _showBusyIndicator;
        private bool _ShowDownloadIndicatort;
        private bool _showRetrievingIndicatort;
        private bool _showRemovingIndicatort;
        
        private bool _showDataSettingCompletedIndicatort;
        private bool _showImporIndicatort;
        private bool _solutionDownloadCheckBox;
        /// <summary>
        /// Starts false and becomes true in IntializeCommands when the hosting page's Xrm object
        /// has a ClientNames or ClientName property. Nothing shown sets it back to false. It is
        /// passed as the last argument to each Import call.
        /// </summary>
        private bool isNew = false;
        private byte[] _byteArray;

        public string _selectedEntitiesInComboBox;
        public string _selectedEntitiesForToolTip;
        /// <summary>
        /// Replaced by RetrieveEntites and RetrieveExistingRecords. The removal callbacks run their
        /// queries through whichever context was set last.
        /// </summary>
        public EntityContext Context;
        
        /// <summary>
        /// RetrExistingRecCompleted fills this in record order. When records exist,
        /// ListboxCollection is then replaced by a sorted copy, so the two refer to the same
        /// collection only when no records were found.
        /// </summary>
        public ObservableCollection<ListBoxItemsModel> Temp;

        /// <summary>
        /// For sorting purpose use Arrays
        /// </summary>
        string[] CB_EntityName;
        /// <summary>
        /// Filled by Add_Button for the newly ticked types only. resptoreturn creates one settings
        /// record per entry, so these arrays decide which records get written.
        /// </summary>
        string[] CB_EntityLogicalName;
        /// <summary>
        /// Holds schema names, not display labels, for the existing and newly ticked types
        /// together. Each entry is paired by position with EntityLogicalName and passed to Import.
        /// </summary>
        string[] EntityName;
        string[] EntityLogicalName;
        /// <summary>
        /// Filled by Add_Button for list box entries whose Key matched a metadata entry, using the
        /// same running index as the combined arrays.
        /// </summary>
        string[] LB_EntityName;
        string[] LB_EntityLogicalName;
        /// <summary>
        /// Built by Remove from every keyed list entry except the selected one, then trimmed to the
        /// number of matches.
        /// </summary>
        string[] R_EntityLogicalName_ARemoved;
        string[] R_EntityName_ARemoved;

     

        /// <summary>
        /// Replaced in resptoreturn with a new client for the organization web endpoint.
        /// ReteieveResponceReturn creates its own local client instead of using this field.
        /// </summary>
        OrganizationServiceClient service;
        #endregion

        #region Notify
        /// <summary>
        /// Combobox items
        /// </summary>
        public ObservableCollection<ComboBoxItemsModel> ComboboxItems
        {
            get { return _comboboxItems; }
            // Every setter in this class calls NotifyPropertyChanged on each assignment without
            // comparing values, so assigning a new collection is how a list is refreshed in the
            // view.
            set
            {
                _comboboxItems = value;
                this.NotifyPropertyChanged("ComboboxItems");
            }
        }

        /// <summary>
        /// Get and Set for Combobox value 
        /// </summary>
        public string ListBoxValue
        {
            get { return this._listBoxValue; }
            set
            {
                this._listBoxValue = value;
                this.NotifyPropertyChanged("ListBoxValue");
            }
        }

        /// <summary>
        /// for EntityCollection 
        /// </summary>
        public ObservableCollection<EntityMetadata> Entities
        {
            // Holds only the filtered, label-sorted metadata from reqcomp. Add_Button, Remove and
            // the callbacks map list keys to schema and logical names through it.
            get { return _entities; }
            set
            {
                _entities = value;
                this.NotifyPropertyChanged("Entities");
            }
        }

        /// <summary>
        /// ListBoxcollection
        /// </summary>
        public ObservableCollection<ListBoxItemsModel> ListboxCollection
        {
            // Keys are logical names. Value is the display label, or the stored record name when
            // no metadata matched.
            get { return _listboxCollection; }
            set
            {
                _listboxCollection = value;
                this.NotifyPropertyChanged("ListboxCollection");
            }
        }

        /// <summary>
        /// Listbox Selected items
        /// </summary>
        public ListBoxItemsModel ListboxSelected
        {
            // Remove acts on this item, and the removal callbacks read its Key again after the
            // server replies, so it must not change while a removal is running.
            get { return _listboxSelected; }
            set
            {
                _listboxSelected = value;
                this.NotifyPropertyChanged("ListboxSelected");
            }
        }

        /// <summary>
        /// Selectedindexchange for combobox
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedindex; }
            set
            {
                _selectedindex = value;
                this.NotifyPropertyChanged("SelectedIndex");
            }
        }

        public bool ShowBusyIndicator
        {
            get { return _showBusyIndicator; }
            set
            {
                _showBusyIndicator = value;
                NotifyPropertyChanged("ShowBusyIndicator");
            }
        }

        public bool ShowDownloadIndicatort
        {
            get { return _ShowDownloadIndicatort; }
            set
            {
                _ShowDownloadIndicatort = value;
                NotifyPropertyChanged("ShowDownloadIndicatort");
            }
        }
        /// <summary>
        /// Turned on in RetrieveEntites and off when settComboboxdata finishes or a load callback
        /// fails.
        /// </summary>
        public bool ShowRetrievingIndicatort
        {
            get { return _showRetrievingIndicatort; }
            set
            {
                _showRetrievingIndicatort = value;
                NotifyPropertyChanged("ShowRetrievingIndicatort");
            }
        }

        /// <summary>
        /// Turned on by Remove. It is turned off by IntializeCommands or by the branch of Remove
        /// that finds nothing to remove.
        /// </summary>
        public bool ShowRemovingIndicatort
        {
            get { return _showRemovingIndicatort; }
            set
            {
                _showRemovingIndicatort = value;
                NotifyPropertyChanged("ShowRemovingIndicatort");
            }
        }
        /// <summary>
        /// Marks the page as loaded and idle. It is turned on after each full load and off when an
        /// add or remove starts.
        /// </summary>
        public bool ShowDataSettingCompletedIndicatort
        {
            get { return _showDataSettingCompletedIndicatort; }
            set
            {
                _showDataSettingCompletedIndicatort = value;
                NotifyPropertyChanged("ShowDataSettingCompletedIndicatort");
            }
        }


        /// <summary>
        /// On from the moment Add_Button calls Import. Only IntializeCommands turns it off again.
        /// </summary>
        public bool ShowImporIndicatort
        {
            get { return _showImporIndicatort; }
            set
            {
                _showImporIndicatort = value;
                NotifyPropertyChanged("ShowImporIndicatort");
            }
        }


        /// <summary>
        /// Read in the import callbacks: a SolutionZip result is kept in ByteArray only while this
        /// is true.
        /// </summary>
        public bool SolutionDownloadCheckBox {  get { return _solutionDownloadCheckBox; } 
                                                set {_solutionDownloadCheckBox = value; 
                                                     NotifyPropertyChanged("SolutionDownloadCheckBox");}
                                             }

        /// <summary>
        /// Holds the zip bytes from an import result. The cancel methods leave it as it is, so it
        /// keeps the last zip until the next one overwrites it.
        /// </summary>
        public byte[] ByteArray
        {
            get
            {
                return _byteArray;
            }
            set
            {
                _byteArray = value;
                NotifyPropertyChanged("ByteArray");
            }
        }

        public string SelectedEntitiesInComboBox
        {
            get { return this._selectedEntitiesInComboBox; }
            set
            {
                this._selectedEntitiesInComboBox = value;
                this.NotifyPropertyChanged("SelectedEntitiesInComboBox");
            }
        }
        public string SelectedEntitiesForToolTip
        {
            get { return this._selectedEntitiesForToolTip; }
            set
            {
                this._selectedEntitiesForToolTip = value;
                this.NotifyPropertyChanged("SelectedEntitiesForToolTip");
            }
        }


        #endregion

        #region Command

        /// <summary>
        /// Each read of a command property builds a new BaseCommand around its handler, with null
        /// as the second argument.
        /// </summary>
        public BaseCommand AddCommand
        {
            get
            {
                return new BaseCommand(Add_Button, null);
            }
        }

        public BaseCommand MultySelectChk
        {
            get
            {
                return new BaseCommand(Chk_CkeckedUnchecked, null);
            }
        }

        public BaseCommand RemoveCommand
        {
            get
            {
                return new BaseCommand(Remove, null);
            }
        }
        public BaseCommand CancelCommand
        {
            get
            {
                return new BaseCommand(Cancel_Button, null);
            }
        }
        public BaseCommand SelctionOnChangeOfComboBox
        {
            get
            {
                return new BaseCommand(selectiononChageOfComboBox, null);
            }
        }

        #endregion

        /// <summary>
        /// Building the view model starts the whole load chain at once, so server calls are already
        /// under way when the constructor returns.
        /// </summary>
        public ReportToPDF_SettingsViewModel()
        {
            IntializeCommands();
        }

        #region Intializing
        /// <summary>
        /// Resets every stage indicator and reloads both lists. It runs at construction and after
        /// every successful create or delete, so it must stay safe to call repeatedly.
        /// </summary>
        public void IntializeCommands()
        {
            ShowDataSettingCompletedIndicatort = false;
            ShowRetrievingIndicatort = false;
            ShowRemovingIndicatort = false;
            ShowImporIndicatort = false;
            
            // After a zip has arrived, the download indicator is kept, so the reload does not hide
            // a pending download.
            if (!(isDownloadActive))
            {
                ShowDownloadIndicatort = false;
            }

            // This is shown only briefly: RetrieveEntites, called next, swaps it for the
            // retrieving indicator straight away.
            ShowBusyIndicator = true;
            RetrieveEntites();
            // Reads the Xrm object from the hosting page. If either ClientNames or ClientName
            // exists, isNew becomes true and stays true.
            var GetXrm=((ScriptObject)HtmlPage.Window.GetProperty("Xrm"));
                              object GetClientNames = GetXrm.GetProperty("ClientNames");
                              if (GetClientNames == null)
                                  GetClientNames = GetXrm.GetProperty("ClientName");
                              if (GetClientNames != null)
                              {
                                  isNew = true;
                              }
                              
        }
        #endregion

        #region Service_Retreaving

        #region retreaving entities
        /// <summary>
        /// To Get CRM Entities
        /// </summary>
        public void RetrieveEntites()
        {
            // The retrieving indicator stays on through the rest of the load chain until
            // settComboboxdata ends or a step fails.
            ShowBusyIndicator = false;
            ShowRetrievingIndicatort = true;
            // A fresh context is taken from ServerUtility.ServiceUrl. EntityFilters.Entity
            // requests entity-level metadata only, which is all that the filter in reqcomp and the
            // two lists use.
            Context = EntityContext.GetEntityContext(new Uri(ServerUtility.ServiceUrl));
            Context.RetrieveAllEntityMetadata(reqcomp, EntityFilters.Entity, null);
        }

        /// <summary>
        /// On a failure or cancel it reports the problem and stops the chain, so neither list is
        /// filled and the retrieving indicator is hidden.
        /// </summary>
        public void reqcomp(AsyncCompletedEventArgs e, object ObjectState)
        {
            if (e.Cancelled || e.Error != null)
            {
                MessageBox.Show(e.Cancelled ? "Cancelled the request" : "Error : \n" + e.Error.Message.ToString());
                ShowRetrievingIndicatort = false;
                return;
            }
            // The first assignment holds every returned type. The second keeps only types that are
            // customizable, are neither activities nor activity parties, are custom or are
            // kbarticle, are valid for Advanced Find and have a non-empty user label, sorted by
            // that label. For example, account is not custom and not kbarticle, so it is dropped.
            Entities = new ObservableCollection<EntityMetadata>((IEnumerable<EntityMetadata>)((ExecuteCompletedEventArgs)e).Result["EntityMetadata"]);
             Entities = new ObservableCollection<EntityMetadata>(Entities.Where(a=> a.IsCustomizable.Value 
                                                                                && (!a.IsActivityParty.Value && !a.IsActivity.Value && (a.IsCustomEntity != false || a.LogicalName == "kbarticle"))
                                                                                && (a.IsValidForAdvancedFind == true && a.DisplayName.UserLocalizedLabel != null && a.DisplayName.UserLocalizedLabel.Label != string.Empty)).OrderBy(a=>a.DisplayName.UserLocalizedLabel.Label));
            // The saved records are fetched only now, because matching them needs the filtered
            // Entities.
            RetrieveExistingRecords();
        }
        
        /// <summary>
        /// Retreaving Existing Records from Service call
        /// </summary>
        public void RetrieveExistingRecords()
        {
            // Reads every mtcrtp_reporttopdfsetting record with all columns and no filter. Each
            // record names one entity type in mtcrtp_name.
            Context = EntityContext.GetEntityContext(new Uri(ServerUtility.ServiceUrl));
            var QueryExpresion = new QueryExpression();
            QueryExpresion.EntityName = "mtcrtp_reporttopdfsetting";
            ColumnSet qCol = new ColumnSet();
            qCol.AllColumns = true;
            QueryExpresion.ColumnSet = qCol;
            Context.RetrieveMultiple(QueryExpresion, null, RetrExistingRecCompleted);
        }

        /// <summary>
        /// Turns the saved settings records into list box entries, then builds the drop-down from
        /// whatever the list does not already hold.
        /// </summary>
        public void RetrExistingRecCompleted(AsyncCompletedEventArgs e, object ObjectState)
        {
            if (e.Cancelled || e.Error != null)
            {
                MessageBox.Show(e.Cancelled ? "Cancelled the request" : "Error : \n" + e.Error.Message.ToString());
                ShowRetrievingIndicatort = false;
                return;
            }
            ListboxCollection = new ObservableCollection<ListBoxItemsModel>();
            Temp = new ObservableCollection<ListBoxItemsModel>();
            ListboxCollection = Temp;
            // The record collection is read from the first result of the response.
            EntityCollection coll = (EntityCollection)((LANTEBEX.CRM.Service.ExecuteCompletedEventArgs)(e)).Result.Results[0].Value;

            if ((coll.Entities).Count > 0)
            {
                for (short i = 0; i < (coll.Entities).Count; i++)
                {

                    Entity temp = coll.Entities[i];
                    ListBoxItemsModel ListBoxItems = new ListBoxItemsModel();
                    // The stored mtcrtp_name is used as the fallback text. If no metadata matches,
                    // Key stays null, and null-key entries are skipped by the combobox filter, by
                    // Add and by Remove.
                    ListBoxItems.Value = temp["mtcrtp_name"].ToString();
                    // Matching ignores case on both sides and stops at the first hit. Any logical
                    // name except mtcrtp_reporttopdfsetting is accepted, because the other listed
                    // names already pass the first test, so a record naming that type keeps a null
                    // Key.
                    foreach (EntityMetadata item in Entities)
                {
                    if (item.LogicalName.ToString().ToLower() == temp["mtcrtp_name"].ToString().ToLower() &&
                        (item.LogicalName.ToString() != "mtcrtp_reporttopdfsetting" || item.LogicalName.ToString() == "queue" || item.LogicalName.ToString() == "equipment" || item.LogicalName.ToString() == "recurringappointmentmaster" || item.LogicalName.ToString() == "lantebex_licensing"))
                        {
                            ListBoxItems.Key = item.LogicalName.ToString();
                            ListBoxItems.Value = item.DisplayName.UserLocalizedLabel.Label.ToString();
                            break;
                        }

                    }
                    Temp.Add(ListBoxItems);
                }
                // Sorting by Value orders entries by display label, and unmatched entries are
                // placed by their stored name.
                ListboxCollection = ServerUtility.ToObservableCollection(from items in Temp
                                                                    orderby items.Value
                                                                    select items);
            }
            // Runs even when there are no saved records, so the drop-down is rebuilt after every
            // successful load.
            settComboboxdata();
        }
        #endregion

        #region Setting Combobox Data
        /// <summary>
        /// Setting the Combobox to load values in the Combobox
        /// </summary>
        public void settComboboxdata()
        {
            // Lists every filtered type that is neither already in the list box nor one of the
            // five logical names excluded below.
            ComboboxItems = new ObservableCollection<ComboBoxItemsModel>();
            ObservableCollection<ComboBoxItemsModel> tempItems = new ObservableCollection<ComboBoxItemsModel>();
            // Re-sorting by label fixes the drop-down order. The new collection replaces Entities
            // and raises its change notice.
            Entities = ServerUtility.ToObservableCollection(Entities.OrderBy(a => a.DisplayName.UserLocalizedLabel.Label));
            foreach (EntityMetadata item in Entities)
            {
                ComboBoxItemsModel cmbitem = new ComboBoxItemsModel();
                cmbitem.IsChecked = false;
                        cmbitem.Value = item.DisplayName.UserLocalizedLabel.Label.ToString();               
                cmbitem.Key = item.LogicalName.ToString();
                bool flag = false;
                // Only list entries with a Key are compared. The Key is lowercased, but the
                // metadata logical name is compared as given.
                for (short j = 0; j < ListboxCollection.Count; j++)
                {
                    if ((ListboxCollection).Count > 0)
                    {
                        if ((ListboxCollection)[j].Key != null)
                        {
                            if (((ListboxCollection)[j].Key).ToString().ToLower() == item.LogicalName.ToString())
                            {
                                flag = true;
                                break;
                            }
                        }
                    }
                }
                // A type is offered only when no keyed list entry matched it. For example, with
                // keys new_a and new_b in the list, new_c is offered and new_a is skipped.
                if (!flag)
                {
                    if (item.LogicalName.ToString() != "mtcrtp_reporttopdfsetting" && item.LogicalName.ToString() != "queue" && item.LogicalName.ToString() != "equipment" && item.LogicalName.ToString() != "recurringappointmentmaster" && item.LogicalName.ToString() != "lantebex_licensing")
                    {
                        tempItems.Add(cmbitem);
                    }
                }

            }
            ComboboxItems = tempItems;
            // -1 leaves the drop-down with no selected item. The load chain ends here by swapping
            // the retrieving indicator for the completed one.
            SelectedIndex = -1;
            ShowRetrievingIndicatort = false;
            ShowDataSettingCompletedIndicatort = true;

        }
        #endregion
        #endregion
        /// <summary>
        /// To add Items from Combobox to LIstbox
        /// </summary>
        /// <param name="sender"></param>
        private void Add_Button(object sender)
        {
            /*
             * Fix to retain the Checked items and add Newly added items to the existing items 
             */
            ShowDataSettingCompletedIndicatort = false;
            ShowBusyIndicator = true;
            // Only items the user has ticked are added. The drop-down already leaves out types
            // that are in the list box.
            var cmbbxVal = (from entity in ComboboxItems
                            where entity.IsChecked == true
                            select entity).ToList<ComboBoxItemsModel>();


            short q = 0;
            // With nothing ticked, a message is shown and the page returns to its completed state
            // without any server call.
            if (cmbbxVal.Count > 0)
            {
                // The CB arrays are sized to the ticked count, the LB arrays to the list size and
                // the combined arrays to both. The combined pair is trimmed later to the entries
                // actually filled.
                CB_EntityName = new string[cmbbxVal.Count];
                CB_EntityLogicalName = new string[cmbbxVal.Count];

                LB_EntityName = new string[ListboxCollection.Count];
                LB_EntityLogicalName = new string[ListboxCollection.Count];

                EntityName = new string[cmbbxVal.Count + ListboxCollection.Count];
                EntityLogicalName = new string[cmbbxVal.Count + ListboxCollection.Count];

                if ((ListboxCollection).Count > 0)
                {
                    for (int i = 0; i < (ListboxCollection).Count; i++)
                    {
                        // List box types fill the combined arrays first, in list order, and the
                        // ticked types follow them.
                        foreach (EntityMetadata entities in Entities)
                        {
                            if ((ListboxCollection)[i].Key != null && ((ListboxCollection)[i].Key).ToString() == entities.LogicalName.ToString())
                            {
                                EntityName[q] = entities.SchemaName.ToString();
                                EntityLogicalName[q] = entities.LogicalName.ToString();

                                LB_EntityName[q] = entities.SchemaName.ToString();
                                LB_EntityLogicalName[q] = entities.LogicalName.ToString();
                                q++;
                            }

                        }
                    }
                }
                short r = 0;
                // For example, 2 keyed list entries and 1 ticked type give q = 3 and r = 1, so
                // Import receives 3 types and one record is created.
                for (int i = 0; i < cmbbxVal.Count; i++)
                {
                    foreach (EntityMetadata entities in Entities)
                    {
                        if ((cmbbxVal[i].Key).ToString() == entities.LogicalName.ToString())
                        {
                            EntityName[q] = entities.SchemaName.ToString();
                            EntityLogicalName[q] = entities.LogicalName.ToString();

                            CB_EntityName[r] = entities.SchemaName.ToString();
                            CB_EntityLogicalName[r] = entities.LogicalName.ToString();
                            r++;
                            q++;
                        }
                    }
                }
                // List box entries without a Key are skipped above, so only the q types found go to Import.
                Array.Resize(ref EntityName, q);
                Array.Resize(ref EntityLogicalName, q);
                // The ribbon templates keep a literal {0} in their Id and Location attributes and
                // are passed to Import unformatted. Remove parses its own copies of these
                // templates, so an edit here has to be repeated there.
                var importingXmles = XElement.Parse
                    (@"<CustomAction Id=""Mscrm.Form.{0}.MainTab.ExportData.PDF"" Location=""Mscrm.Form.{0}.MainTab.ExportData.Controls._children"" Sequence=""30"">
                    <CommandUIDefinition>
                        <FlyoutAnchor Id=""btn{0}FormCreatePDF"" Sequence=""30"" Command=""Account.createPDF"" LabelText=""Report To PDF"" ToolTipTitle=""Click"" ToolTipDescription=""Click to Report To PDF"" TemplateAlias=""o1"" Image16by16=""$webresource:mtcrtp_pdf16x16"" Image32by32=""$webresource:mtcrtp_PDF32x32"" PopulateQueryCommand=""Account.createPDF"" PopulateDynamically=""true"" />
                    </CommandUIDefinition>
                    </CustomAction>");

                var importingForHomeGrid =
                    XElement.Parse(@"<CustomAction Id=""Mscrm.HomepageGrid.{0}.MainTab.ExportData.Controls.PDF"" Location=""Mscrm.HomepageGrid.{0}.MainTab.ExportData.Controls._children"" Sequence=""300"">
                        <CommandUIDefinition>
                            <FlyoutAnchor Id=""btn{0}CreatePDF"" Sequence=""30"" Command=""AccountHomecreatePDF"" LabelText=""Report To PDF"" ToolTipTitle=""Click"" ToolTipDescription=""Click to Report to PDF"" TemplateAlias=""o1"" Image16by16=""$webresource:mtcrtp_pdf16x16"" Image32by32=""$webresource:mtcrtp_PDF32x32"" PopulateQueryCommand=""AccountHomecreatePDF"" PopulateDynamically=""true"" />
                       </CommandUIDefinition>
                    </CustomAction>");

                // The form command passes CommandProperties to fnReterievReports in the
                // mtcrtp_FetchXML web resource. The grid command below also passes the selected
                // record ids and the entity type name.
                var commandDefinationXmles = XElement.Parse(@"<CommandDefinition Id=""Account.createPDF"">
                    <EnableRules>
                        <EnableRule Id=""Mscrm.create""></EnableRule>
                    </EnableRules>
                    <DisplayRules></DisplayRules>
                    <Actions>
                        <JavaScriptFunction Library=""$webresource:mtcrtp_FetchXML"" FunctionName=""fnReterievReports"">
                            <CrmParameter Value=""CommandProperties"" />
                        </JavaScriptFunction>
                    </Actions>
                    </CommandDefinition>");

                var commandDefinationXmlesforHome = XElement.Parse(@"<CommandDefinition Id=""AccountHomecreatePDF"">
                    <EnableRules>
                        <EnableRule Id=""Mscrm.select""></EnableRule>
                    </EnableRules>
                    <DisplayRules></DisplayRules>
                    <Actions>
                        <JavaScriptFunction Library=""$webresource:mtcrtp_FetchXML"" FunctionName=""fnReterievReports"">
                            <CrmParameter Value=""CommandProperties"" />
                            <CrmParameter Value=""SelectedControlSelectedItemIds"" />
                            <CrmParameter Value=""SelectedEntityTypeName"" />
                        </JavaScriptFunction>
                    </Actions>
                    </CommandDefinition>");

                // A separate ISV.SearchCommand definition points at the Search function in the
                // same library.
                var commandDefinationXmlesForSearch = XElement.Parse(@"<CommandDefinition Id=""ISV.SearchCommand"">
                    <EnableRules />
                    <DisplayRules />
                    <Actions>
                        <JavaScriptFunction Library=""$webresource:mtcrtp_FetchXML"" FunctionName=""Search"">
                            <CrmParameter Value=""CommandProperties"" />
                        </JavaScriptFunction>
                    </Actions>
                    </CommandDefinition>");

                // Mscrm.create here is a custom rule that calls fnDisablePDFButton. Mscrm.select
                // below enables the grid button only when exactly one record is selected.
                var EnableRuleXmles = XElement.Parse(@"<EnableRule Id=""Mscrm.create"">
                    <CustomRule FunctionName=""fnDisablePDFButton"" Library=""$webresource:mtcrtp_enableCreatePDF"" Default=""true"" InvertResult=""false""></CustomRule>
                    </EnableRule>");

                var EnableRulesXml = XElement.Parse(@"<EnableRule Id=""Mscrm.select"">
                    <SelectionCountRule Maximum=""1"" Minimum=""1"" AppliesTo=""SelectedEntity"" Default=""true"" InvertResult=""false"" />
                </EnableRule>");


                // Import receives the two custom actions, three command definitions and two enable
                // rules as separate arrays, and the empty array fills its remaining element group.
                XElement[] OnlyInGird_importingXmles = new XElement[2];
                OnlyInGird_importingXmles[0] = importingXmles;
                OnlyInGird_importingXmles[1] = importingForHomeGrid;

                XElement[] OnlyInGrid_commandDefneXmles = new XElement[3];
                OnlyInGrid_commandDefneXmles[0] = commandDefinationXmles;
                OnlyInGrid_commandDefneXmles[1] = commandDefinationXmlesforHome;
                OnlyInGrid_commandDefneXmles[2] = commandDefinationXmlesForSearch;

                XElement[] onlyInGird_EnableRules = new XElement[2];
                onlyInGird_EnableRules[0] = EnableRuleXmles;
                onlyInGird_EnableRules[1] = EnableRulesXml;

                XElement[] empty = new XElement[0];

                /*
                 * Adding or Creating records for the Selected Custom Entities
                 */

                bool[] GridFlags = new bool[EntityLogicalName.Length];
                // Every type is flagged for the grid and none for the form, with one flag pair per
                // entry in EntityLogicalName.
                bool[] FormFlags = new bool[EntityLogicalName.Length];
                for (short i = 0; i < EntityLogicalName.Length; i++)
                {
                    GridFlags[i] = true;
                    FormFlags[i] = false;
                }
                

                var serviceUrl = new Uri(ServerUtility.ServiceUrl);

                RibbonEditor ribeditor = new RibbonEditor();
                ShowBusyIndicator = false;
                ShowImporIndicatort = true;

                // MTCRTP_ReportToPDFSettings is the solution name used here and in Remove. The
                // full set of existing and new types is passed in, and resptoreturn continues once
                // the server replies.
                ribeditor.Import("MTCRTP_ReportToPDFSettings", EntityName,
                    EntityLogicalName, OnlyInGird_importingXmles, OnlyInGrid_commandDefneXmles, onlyInGird_EnableRules, empty, GridFlags, FormFlags,
                    resptoreturn, serviceUrl, isNew);
            }
            else
            {
                MessageBox.Show("Check the checkbox of the requried/selected Item from the list of Entities");
                ShowBusyIndicator = false;
                ShowDataSettingCompletedIndicatort = true;
            }
        }

        /// <summary>
        /// To Return the Responce from Service call
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void resptoreturn(object sender, LANTEBEX.RibbonEditor.CRMService.ExecuteCompletedEventArgs e)
        {
            // Continues the add only after a successful import. It keeps the zip if asked, then
            // creates one settings record per newly ticked type.
            if (!e.Cancelled)
            {
                if (e.Error == null)
                {
                    // The zip is kept only when the download box is ticked and the first result
                    // carries the SolutionZip key.
                    if (SolutionDownloadCheckBox == true && e.Result.Results[0].Key == "SolutionZip")
                    {

                        // The setter notifies on each assignment, so listeners see null before the
                        // new bytes.
                        ByteArray = null;
                        ByteArray = (byte[])(e.Result.Results[0].Value);

                        // Setting isDownloadActive keeps the download indicator visible through
                        // the reload that starts once the records are created.
                        isDownloadActive = true;
                        ShowDownloadIndicatort = true;
                    }


                    // The organization web endpoint is built by appending its path to ServiceUrl
                    // as text.
                    var serviceUrl = new Uri(new Uri(ServerUtility.ServiceUrl) + "/XRMServices/2011/Organization.svc/web");
                    // HTTPS gets transport security. Any other scheme sends credentials over the
                    // transport without encrypting it.
                    var binding = new BasicHttpBinding(Uri.UriSchemeHttps == serviceUrl.Scheme ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.TransportCredentialOnly);
                    // Message and buffer sizes are raised to Int32.MaxValue, and every timeout is
                    // set to ten minutes.
                    binding.MaxReceivedMessageSize = Int32.MaxValue;
                    binding.MaxBufferSize = Int32.MaxValue;
                    binding.SendTimeout = TimeSpan.FromMinutes(10);
                    binding.CloseTimeout = TimeSpan.FromMinutes(10);
                    binding.OpenTimeout = TimeSpan.FromMinutes(10);
                    binding.ReceiveTimeout = TimeSpan.FromMinutes(10);


                    service = new OrganizationServiceClient(binding, new EndpointAddress(serviceUrl));

                    // Records are created only for the ticked types in CB_EntityLogicalName, and
                    // types already in the list keep their existing records. For example, ticking
                    // 2 types sends 2 CreateAsync calls.
                    for (short i = 0; i < CB_EntityLogicalName.Length; i++)
                    {
                        Entity e1 = new Entity();
                        e1.LogicalName = "mtcrtp_reporttopdfsetting";

                        foreach (EntityMetadata item in Entities)
                        {
                            if (item.LogicalName.ToString() == (CB_EntityLogicalName[i]).ToString())
                            {
                                // mtcrtp_name stores the logical name, which
                                // RetrExistingRecCompleted later matches against metadata.
                                e1["mtcrtp_name"] = (CB_EntityLogicalName[i]).ToString();
                            }

                        }
                        service.CreateAsync(e1);
                    }
                    // The handler is added after the calls have started. It fires once per
                    // completed create, so each new record triggers its own full reload through
                    // IntializeCommands.
                    service.CreateCompleted += new EventHandler<LANTEBEX.CRM.Service.CreateCompletedEventArgs>(Service_CreateComplete);
                }
                else
                    MessageBox.Show("Error : \n" + e.Error.Message.ToString());
            }
            else
                MessageBox.Show("Cancelled the request");
        }


        /// <summary>
        /// To Know the Response of Server and Return to the User to Notify that the Entities are added 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Service_CreateComplete(object sender, LANTEBEX.CRM.Service.CreateCompletedEventArgs e)
        {
            // Success reloads the metadata, the records and both lists. Failure only shows a
            // message and leaves the import indicator as it was.
            if (!e.Cancelled)
            {
                if (e.Error == null)
                {
                    this.IntializeCommands();
                }
                else
                    MessageBox.Show("ErrorOccured :" + e.Error.Message.ToString());
            }
            else
                MessageBox.Show("ErrorOccured");
        }

        #region remove
        /// <summary>
        /// To Remove Items from ListBox 
        /// </summary>
        /// <param name="obj"></param>
        public void Remove(object obj)
        {
            /*
            * Fix to Remove Choosen item and Newly added items
            */
            if (ListboxSelected != null)
            {
                // Both branches below turn the busy indicator off and show the removing one until
                // a reload, or the no-op branch, resets it.
                ShowDataSettingCompletedIndicatort = false;
                ShowBusyIndicator = true;

                /*
                 * To delete the last entity 
                 */

                if ((ListboxCollection).Count == 1 && ListboxSelected != null && (ListboxSelected).Key != null)
                {
                    // With one keyed entry left, the solution is looked up for deletion instead of
                    // importing an empty set, and resptoRemove continues the removal.
                    RibbonEditor deletePDFpage = new RibbonEditor();
                    ShowBusyIndicator = false;
                    ShowRemovingIndicatort = true;
                    deletePDFpage.getExistingSolutionToDelete("MTCRTP_ReportToPDFSettings",
                        new Uri(ServerUtility.ServiceUrl),
                       resptoRemove);
                }

                else
                {
                    // Every other case lands here, including a single entry with a null Key. For
                    // that entry the inner test fails and only the indicators are reset.
                    ShowBusyIndicator = false;
                    ShowRemovingIndicatort = true;
                    // Re-imports the ribbon changes for every remaining type except the selected
                    // one. The arrays are sized Count - 1, then cut to the types found; for example,
                    // with 4 entries in the list box and one selected, 3 types are passed to Import.
                    if (ListboxSelected != null && (ListboxSelected).Key != null && (ListboxCollection).Count > 1)
                    {
                        short a = 0;
                        R_EntityLogicalName_ARemoved = new string[(ListboxCollection).Count - 1];
                        R_EntityName_ARemoved = new string[(ListboxCollection).Count - 1];
                        for (short i = 0; i < (ListboxCollection).Count; i++)
                        {
                            // Entries without a Key are skipped, as is every entry whose Key
                            // equals the selected one. The inner loop stops at the first metadata
                            // match.
                            if ((ListboxCollection)[i].Key != null && ((ListboxCollection)[i].Key).ToString() != (ListboxSelected.Key).ToString())
                            {
                                foreach (EntityMetadata entities in Entities)
                                {
                                    if (((ListboxCollection)[i].Key).ToString() == entities.LogicalName.ToString())
                                    {
                                        R_EntityLogicalName_ARemoved[a] = entities.LogicalName.ToString();
                                        R_EntityName_ARemoved[a] = entities.SchemaName.ToString();
                                        a++;
                                        break;
                                    }
                                }
                            }
                        }
                        Array.Resize(ref R_EntityLogicalName_ARemoved, a);
                        Array.Resize(ref R_EntityName_ARemoved, a);
                        // These templates repeat the ones in Add_Button, except that the home grid
                        // action here uses Sequence 30.
                        var importingXmles = XElement.Parse
                            (@"<CustomAction Id=""Mscrm.Form.{0}.MainTab.ExportData.PDF"" Location=""Mscrm.Form.{0}.MainTab.ExportData.Controls._children"" Sequence=""30"">
                    <CommandUIDefinition>
                        <FlyoutAnchor Id=""btn{0}FormCreatePDF"" Sequence=""30"" Command=""Account.createPDF"" LabelText=""Report To PDF"" ToolTipTitle=""Click"" ToolTipDescription=""Click to Report To PDF"" TemplateAlias=""o1"" Image16by16=""$webresource:mtcrtp_pdf16x16"" Image32by32=""$webresource:mtcrtp_PDF32x32"" PopulateQueryCommand=""Account.createPDF"" PopulateDynamically=""true"" />
                    </CommandUIDefinition>
                    </CustomAction>");

                        var importingForHomeGrid =
                            XElement.Parse(@"<CustomAction Id=""Mscrm.HomepageGrid.{0}.MainTab.ExportData.Controls.PDF"" Location=""Mscrm.HomepageGrid.{0}.MainTab.ExportData.Controls._children"" Sequence=""30"">
                        <CommandUIDefinition>
                            <FlyoutAnchor Id=""btn{0}CreatePDF"" Sequence=""30"" Command=""AccountHomecreatePDF"" LabelText=""Report To PDF"" ToolTipTitle=""Click"" ToolTipDescription=""Click to Report to PDF"" TemplateAlias=""o1"" Image16by16=""$webresource:mtcrtp_pdf16x16"" Image32by32=""$webresource:mtcrtp_PDF32x32"" PopulateQueryCommand=""AccountHomecreatePDF"" PopulateDynamically=""true"" />
                       </CommandUIDefinition>
                    </CustomAction>");

                        var commandDefinationXmles = XElement.Parse(@"<CommandDefinition Id=""Account.createPDF"">
                    <EnableRules>
                        <EnableRule Id=""Mscrm.create""></EnableRule>
                    </EnableRules>
                    <DisplayRules></DisplayRules>
                    <Actions>
                        <JavaScriptFunction Library=""$webresource:mtcrtp_FetchXML"" FunctionName=""fnReterievReports"">
                            <CrmParameter Value=""CommandProperties"" />
                        </JavaScriptFunction>
                    </Actions>
                    </CommandDefinition>");

                        var commandDefinationXmlesforHome = XElement.Parse(@"<CommandDefinition Id=""AccountHomecreatePDF"">
                    <EnableRules>
                        <EnableRule Id=""Mscrm.select""></EnableRule>
                    </EnableRules>
                    <DisplayRules></DisplayRules>
                    <Actions>
                        <JavaScriptFunction Library=""$webresource:mtcrtp_FetchXML"" FunctionName=""fnReterievReports"">
                            <CrmParameter Value=""CommandProperties"" />
                            <CrmParameter Value=""SelectedControlSelectedItemIds"" />
                            <CrmParameter Value=""SelectedEntityTypeName"" />
                        </JavaScriptFunction>
                    </Actions>
                    </CommandDefinition>");

                        var commandDefinationXmlesForSearch = XElement.Parse(@"<CommandDefinition Id=""ISV.SearchCommand"">
                    <EnableRules />
                    <DisplayRules />
                    <Actions>
                        <JavaScriptFunction Library=""$webresource:mtcrtp_FetchXML"" FunctionName=""Search"">
                            <CrmParameter Value=""CommandProperties"" />
                        </JavaScriptFunction>
                    </Actions>
                    </CommandDefinition>");

                        var EnableRuleXmles = XElement.Parse(@"<EnableRule Id=""Mscrm.create"">
                    <CustomRule FunctionName=""fnDisablePDFButton"" Library=""$webresource:mtcrtp_enableCreatePDF"" Default=""true"" InvertResult=""false""></CustomRule>
                    </EnableRule>");

                        var EnableRulesXml = XElement.Parse(@"<EnableRule Id=""Mscrm.select"">
                    <SelectionCountRule Maximum=""1"" Minimum=""1"" AppliesTo=""SelectedEntity"" Default=""true"" InvertResult=""false"" />
                </EnableRule>");


                        XElement[] OnlyInGird_importingXmles = new XElement[2];
                        OnlyInGird_importingXmles[0] = importingXmles;
                        OnlyInGird_importingXmles[1] = importingForHomeGrid;

                        XElement[] OnlyInGrid_commandDefneXmles = new XElement[3];
                        OnlyInGrid_commandDefneXmles[0] = commandDefinationXmles;
                        OnlyInGrid_commandDefneXmles[1] = commandDefinationXmlesforHome;
                        OnlyInGrid_commandDefneXmles[2] = commandDefinationXmlesForSearch;

                        XElement[] onlyInGird_EnableRules = new XElement[2];
                        onlyInGird_EnableRules[0] = EnableRuleXmles;
                        onlyInGird_EnableRules[1] = EnableRulesXml;

                        XElement[] empty = new XElement[0];

                        /*
                         * Adding or Creating records for the Selected Custom Entities
                         */

                        bool[] GridFlags = new bool[R_EntityLogicalName_ARemoved.Length];
                        // The flags are built as in Add_Button: grid true and form false for each
                        // remaining type.
                        bool[] FormFlags = new bool[R_EntityLogicalName_ARemoved.Length];
                        for (short i = 0; i < R_EntityLogicalName_ARemoved.Length; i++)
                        {
                            GridFlags[i] = true;
                            FormFlags[i] = false;
                        }

                        var serviceUrl = new Uri(ServerUtility.ServiceUrl);
                        RibbonEditor ribeditor = new RibbonEditor();
                        ShowBusyIndicator = false;
                        ShowRemovingIndicatort = true;
                        // Import receives only the remaining types, and respReturntoRemove
                        // continues once the server replies.
                        ribeditor.Import("MTCRTP_ReportToPDFSettings", R_EntityName_ARemoved,
                            R_EntityLogicalName_ARemoved, OnlyInGird_importingXmles, OnlyInGrid_commandDefneXmles, onlyInGird_EnableRules, empty, GridFlags, FormFlags,
                             respReturntoRemove, serviceUrl, isNew);
                    }
                    else
                    {
                        // Nothing to remove: the page indicators are put back as they were.
                        ShowRemovingIndicatort = false;
                        ShowDataSettingCompletedIndicatort = true;
                    }

                }
            }
            else
                MessageBox.Show("Select atleast one item from the list of Existing Entities");
        }

        /// <summary>
        /// To Get the Response from Server after removal of items
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void respReturntoRemove(object sender, LANTEBEX.RibbonEditor.CRMService.ExecuteCompletedEventArgs e)
        {
            // After the re-import, the zip is kept as in resptoreturn, and the settings record for
            // the selected type is looked up by name.
            if (!e.Cancelled)
            {
                if (e.Error == null)
                {
                    //This Condition is to ask Zip File for  Updated Solution , when it removes the Last item available 

                    if (SolutionDownloadCheckBox == true && e.Result.Results[0].Key == "SolutionZip")
                    {

                        ByteArray = null;
                        ByteArray = (byte[])(e.Result.Results[0].Value);
                        isDownloadActive = true;
                        ShowDownloadIndicatort = true;
                    }
                    var queryExpreRemove = new QueryExpression(); // Reterive Data from CRM 
                    queryExpreRemove.EntityName = "mtcrtp_reporttopdfsetting";
                    ColumnSet qCol = new ColumnSet();
                    qCol.AllColumns = true;
                    queryExpreRemove.ColumnSet = qCol;
                    FilterExpression filExpre = new FilterExpression();
                    ConditionExpression condexpre = new ConditionExpression();
                    condexpre.AttributeName = "mtcrtp_name";
                    condexpre.Operator = ConditionOperator.Equal;
                    // The filter matches mtcrtp_name exactly against the selected Key, which is
                    // read now rather than when Remove ran.
                    condexpre.Values.Add((ListboxSelected.Key).ToString());
                    filExpre.Conditions.Add(condexpre);
                    queryExpreRemove.Criteria = filExpre;
                    // Runs through the Context left by the last load. ReteieveResponceReturn then
                    // deletes the match.
                    Context.RetrieveMultiple(queryExpreRemove, null, ReteieveResponceReturn);

                }
                else
                    MessageBox.Show("Error occures while Importing : " + e.Error.Message.ToString());
            }
            else
            {
                MessageBox.Show("Cancelled the Importing");
            }
        }

        /// <summary>
        /// To Set Response from Server incase der is no item Available
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void resptoRemove(object sender, AsyncCompletedEventArgs e)
        {
            // Runs after the solution lookup for the last entry. No zip is taken here, and the
            // same record query as in respReturntoRemove follows.
            if (!e.Cancelled)
            {
                if (e.Error == null)
                {
                    var queryExpreRemove = new QueryExpression(); // Reterive Data from CRM 
                    queryExpreRemove.EntityName = "mtcrtp_reporttopdfsetting";
                    ColumnSet qCol = new ColumnSet();
                    qCol.AllColumns = true;
                    queryExpreRemove.ColumnSet = qCol;
                    FilterExpression filExpre = new FilterExpression();
                    ConditionExpression condexpre = new ConditionExpression();
                    condexpre.AttributeName = "mtcrtp_name";
                    condexpre.Operator = ConditionOperator.Equal;
                    condexpre.Values.Add((ListboxSelected.Key).ToString());
                    filExpre.Conditions.Add(condexpre);
                    queryExpreRemove.Criteria = filExpre;
                    Context.RetrieveMultiple(queryExpreRemove, null, ReteieveResponceReturn);
                }
                else
                    MessageBox.Show("Error occures while Importing : " + e.Error.Message.ToString());
            }
            else
            {
                MessageBox.Show("Cancelled the Importing");
            }
        }


        /// <summary>
        /// retriving responce
        /// </summary>
        /// <param name="e"></param>
        /// <param name="ObjectState"></param>
        public void ReteieveResponceReturn(AsyncCompletedEventArgs e, object ObjectState)
        {
            // Deletes the settings record found for the selected type, through a new client on the
            // organization web endpoint with the same binding settings as resptoreturn.
            if (!e.Cancelled)
            {
                if (e.Error == null)
                {
                    var serviceUrl = new Uri(new Uri(ServerUtility.ServiceUrl) + "/XRMServices/2011/Organization.svc/web");
                    var binding = new BasicHttpBinding(Uri.UriSchemeHttps == serviceUrl.Scheme ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.TransportCredentialOnly);
                    binding.MaxReceivedMessageSize = Int32.MaxValue;
                    binding.MaxBufferSize = Int32.MaxValue;
                    binding.SendTimeout = TimeSpan.FromMinutes(10);
                    binding.CloseTimeout = TimeSpan.FromMinutes(10);
                    binding.OpenTimeout = TimeSpan.FromMinutes(10);
                    binding.ReceiveTimeout = TimeSpan.FromMinutes(10);

                    // This local client hides the service field, which stays as resptoreturn left
                    // it.
                    OrganizationServiceClient service = new OrganizationServiceClient(binding
                        , new EndpointAddress(serviceUrl));

                        // Only the first returned record is deleted, by its logical name and Id.
                        // If several records share the name, the others remain and reappear after
                        // the reload.
                        service.DeleteAsync(((EntityCollection)((LANTEBEX.CRM.Service.ExecuteCompletedEventArgs)(e)).Result.Results[0].Value).
                        Entities[0].LogicalName.ToString(),
                        ((EntityCollection)((LANTEBEX.CRM.Service.ExecuteCompletedEventArgs)(e)).Result.Results[0].Value).
                        Entities[0].Id);
                    // As with creates, the handler is added after the call has started, and a
                    // successful delete triggers the reload.
                    service.DeleteCompleted += new EventHandler<System.ComponentModel.AsyncCompletedEventArgs>(Service_DeleteComplete);


                }
                else
                    MessageBox.Show("Cancelled the Importing" + e.Error.Message.ToString());
            }
            else
            {
                MessageBox.Show("Cancelled the Importing");
            }
        }


        /// <summary>
        /// Success reloads both lists, so the removed type leaves the list box and returns to the
        /// drop-down unless it is one of the excluded names.
        /// </summary>
        public void Service_DeleteComplete(object sender, AsyncCompletedEventArgs e)
        {
            if (!e.Cancelled)
            {
                if (e.Error == null)
                {
                    this.IntializeCommands();
                }
                else
                    MessageBox.Show("ErrorOccured :" + e.Error.Message.ToString());
            }
            else
                MessageBox.Show("ErrorOccured");
        }
        #endregion

        /// <summary>
        /// Any selection change in the drop-down is undone at once. Types are chosen by their check
        /// boxes, which Add_Button reads through IsChecked.
        /// </summary>
        public void selectiononChageOfComboBox(object send)
        {
            SelectedIndex = -1;
        }

        /// <summary>
        /// Runs when a drop-down check box is ticked or cleared; the item itself rebuilds the
        /// summary, and the drop-down is kept free of a selected item.
        /// </summary>
        public void Chk_CkeckedUnchecked(object sender)
        {
            SelectedIndex = -1;
        }

        #region Cancel_Methods

        /// <summary>
        /// Dismisses the download prompt and clears the download box. ByteArray keeps the last zip.
        /// </summary>
        private void Cancel_Button(object sender)
        {
            isDownloadActive = false;
            SolutionDownloadCheckBox = false;
            ShowDownloadIndicatort = false;
        }

        /// <summary>
        /// Makes the same three resets as Cancel_Button in a different order, with the same result.
        /// </summary>
        public void cancelisDownload()
        {
            isDownloadActive = false;
            ShowDownloadIndicatort = false;
            SolutionDownloadCheckBox = false;
        }
        #endregion
        #region INotifyPropertyChanged Members

        /// <summary>
        /// The setters in this class go through NotifyPropertyChanged. This event is raised only by
        /// OnPropertyChanged below.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Property Change Notification Method
        /// </summary>
        /// <param name="property">Name of the property</param>
        public void OnPropertyChanged(string property)
        {
            // With no subscribers, the call does nothing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        #endregion
    }
}
