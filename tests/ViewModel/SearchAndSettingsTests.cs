using System.IO;
using System.Xml.Serialization;
using Renmevik.Common;
using Xunit;

namespace Renmevik.Tests.ViewModel
{
    /// <summary>
    /// What the tagger searches and keeps: searched names, saved name lists.
    /// </summary>
    public class SearchAndSettingsTests
    {
        [Fact]
        public void SearchedNamesIgnoreCaseAndDiacritics()
        {
            Assert.Equal("equipe reserve", StringNormalizer.Normalize("Équipe Réserve", true));
            Assert.Equal(string.Empty, StringNormalizer.Normalize(null, true));
        }

        [Fact]
        public void SerializableDictionaryRoundTripsThroughXml()
        {
            var names = new SerializableDictionary<string, string> { { "Attack", "2024-01-31T10:00:00.0000000Z" }, { "Défense", "x" } };
            var serializer = new XmlSerializer(typeof(SerializableDictionary<string, string>));
            var text = new StringWriter();
            serializer.Serialize(text, names);

            var read = (SerializableDictionary<string, string>)serializer.Deserialize(new StringReader(text.ToString()));

            Assert.Equal(names, read);
            Assert.Empty((SerializableDictionary<string, string>)serializer.Deserialize(new StringReader(
                "<dictionary />")));
        }
    }
}
