// Stand-in for LANTEBEX.CRM.Service, the client of the CRM 2011 organization service and its data
// contracts: only the members that the view model calls. The client works on the in-memory
// organization of CrmServer.Organization.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using CrmServer;

namespace LANTEBEX.CRM.Service
{
    public enum EntityFilters
    {
        Entity = 1
    }

    public class LocalizedLabel
    {
        public string Label { get; set; }
    }

    public class Label
    {
        public LocalizedLabel UserLocalizedLabel { get; set; }
    }

    public class EntityMetadata
    {
        public string LogicalName { get; set; }
        public string SchemaName { get; set; }
        public Label DisplayName { get; set; }
        public bool? IsCustomizable { get; set; }
        public bool? IsCustomEntity { get; set; }
        public bool? IsActivity { get; set; }
        public bool? IsActivityParty { get; set; }
        public bool? IsValidForAdvancedFind { get; set; }
    }

    /// <summary>
    /// A record: its entity's logical name, its id and its attributes.
    /// </summary>
    public class Entity
    {
        internal readonly Dictionary<string, object> Attributes = new Dictionary<string, object>();

        public string LogicalName { get; set; }
        public Guid Id { get; set; }

        public object this[string attributeName]
        {
            get { return Attributes[attributeName]; }
            set { Attributes[attributeName] = value; }
        }

        /// <summary>
        /// What crosses the wire: a copy, so that neither side changes the other's record.
        /// </summary>
        internal Entity Copy(Guid id)
        {
            Entity copy = new Entity { LogicalName = LogicalName, Id = id };
            foreach (KeyValuePair<string, object> attribute in Attributes)
                copy[attribute.Key] = attribute.Value;
            return copy;
        }
    }

    public class EntityCollection
    {
        public List<Entity> Entities { get; } = new List<Entity>();
    }

    public class ColumnSet
    {
        public bool AllColumns { get; set; }
    }

    public enum ConditionOperator
    {
        Equal
    }

    public class ConditionExpression
    {
        public string AttributeName { get; set; }
        public ConditionOperator Operator { get; set; }
        public List<object> Values { get; } = new List<object>();

        /// <summary>
        /// Equal compares as strings, ignoring case, as CRM does.
        /// </summary>
        internal bool IsMetBy(Entity record)
        {
            object value;
            return record.Attributes.TryGetValue(AttributeName, out value)
                && string.Equals(Convert.ToString(value), Convert.ToString(Values[0]), StringComparison.OrdinalIgnoreCase);
        }
    }

    public class FilterExpression
    {
        public List<ConditionExpression> Conditions { get; } = new List<ConditionExpression>();
    }

    public class QueryExpression
    {
        public string EntityName { get; set; }
        public ColumnSet ColumnSet { get; set; }
        public FilterExpression Criteria { get; set; }
    }

    /// <summary>
    /// The named results of a request.
    /// </summary>
    public class OrganizationResponse
    {
        public OrganizationResponse(string key, object value)
        {
            Results.Add(new KeyValuePair<string, object>(key, value));
        }

        public List<KeyValuePair<string, object>> Results { get; } = new List<KeyValuePair<string, object>>();

        public object this[string key]
        {
            get { return Results.First(r => r.Key == key).Value; }
        }
    }

    public class ExecuteCompletedEventArgs : AsyncCompletedEventArgs
    {
        public ExecuteCompletedEventArgs(OrganizationResponse result, Exception error, object userState)
            : base(error, false, userState)
        {
            Result = result;
        }

        public OrganizationResponse Result { get; private set; }
    }

    public class CreateCompletedEventArgs : AsyncCompletedEventArgs
    {
        public CreateCompletedEventArgs(Guid result, Exception error)
            : base(error, false, null)
        {
            Result = result;
        }

        public Guid Result { get; private set; }
    }

    /// <summary>
    /// Client of the organization whose URL the endpoint address
    /// (…/XRMServices/2011/Organization.svc/web) starts with.
    /// </summary>
    public class OrganizationServiceClient
    {
        private readonly Uri _address;

        /// <summary>
        /// The binding is ignored, and the address only selects the in-memory organization served
        /// at its start; a real WCF client would send each call over that binding to that address.
        /// </summary>
        public OrganizationServiceClient(Binding binding, EndpointAddress remoteAddress)
        {
            _address = remoteAddress.Uri;
        }

        public event EventHandler<CreateCompletedEventArgs> CreateCompleted;

        public event EventHandler<AsyncCompletedEventArgs> DeleteCompleted;

        /// <summary>
        /// Stores the record under a new id.
        /// </summary>
        public void CreateAsync(Entity entity)
        {
            Organization.Call(_address, organization =>
            {
                // Any Id already set on the entity is ignored and a new one is always given,
                // unlike CRM, which keeps a non-empty Id supplied on create.
                Entity record = entity.Copy(Guid.NewGuid());
                organization.Records.Add(record);
                return record.Id;
            }, (id, error) =>
            {
                if (CreateCompleted != null)
                    CreateCompleted(this, new CreateCompletedEventArgs(id, error));
            });
        }

        public void DeleteAsync(string entityName, Guid id)
        {
            Organization.Call(_address, organization =>
            {
                if (organization.Records.RemoveAll(r => r.LogicalName == entityName && r.Id == id) == 0)
                    throw new FaultException("No " + entityName + " record has the id " + id + ".");
                return id;
            }, (deleted, error) =>
            {
                if (DeleteCompleted != null)
                    DeleteCompleted(this, new AsyncCompletedEventArgs(error, false, null));
            });
        }
    }
}
