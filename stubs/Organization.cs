// Stand-in for the CRM server: an in-memory organization, loaded from an XML file of entity
// metadata and records and served at an organization URL. It is not a CRM server; the LANTEBEX
// stand-ins reach it through Organization.Call instead of over the network.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using LANTEBEX.CRM.Service;

namespace CrmServer
{
    public class Organization
    {
        private static readonly Dictionary<string, Organization> _served = new Dictionary<string, Organization>(StringComparer.OrdinalIgnoreCase);

        public List<EntityMetadata> EntityMetadata { get; } = new List<EntityMetadata>();

        public List<Entity> Records { get; } = new List<Entity>();

        /// <summary>
        /// Imported solutions, as zip packages, by unique name.
        /// </summary>
        public Dictionary<string, byte[]> Solutions { get; } = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Reads &lt;entity&gt; elements, whose attributes are named as the EntityMetadata members
        /// (Label is the user-localized label; a flag left out is null), and &lt;record&gt;
        /// elements with LogicalName, an optional Id, and one child element per attribute.
        /// </summary>
        public static Organization Load(string path)
        {
            XElement root = XElement.Load(path);
            Organization organization = new Organization();
            foreach (XElement entity in root.Elements("entity"))
            {
                organization.EntityMetadata.Add(new EntityMetadata
                {
                    LogicalName = (string)entity.Attribute("LogicalName"),
                    SchemaName = (string)entity.Attribute("SchemaName"),
                    DisplayName = new Label { UserLocalizedLabel = entity.Attribute("Label") == null ? null : new LocalizedLabel { Label = (string)entity.Attribute("Label") } },
                    IsCustomizable = (bool?)entity.Attribute("IsCustomizable"),
                    IsCustomEntity = (bool?)entity.Attribute("IsCustomEntity"),
                    IsActivity = (bool?)entity.Attribute("IsActivity"),
                    IsActivityParty = (bool?)entity.Attribute("IsActivityParty"),
                    IsValidForAdvancedFind = (bool?)entity.Attribute("IsValidForAdvancedFind")
                });
            }
            foreach (XElement element in root.Elements("record"))
            {
                Entity record = new Entity { LogicalName = (string)element.Attribute("LogicalName"), Id = (Guid?)element.Attribute("Id") ?? Guid.NewGuid() };
                foreach (XElement attribute in element.Elements())
                    record[attribute.Name.LocalName] = attribute.Value;
                organization.Records.Add(record);
            }
            return organization;
        }

        /// <summary>
        /// Serves this organization at the URL, in place of any served there before.
        /// </summary>
        public void Serve(Uri url)
        {
            _served[url.ToString().TrimEnd('/')] = this;
        }

        /// <summary>
        /// A call to the organization whose URL the address starts with. The work runs now and
        /// may throw a FaultException, as the server answers with a fault; the completion is
        /// posted to the SynchronizationContext current at the call, with that fault as its
        /// error, or with a CommunicationException when no organization is served there.
        /// </summary>
        internal static void Call<T>(Uri address, Func<Organization, T> work, Action<T, Exception> complete)
        {
            AsyncOperation operation = AsyncOperationManager.CreateOperation(null);
            string url = address.ToString();
            Organization organization = _served.Where(s => url.StartsWith(s.Key + "/", StringComparison.OrdinalIgnoreCase) || url.TrimEnd('/').Equals(s.Key, StringComparison.OrdinalIgnoreCase))
                                               .Select(s => s.Value).FirstOrDefault();
            T result = default(T);
            Exception error = null;
            if (organization == null)
                error = new CommunicationException("There was no endpoint listening at " + url + ".");
            else
            {
                try
                {
                    result = work(organization);
                }
                catch (FaultException fault)
                {
                    error = fault;
                }
            }
            operation.PostOperationCompleted(state => complete(result, error), null);
        }
    }
}
