using System.Collections.Generic;
using Renmevik.Library.Base;

namespace Renmevik.Model.Presenter
{
    /// <summary>
    /// How many sectors carry a keyword value. A value's id is its keyword's terms joined by
    /// <see cref="KeywordStats.IdSeparator"/>; its category is the keyword less its last term.
    /// </summary>
    public class KeywordValueStatsEntry
    {
        internal readonly HashSet<IPresenterItemSector> Sectors = new HashSet<IPresenterItemSector>();

        public KeywordValueStatsEntry(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public int SectorCount
        {
            get { return Sectors.Count; }
        }
    }

    /// <summary>
    /// How many sectors carry a value of a category, and its values.
    /// </summary>
    public class KeywordCategoryStatsEntry
    {
        private readonly Dictionary<IPresenterItemSector, int> m_sectorValueCounts = new Dictionary<IPresenterItemSector, int>();

        public KeywordCategoryStatsEntry(string id, string name)
        {
            Id = id;
            Name = name;
            ValueMap = new Dictionary<string, KeywordValueStatsEntry>();
        }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public Dictionary<string, KeywordValueStatsEntry> ValueMap { get; private set; }

        public int SectorCount
        {
            get { return m_sectorValueCounts.Count; }
        }

        internal void Count(IPresenterItemSector sector, int delta)
        {
            int count;
            m_sectorValueCounts.TryGetValue(sector, out count);
            count += delta;
            if (count > 0)
            {
                m_sectorValueCounts[sector] = count;
            }
            else
            {
                m_sectorValueCounts.Remove(sector);
            }
        }
    }

    /// <summary>
    /// The keyword statistics of a set of sectors: per category and value, the sectors that carry
    /// it, and per colour the number of segments. The filters of the tagger derive restricted
    /// statistics from it (one value, union, intersection).
    /// </summary>
    public class KeywordStats
    {
        public const char IdSeparator = '\u001F';
        private const string CategoryNameSeparator = " / ";

        /// <summary>
        /// What each sector added: its value ids and its colour (a segment's), so that it can be
        /// taken out again after it changed.
        /// </summary>
        private readonly Dictionary<IPresenterItemSector, KeyValuePair<List<string>, ColorTag?>> m_contributions = new Dictionary<IPresenterItemSector, KeyValuePair<List<string>, ColorTag?>>();

        public KeywordStats()
        {
            CategoryMap = new Dictionary<string, KeywordCategoryStatsEntry>();
            FlatValueMap = new Dictionary<string, KeywordValueStatsEntry>();
            FlatSectorMap = new Dictionary<IPresenterItemSector, int>();
            ColorTagMap = new Dictionary<ColorTag, int>();
        }

        public Dictionary<string, KeywordCategoryStatsEntry> CategoryMap { get; private set; }

        public Dictionary<string, KeywordValueStatsEntry> FlatValueMap { get; private set; }

        /// <summary>
        /// Each sector counted, with the number of its keyword values.
        /// </summary>
        public Dictionary<IPresenterItemSector, int> FlatSectorMap { get; private set; }

        /// <summary>
        /// The number of segments of each colour.
        /// </summary>
        public Dictionary<ColorTag, int> ColorTagMap { get; private set; }

        public int SectorCount
        {
            get { return FlatSectorMap.Count; }
        }

        public void AddDocument(IPresenterItemDocument document)
        {
            foreach (IPresenterItemSection section in document.SectionList)
            {
                foreach (IPresenterItemSector sector in section.SectorList)
                {
                    AddSector(sector);
                }
            }
        }

        public void AddSector(IPresenterItemSector sector)
        {
            if (m_contributions.ContainsKey(sector))
            {
                return;
            }

            List<string> valueIds = new List<string>();
            if (!sector.IsKeywordListNull && sector.KeywordList != null)
            {
                foreach (Keyword keyword in sector.KeywordList)
                {
                    string valueId, categoryId, categoryName, value;
                    GetKeywordComponents(keyword, out valueId, out categoryId, out categoryName, out value);
                    if (valueId.Length == 0 || valueIds.Contains(valueId))
                    {
                        continue;
                    }
                    valueIds.Add(valueId);

                    KeywordCategoryStatsEntry category;
                    if (!CategoryMap.TryGetValue(categoryId, out category))
                    {
                        category = new KeywordCategoryStatsEntry(categoryId, categoryName);
                        CategoryMap.Add(categoryId, category);
                    }
                    KeywordValueStatsEntry valueEntry;
                    if (!FlatValueMap.TryGetValue(valueId, out valueEntry))
                    {
                        valueEntry = new KeywordValueStatsEntry(valueId, value);
                        FlatValueMap.Add(valueId, valueEntry);
                        category.ValueMap.Add(valueId, valueEntry);
                    }
                    valueEntry.Sectors.Add(sector);
                    category.Count(sector, 1);
                }
            }

            ColorTag? color = null;
            IPresenterItemSegment segment = sector as IPresenterItemSegment;
            if (segment != null)
            {
                color = segment.Color;
                int count;
                ColorTagMap.TryGetValue(segment.Color, out count);
                ColorTagMap[segment.Color] = count + 1;
            }

            m_contributions.Add(sector, new KeyValuePair<List<string>, ColorTag?>(valueIds, color));
            FlatSectorMap.Add(sector, valueIds.Count);
        }

        public void UpdateSector(IPresenterItemSector sector)
        {
            RemoveSector(sector);
            AddSector(sector);
        }

        public void RemoveSector(IPresenterItemSector sector)
        {
            KeyValuePair<List<string>, ColorTag?> contribution;
            if (!m_contributions.TryGetValue(sector, out contribution))
            {
                return;
            }
            m_contributions.Remove(sector);
            FlatSectorMap.Remove(sector);

            foreach (string valueId in contribution.Key)
            {
                string categoryId, value;
                CreateCategoryIdAndValue(valueId, out categoryId, out value);
                KeywordCategoryStatsEntry category = CategoryMap[categoryId];
                KeywordValueStatsEntry valueEntry = FlatValueMap[valueId];
                valueEntry.Sectors.Remove(sector);
                category.Count(sector, -1);
                if (valueEntry.SectorCount == 0)
                {
                    FlatValueMap.Remove(valueId);
                    category.ValueMap.Remove(valueId);
                }
                if (category.ValueMap.Count == 0)
                {
                    CategoryMap.Remove(categoryId);
                }
            }

            if (contribution.Value.HasValue)
            {
                ColorTag color = contribution.Value.Value;
                if (--ColorTagMap[color] == 0)
                {
                    ColorTagMap.Remove(color);
                }
            }
        }

        /// <summary>
        /// The statistics of the sectors that carry a value (all their keywords counted).
        /// </summary>
        public KeywordStats CreateKeywordStats(string keywordValueStatsEntryId)
        {
            KeywordStats stats = new KeywordStats();
            KeywordValueStatsEntry valueEntry;
            if (FlatValueMap.TryGetValue(keywordValueStatsEntryId, out valueEntry))
            {
                foreach (IPresenterItemSector sector in valueEntry.Sectors)
                {
                    stats.AddSector(sector);
                }
            }
            return stats;
        }

        /// <summary>
        /// Adds the sectors of another statistics (a union).
        /// </summary>
        public void MergeKeywordStats(KeywordStats keywordStats)
        {
            foreach (IPresenterItemSector sector in keywordStats.FlatSectorMap.Keys)
            {
                AddSector(sector);
            }
        }

        /// <summary>
        /// The statistics of the sectors that both hold (an intersection).
        /// </summary>
        public static KeywordStats CreateCommonSectorsKeywordStats(KeywordStats first, KeywordStats second)
        {
            KeywordStats stats = new KeywordStats();
            foreach (IPresenterItemSector sector in first.FlatSectorMap.Keys)
            {
                if (second.FlatSectorMap.ContainsKey(sector))
                {
                    stats.AddSector(sector);
                }
            }
            return stats;
        }

        /// <summary>
        /// The id of a keyword's value and of its category, the category's name (its terms joined
        /// by " / ") and the value (the last term).
        /// </summary>
        public static void GetKeywordComponents(Keyword keyword, out string keywordValueStatsEntryId, out string categoryId, out string categoryName, out string value)
        {
            List<string> terms = new List<string>(keyword);
            keywordValueStatsEntryId = string.Join(IdSeparator.ToString(), terms);
            value = terms.Count > 0 ? terms[terms.Count - 1] : string.Empty;
            List<string> categoryTerms = terms.GetRange(0, System.Math.Max(0, terms.Count - 1));
            categoryId = string.Join(IdSeparator.ToString(), categoryTerms);
            categoryName = string.Join(CategoryNameSeparator, categoryTerms);
        }

        public static void CreateCategoryIdAndValue(string keywordValueStatsEntryId, out string categoryId, out string value)
        {
            int separator = keywordValueStatsEntryId.LastIndexOf(IdSeparator);
            categoryId = separator < 0 ? string.Empty : keywordValueStatsEntryId.Substring(0, separator);
            value = keywordValueStatsEntryId.Substring(separator + 1);
        }

        /// <summary>
        /// The keyword a value id stands for.
        /// </summary>
        public static Keyword GetKeyword(string keywordValueStatsEntryId)
        {
            Keyword keyword = new Keyword();
            keyword.CreateFromStringList(keywordValueStatsEntryId.Split(IdSeparator));
            return keyword;
        }
    }
}
