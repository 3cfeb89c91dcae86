/*
 * The settings record kept in the host's data store: one record, updated in place.
 */
using System;
using System.IO;
using EPiServer.Optimizely.Configuration;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EPiServer.Optimizely.Tests
{
    public class OptimizelySettingsTests
    {
        public OptimizelySettingsTests()
        {
            var store = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data");
            // A plain file named App_Data, which a SiteTests case writes to make the store
            // unwritable, would make the save below fail, because the directory cannot be created
            // where a file already stands.
            if (File.Exists(store))
            {
                File.Delete(store);
            }
            // Mono: serialize once before System.Web takes configuration over.
            new OptimizelySettings().Save();
            _ = OptimizelySettings.Current;
            // The App_Data folder is deleted recursively with everything in it, so each test
            // starts on a store where Current is expected to be null.
            if (Directory.Exists(store))
            {
                Directory.Delete(store, true);
            }
        }

        [Fact]
        public void CurrentIsNullOnAnEmptyStoreAndSavingTwiceUpdatesTheOneRecord()
        {
            // With no stored record, Current gives null rather than a default instance.
            Assert.Null(OptimizelySettings.Current);

            new OptimizelySettings { ProjectId = "abc_1" }.Save();
            var settings = OptimizelySettings.Current;
            settings.ProjectId = "def_2";
            // The record read back already carries the Id that the first save gave it, so this
            // second save replaces that record instead of adding another. The last assertion
            // checks that the ExternalId is unchanged.
            settings.Save();

            Assert.Equal("def_2", OptimizelySettings.Current.ProjectId);
            Assert.Equal(settings.Id.ExternalId, OptimizelySettings.Current.Id.ExternalId);
        }
    }
}
