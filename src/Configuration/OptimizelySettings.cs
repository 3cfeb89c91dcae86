/*
 * Keeps the add-on's settings in the CMS dynamic data store, which creates and remaps the store
 * automatically. Current loads every stored record and returns the first one, or null when the
 * store is empty. Save writes the instance to the same store.
 */
using System.Configuration;
using System.Linq;
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using EPiServer.Logging;

namespace EPiServer.Optimizely.Configuration
{
    [EPiServerDataStore(AutomaticallyCreateStore = true, AutomaticallyRemapStore = true)]
    public class OptimizelySettings : IDynamicData
    {
        private static readonly ILogger _logger = LogManager.GetLogger();

        public Identity Id { get; set; }

        public string ProjectId
        {
            get; set;
        }

        public static OptimizelySettings Current
        {
            get { return DynamicDataStoreFactory.Instance.GetStore(typeof(OptimizelySettings)).LoadAll<OptimizelySettings>().FirstOrDefault(); }
        }

        public void Save()
        {
            _logger.Debug("Save Optimizely configurations to Dyanmic Data Store");
            DynamicDataStoreFactory.Instance.GetStore(typeof(OptimizelySettings)).Save(this);
        }
    }
}
