// Stand-in for LANTEBEX.CRM, the CRM client helpers that the view model calls: the organization URL
// from the host page, and queries on the in-memory organization of CrmServer.Organization.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Browser;
using CrmServer;
using LANTEBEX.CRM.Service;

namespace LANTEBEX.CRM
{
    public static class ServerUtility
    {
        /// <summary>
        /// The organization URL, as the host page's Xrm.Page.context.getServerUrl() gives it.
        /// </summary>
        public static string ServiceUrl
        {
            get
            {
                ScriptObject xrm = (ScriptObject)HtmlPage.Window.GetProperty("Xrm");
                ScriptObject context = (ScriptObject)((ScriptObject)xrm.GetProperty("Page")).GetProperty("context");
                return (string)context.Invoke("getServerUrl");
            }
        }

        public static ObservableCollection<T> ToObservableCollection<T>(IEnumerable<T> items)
        {
            return new ObservableCollection<T>(items);
        }
    }

    public class EntityContext
    {
        private readonly Uri _serverUrl;

        private EntityContext(Uri serverUrl)
        {
            _serverUrl = serverUrl;
        }

        public static EntityContext GetEntityContext(Uri serverUrl)
        {
            return new EntityContext(serverUrl);
        }

        /// <summary>
        /// Completes with Result["EntityMetadata"], the organization's entity metadata.
        /// </summary>
        public void RetrieveAllEntityMetadata(Action<AsyncCompletedEventArgs, object> callback, EntityFilters entityFilters, object state)
        {
            Organization.Call(_serverUrl, organization => new OrganizationResponse("EntityMetadata", organization.EntityMetadata.ToArray()),
                (response, error) => callback(new ExecuteCompletedEventArgs(response, error, state), state));
        }

        /// <summary>
        /// Completes with Result.Results[0].Value, an EntityCollection of the records of
        /// query.EntityName that meet every condition of query.Criteria.
        /// </summary>
        public void RetrieveMultiple(QueryExpression query, object state, Action<AsyncCompletedEventArgs, object> callback)
        {
            Organization.Call(_serverUrl, organization =>
            {
                EntityCollection collection = new EntityCollection();
                foreach (Entity record in organization.Records)
                {
                    if (record.LogicalName == query.EntityName && (query.Criteria == null || query.Criteria.Conditions.All(c => c.IsMetBy(record))))
                        collection.Entities.Add(record.Copy(record.Id));
                }
                return new OrganizationResponse("EntityCollection", collection);
            }, (response, error) => callback(new ExecuteCompletedEventArgs(response, error, state), state));
        }
    }
}
