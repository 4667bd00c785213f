using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using Renmevik.ViewModel.Tagger;
using Xunit;

namespace Renmevik.Tests.Tagger
{
    /// <summary>
    /// G5: the names offered for autocompletion when presenter items are renamed (the recent ones
    /// with their time, the stable ones per kind of item) survive the settings' round trips and an
    /// upgrade of their version. (The editor that fills them listens to its item through WPF's
    /// weak events, which Mono's WindowsBase lacks.)
    /// </summary>
    public class EditingTests
    {
        [Fact]
        public void G5_AutocompletionSettingsSurviveTheirRoundTripsAndAnUpgradeForgetsOldNames()
        {
            AutoCompletionSettings settings = new AutoCompletionSettings();
            settings.Names = new SortedDictionary<string, DateTime> { { "Goal", new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc) } };
            settings.StableNamesForMatch = new List<string> { "Final" };
            settings.StableNamesForScene = new List<string> { "First half" };
            settings.StableNamesForSegment = new List<string> { "Goal" };
            settings.Version = "1.2";

            AutoCompletionSettings binaryCopy;
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, settings);
                stream.Position = 0;
                binaryCopy = (AutoCompletionSettings)new BinaryFormatter().Deserialize(stream);
            }
            AutoCompletionSettings xmlCopy;
            XmlSerializer serializer = new XmlSerializer(typeof(AutoCompletionSettings));
            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, settings);
                xmlCopy = (AutoCompletionSettings)serializer.Deserialize(new StringReader(writer.ToString()));
            }

            foreach (AutoCompletionSettings copy in new[] { binaryCopy, xmlCopy })
            {
                Assert.Equal(settings.Names, copy.Names);
                Assert.Equal(new[] { "Final", "First half", "Goal" }, copy.StableNamesForMatch.Concat(copy.StableNamesForScene).Concat(copy.StableNamesForSegment));
                Assert.Equal("1.2", copy.Version);
            }

            binaryCopy.Version = "1.0";
            binaryCopy.Validate();
            Assert.Empty(binaryCopy.Names);
            Assert.Empty(binaryCopy.StableNamesForMatch);
            Assert.Equal(new[] { "First half" }, binaryCopy.StableNamesForScene);
            Assert.Equal("1.2", binaryCopy.Version);
        }
    }
}
