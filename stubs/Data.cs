/*
 * Stand-in for the host CMS: its dynamic data store, kept as one XML file per record type in the
 * folder that the dataStorePath app setting names, its console logger, and the site's settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Web.Hosting;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace EPiServer.Data
{
    public class Identity
    {
        public Guid ExternalId { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class EPiServerDataStoreAttribute : Attribute
    {
        public bool AutomaticallyCreateStore { get; set; }
        public bool AutomaticallyRemapStore { get; set; }
    }

    internal static class Host
    {
        // Outside a web host Mono's System.Web loses the domain's config file: read it directly.
        public static NameValueCollection Settings
        {
            get
            {
                if (HostingEnvironment.IsHosted)
                {
                    return ConfigurationManager.AppSettings;
                }

                var settings = new NameValueCollection();
                foreach (var setting in XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile).Root.Element("appSettings").Elements("add"))
                {
                    settings.Add((string)setting.Attribute("key"), (string)setting.Attribute("value"));
                }
                return settings;
            }
        }

        public static string MapPath(string virtualPath) => HostingEnvironment.IsHosted ? HostingEnvironment.MapPath(virtualPath)
            : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, virtualPath.TrimStart('~', '/'));
    }
}

namespace EPiServer.Data.Dynamic
{
    public interface IDynamicData
    {
        Identity Id { get; set; }
    }

    public class DynamicDataStoreFactory
    {
        public static DynamicDataStoreFactory Instance { get; } = new DynamicDataStoreFactory();

        public DynamicDataStore GetStore(Type type) => new DynamicDataStore { _type = type };
    }

    public class DynamicDataStore
    {
        internal Type _type;

        public IEnumerable<T> LoadAll<T>() => Load().Cast<T>();

        // A record with no Id gets a new one and is added; one with an Id replaces its stored record.
        public void Save(object value)
        {
            // Save returns nothing in this stub, whereas the public DynamicDataStore.Save returns
            // the record's Identity. Here every save also rewrites the type's whole XML file,
            // while the public store keeps records in the site's database.
            var record = (IDynamicData)value;
            var records = Load();
            var index = record.Id == null ? -1 : records.FindIndex(r => r.Id.ExternalId == record.Id.ExternalId);
            if (index < 0)
            {
                record.Id = new Identity { ExternalId = Guid.NewGuid() };
                records.Add(record);
            }
            else
            {
                records[index] = record;
            }

            var array = Array.CreateInstance(_type, records.Count);
            ((System.Collections.IList)records).CopyTo(array, 0);
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                using (var stream = File.Create(FilePath))
                {
                    new XmlSerializer(array.GetType()).Serialize(stream, array);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                throw new ConfigurationErrorsException("The data store cannot be written: " + ex.Message, ex);
            }
        }

        private string FilePath
        {
            get
            {
                var folder = Host.Settings["dataStorePath"];
                if (string.IsNullOrEmpty(folder))
                {
                    throw new ConfigurationErrorsException("The dataStorePath app setting is missing.");
                }
                return Path.Combine(Host.MapPath(folder), _type.FullName + ".xml");
            }
        }

        private List<IDynamicData> Load()
        {
            if (!File.Exists(FilePath))
            {
                return new List<IDynamicData>();
            }
            using (var stream = File.OpenRead(FilePath))
            {
                return ((IEnumerable<IDynamicData>)new XmlSerializer(_type.MakeArrayType()).Deserialize(stream)).ToList();
            }
        }
    }
}

namespace EPiServer.Logging
{
    /// <summary>
    /// In the public logging API, ILogger's members are IsEnabled and a generic Log method, and
    /// Debug and Information are extension methods over them. This stub makes them interface
    /// members that write to standard output with a DEBUG or INFO prefix.
    /// </summary>
    public interface ILogger
    {
        void Debug(string message);
        void Information(string message);
    }

    public class LogManager : ILogger
    {
        public static ILogger GetLogger() => new LogManager();
        public void Debug(string message) => Console.WriteLine("DEBUG " + message);
        public void Information(string message) => Console.WriteLine("INFO " + message);
    }
}
