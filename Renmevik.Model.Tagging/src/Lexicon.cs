using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;

namespace Renmevik.Model.Tagging
{
    /// <summary>
    /// List of entries that can be tagged.
    /// </summary>
    public class Lexicon
    {
        // Members
        private List<LexiconEntry> m_entries = new List<LexiconEntry>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="schemaRef"></param>
        /// <param name="isReadOnly"></param>
        public Lexicon(SchemaRef schemaRef, bool isReadOnly)
        {
            SchemaRef = schemaRef;
            IsReadOnly = isReadOnly;
        }

        /// <summary>
        /// Clone a lexicon
        /// </summary>
        /// <returns></returns>
        public Lexicon Clone()
        {
            var lexicon = new Lexicon(SchemaRef, IsReadOnly);
            foreach (var lexiconEntry in m_entries)
            {
                lexicon.AddLexiconEntry(lexiconEntry.Clone());
            }
            return lexicon;
        }

        /// <summary>
        /// Reference to the Schema on which this lexicon is based
        /// </summary>
        public SchemaRef SchemaRef { get; private set; }

        /// <summary>
        /// Add a new entry to the lexicon
        /// </summary>
        /// <param name="entry"></param>
        public void AddLexiconEntry(LexiconEntry entry)
        {
            m_entries.Add(entry);
        }

        /// <summary>
        /// Remove an entry from the lexicon
        /// </summary>
        /// <param name="entry"></param>
        public void RemoveLexiconEntry(LexiconEntry entry)
        {
            m_entries.Remove(entry);
        }

        /// <summary>
        /// Remove all entries from the lexicon
        /// </summary>
        public void RemoveAllEntries()
        {
            m_entries.Clear();
        }

        /// <summary>
        /// Return the index of a lexicon entry. Return -1 if not found.
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        public int GetLexiconEntryIndex(LexiconEntry entry)
        {
            var i = 0;
            foreach (var e in m_entries)
            {
                if (e.IsEqualTo(entry))
                {
                    return i;
                }

                ++i;
            }
            return -1;
        }

        /// <summary>
        /// Replace the old entry by the new entry
        /// </summary>
        /// <param name="oldEntry"></param>
        /// <param name="newEntry"></param>
        public void ReplaceLexiconEntry(LexiconEntry oldEntry, LexiconEntry newEntry)
        {
            var oldIndex = GetLexiconEntryIndex(oldEntry);
            var newIndex = GetLexiconEntryIndex(newEntry);

            // If we found the old entry
            if (oldIndex != -1)
            {
                // And the indices are the same, skip below
                if (oldIndex != newIndex)
                {
                    // Remove the old entry at the specified location
                    m_entries.RemoveAt(oldIndex);

                    // And insert the new entry at the same location
                    if (newIndex == -1)
                    {
                        m_entries.Insert(oldIndex, newEntry);
                    }
                }
            }
            else
            {
                // Otherwise simply add the new entry
                if (newIndex == -1)
                {
                    m_entries.Add(newEntry);
                }
            }
        }

        /// <summary>
        /// List of lexicon entries
        /// </summary>
        public ReadOnlyCollection<LexiconEntry> Entries => m_entries.AsReadOnly();

        /// <summary>
        /// True if at least one entry is present
        /// </summary>
        public bool HasEntries => m_entries.Count > 0;

        /// <summary>
        /// Number of entries
        /// </summary>
        public int EntriesCount => m_entries.Count;

        /// <summary>
        /// Reflect whether a lexicon can be modified or not. If it's read-only, no user should be allowed to make modifications.
        /// </summary>
        public bool IsReadOnly { get; private set; }
    }

    /// <summary>
    /// Lexicon entry made of a set of values organized in a dictionary.
    /// </summary>
    public class LexiconEntry
    {
        // Members
        private Dictionary<string, LexiconValue> m_values = new Dictionary<string, LexiconValue>();

        /// <summary>
        /// Constructor
        /// </summary>
        public LexiconEntry()
        {
        }

        /// <summary>
        /// Dictionary of values
        /// </summary>
        public Dictionary<string, LexiconValue> Values => m_values;

        /// <summary>
        /// Copy a lexicon entry to another one
        /// </summary>
        /// <param name="target"></param>
        public void CopyTo(LexiconEntry target)
        {
            target.Clear();
            foreach (var lexiconValue in Values)
            {
                target.AddValue(lexiconValue.Key, lexiconValue.Value.Clone());
            }
        }

        /// <summary>
        /// Clone a lexicon entry
        /// </summary>
        /// <returns></returns>
        public LexiconEntry Clone()
        {
            var le = new LexiconEntry();
            foreach (var lexiconValue in Values)
            {
                le.AddValue(lexiconValue.Key, lexiconValue.Value.Clone());
            }
            return le;
        }

        /// <summary>
        /// True is the content of the table is OK
        /// </summary>
        public bool IsValid => (Values != null) && Values.Count > 0;

        /// <summary>
        /// Add a keyword value. A keyword value has its value stored under the key "Value".
        /// </summary>
        /// <param name="value"></param>
        public void AddKeywordValue(string value)
        {
            Values["Value"] = new LexiconValue(value);
        }

        /// <summary>
        /// Add a value to the dictionary.
        /// If value is null it will simply remove the entry from the dictionary
        /// </summary>
        /// <param name="columnName"></param>
        /// <param name="value"></param>
        public void AddValue(string columnName, LexiconValue value)
        {
            if (value == null)
            {
                Values.Remove(columnName);
            }
            else
            {
                Values[columnName] = value;
            }
        }

        /// <summary>
        /// Remove a value from the dictionary
        /// </summary>
        /// <param name="columnName"></param>
        public void RemoveValue(string columnName)
        {
            Values.Remove(columnName);
        }

        /// <summary>
        /// Clear the dictionary
        /// </summary>
        public void Clear()
        {
            Values.Clear();
        }

        /// <summary>
        /// Get the label corresponding to this lexicon entry. If allValues is true, it will find all sub-labels 
        /// corresponding to all the sub-lexicon entries stored recursively inside recursive lexicon entries.
        /// </summary>
        /// <returns></returns>
        private string GetLabel(LexiconEntry row, bool allValues, bool excludeFirstValue)
        {
            var sb = new StringBuilder();
            if (row != null)
            {
                foreach (var keyValue in row.Values)
                {
                    // Simply skip the first data
                    if (excludeFirstValue)
                    {
                        excludeFirstValue = false;
                        continue;
                    }

                    if (sb.Length > 0)
                    {
                        sb.Append(", ");
                    }

                    if (keyValue.Value.Value is string)
                    {
                        sb.Append((keyValue.Value.Value as string));
                    }
                    else if (keyValue.Value.Value is LexiconEntry)
                    {
                        sb.Append(GetLabel(keyValue.Value.Value as LexiconEntry, allValues, excludeFirstValue));
                    }
                    else
                    {
                        throw new InvalidOperationException();
                    }

                    if (!allValues)
                    {
                        break;
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// True if this lexicon entry is equal to the other one. It doesn't check that the columns are 
        /// present in the same order, it just compare the list of values.
        /// </summary>
        /// <param name="otherLexiconEntry"></param>
        /// <returns></returns>
        public bool IsEqualTo(LexiconEntry otherLexiconEntry)
        {
            if (Values.Count != otherLexiconEntry.Values.Count)
            {
                return false;
            }

            foreach (var keyValue in otherLexiconEntry.Values)
            {
                LexiconValue lexiconValue;
                if (Values.TryGetValue(keyValue.Key, out lexiconValue))
                {
                    if ((lexiconValue.Value is LexiconEntry) && (keyValue.Value.Value is LexiconEntry))
                    {
                        if (!((lexiconValue.Value as LexiconEntry).IsEqualTo(keyValue.Value.Value as LexiconEntry)))
                        {
                            return false;
                        }
                    }
                    else if ((lexiconValue.Value is string) && (keyValue.Value.Value is string))
                    {
                        if ((lexiconValue.Value as string) != (keyValue.Value.Value as string))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Return a label based on the current set of values
        /// </summary>
        public string Label => GetLabel(this, false, false);

        /// <summary>
        /// Override ToString to return the label
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return GetLabel(this, true, false);
        }

        /// <summary>
        /// Get the first value of the lexicon entry.
        /// </summary>
        /// <returns></returns>
        public string GetFirstValue()
        {
            return GetLabel(this, false, false);
        }

        /// <summary>
        /// Get the other values associated to this lexicon entry
        /// </summary>
        /// <returns></returns>
        public string GetOthersValues()
        {
            return GetLabel(this, true, true);
        }
    }

    /// <summary>
    /// Comparer of lexicon entries. Compare is based on the order of the columns.
    /// </summary>
    public class LexiconEntryComparer : IComparer<LexiconEntry>
    {
        // Members
        private ITaggingPanel m_taggingPanel;
        private Schema m_schema;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="taggingPanel"></param>
        /// <param name="schema"></param>
        public LexiconEntryComparer(ITaggingPanel taggingPanel, Schema schema)
        {
            m_taggingPanel = taggingPanel;
            m_schema = schema;
        }

        private int Compare(LexiconValue x, LexiconValue y, SchemaColumnDefinition column)
        {
            var index = 0;
            if (x == null)
            {
                index = (y == null) ? 0 : 1;
            }
            else if (y == null)
            {
                index = -1;
            }
            else if ((x.Value is string) && (y.Value is string))
            {
                var v1 = x.Value as string;
                var v2 = y.Value as string;
                index = v1.CompareTo(v2);
            }
            else if ((x.Value is LexiconEntry) && (y.Value is LexiconEntry))
            {
                var lex1 = x.Value as LexiconEntry;
                var lex2 = y.Value as LexiconEntry;
                var schemaColumnType = column.ColumnType as SchemaColumnType;
                var joinSchema = m_taggingPanel.GetSchema(schemaColumnType.SchemaRef);
                if (joinSchema != null)
                {
                    index = Compare(lex1, lex2, joinSchema);
                }
            }
            return index;
        }

        /// <summary>
        /// Compare to lexicon entries based on the current schema
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public int Compare(LexiconEntry x, LexiconEntry y)
        {
            return Compare(x, y, m_schema);
        }

        private int CompareEntries(LexiconEntry x, LexiconEntry y, SchemaColumnDefinition column)
        {
            LexiconValue value1;
            if (!(x.Values.TryGetValue(column.Name, out value1)))
            {
                return y.Values.ContainsKey(column.Name) ? 1 : 0;
            }

            LexiconValue value2;
            if (!(y.Values.TryGetValue(column.Name, out value2)))
            {
                return -1;
            }

            return Compare(value1, value2, column);
        }

        /// <summary>
        /// Compare to lexicon entries used a specific schema
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="schema"></param>
        /// <returns></returns>
        public int Compare(LexiconEntry x, LexiconEntry y, Schema schema)
        {
            var index = 0;
            if (x == null)
            {
                index = (y == null) ? 0 : 1;
            }
            else if (y == null)
            {
                index = -1;
            }
            else
            {
                SchemaColumnDefinition defaultColumn = null;
                foreach (var column in schema.Columns)
                {
                    if (column.IsDefault)
                    {
                        defaultColumn = column;
                    }
                    else
                    {
                        index = CompareEntries(x, y, column);
                        if (index != 0)
                        {
                            break;
                        }
                    }
                }

                // Check if we have to sort based on the default column
                if ((index == 0) && (defaultColumn != null))
                {
                    index = CompareEntries(x, y, defaultColumn);
                }
            }
            return index;
        }
    }

    /// <summary>
    /// Value stored in the lexicon entries dictionaries
    /// </summary>
    public class LexiconValue
    {
        // Members
        private object m_value; // value can be an other LexiconEntry or a string

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value"></param>
        public LexiconValue(string value)
        {
            m_value = value;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value"></param>
        public LexiconValue(LexiconEntry value)
        {
            m_value = value;
        }

        /// <summary>
        /// Value stored, as an object
        /// </summary>
        public object Value => m_value;

        /// <summary>
        /// Override ToString
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            if (Value is string)
            {
                return Value as string;
            }
            if (Value is LexiconEntry)
            {
                return (m_value as LexiconEntry).ToString();
            }
            return null;
        }

        /// <summary>
        /// Clone a lexicon value
        /// </summary>
        /// <returns></returns>
        public LexiconValue Clone()
        {
            if (Value is string)
            {
                return new LexiconValue((m_value as string));
            }

            if (Value is LexiconEntry)
            {
                return new LexiconValue((m_value as LexiconEntry).Clone());
            }

            return new LexiconValue((String)null);
        }
    }
}
