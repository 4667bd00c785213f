using System.Globalization;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using Renmevik.Common;
using Xunit;

namespace Renmevik.Tests.ViewModel
{
    /// <summary>
    /// What the tagger shows and keeps: player times, searched names, saved name lists.
    /// </summary>
    public class DataFormatterTests
    {
        [Fact]
        public void ReferenceTimesShowMinutesSecondsAndDecimals()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // 75.456 s: position cut, duration rounded; hours appear when there are some.
                Assert.Equal("01:15.45", DataFormatter.FormatReferenceTime(754560000L, 2, false));
                Assert.Equal("01:16", DataFormatter.FormatReferenceTime(759000000L, 0, true));
                Assert.Equal("1:02:03.5", DataFormatter.FormatReferenceTime(37235000000L, 1, false));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SearchedNamesIgnoreCaseAndDiacritics()
        {
            Assert.Equal("equipe reserve", StringNormalizer.Normalize("Équipe Réserve", true));
            Assert.Equal(string.Empty, StringNormalizer.Normalize(null, true));
            Assert.Equal(DataFormatter.RemoveDiacritics("Équipe"), DataFormatter.RemoveDiacritics("Equipe"));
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
