using System;
using System.IO;
using System.Linq;
using System.Xml;
using Renmevik.Model.Tagging;
using Xunit;

namespace Renmevik.Tests.Tagging
{
    /// <summary>
    /// T1: a tagging panel saved by XMLSerializer and loaded by XMLDeserializer, or cloned, comes back whole.
    /// </summary>
    public class TaggingPanelTests
    {
        internal static string Save(ITaggingPanel panel)
        {
            var sb = new System.Text.StringBuilder();
            using (var w = XmlWriter.Create(sb, new XmlWriterSettings { Indent = true }))
            {
                new XMLSerializer(w).Write(panel);
            }
            return sb.ToString();
        }

        static TaggingPanel Load(string xml)
        {
            var panel = new TaggingPanel();
            using (var r = XmlReader.Create(new StringReader(xml)))
            {
                new XMLDeserializer(r).Read(panel);
            }
            return panel;
        }

        static LexiconEntry Entry(params string[] nameValues)
        {
            var entry = new LexiconEntry();
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                entry.AddValue(nameValues[i], new LexiconValue(nameValues[i + 1]));
            }
            return entry;
        }

        internal static TaggingPanel FullPanel()
        {
            var panel = new TaggingPanel { ShowSecondPanel = true, Locked = true };
            panel.GameSheet.SceneDefaultName = "Match";

            var team = new Schema { Name = "Team", SchemaRef = SchemaRef.TeamSchema };
            team.AddColumnDefinition("Name", true, true);
            var player = new Schema { Name = "Player", SchemaRef = SchemaRef.PlayerSchema };
            player.AddColumnDefinition("Name", true, true);
            player.AddColumnDefinition(new SchemaColumnDefinition("Role", new SchemaColumnType(SchemaRef.KeywordSchema), false, true, false));
            player.AddColumnDefinition(new SchemaColumnDefinition("Team", new SchemaColumnType(SchemaRef.TeamSchema), false, true, false));
            player.AddColumnDefinition("Number", false, false);
            panel.AddSchema(team);
            panel.AddSchema(player);

            var red = Entry("Name", "Red");
            var teams = new Lexicon(SchemaRef.TeamSchema, true);
            teams.AddLexiconEntry(red);
            var alice = Entry("Name", "Alice", "Number", "7");
            alice.AddValue("Team", new LexiconValue(red.Clone()));
            alice.AddValue("Role", new LexiconValue(new LexiconEntry()));
            var players = new Lexicon(SchemaRef.PlayerSchema, false);
            players.AddLexiconEntry(alice);
            var keywords = new Lexicon(SchemaRef.KeywordSchema, false);
            keywords.AddLexiconEntry(Entry("Value", "Goal"));
            panel.AddLexicon(teams);
            panel.AddLexicon(players);
            panel.AddLexicon(keywords);

            var field = new Field { Label = "Home", Category = "Teams", SchemaRef = SchemaRef.TeamSchema, LexiconEntry = red.Clone() };
            field.AddConstraint(new DocumentKeywordConstraint("Name", "Teams"));
            panel.GameSheet.AddField(field);

            panel.AddButtonTemplate(new ButtonTemplate(SchemaRef.PlayerSchema) { Category = "Players", ColorTag = "Color3", IsExclusiveKeyword = false });
            panel.AddButtonTemplate(new ButtonTemplate(SchemaRef.KeywordSchema) { Category = null });

            var goal = new ButtonTemplate(SchemaRef.KeywordSchema).CreateButton(Entry("Value", "Goal"));
            goal.Left = 2.5;
            goal.Top = 1.5;
            goal.Label = "Goal!";
            goal.IsExclusiveKeyword = false;
            goal.DynamicLexiconEntry = Entry("Value", "Own goal");
            goal.AddConstraint(new MatchingConstraint("Team", red.Clone()));
            goal.AddConstraint(new MatchingConstraint("Role", new LexiconEntry()));
            goal.AddConstraint(new DocumentKeywordSchemaRefConstraint(SchemaRef.PositionSchema));
            panel.AddTool(0, goal);
            panel.SetPermanentButton(goal, true);

            var shot = new ButtonTemplate(SchemaRef.PlayerSchema).CreateButton(alice.Clone());
            shot.DurationInTicks = Constants.VariableDuration;
            shot.Category = "Players";
            panel.AddTool(1, shot);
            return panel;
        }

        [Fact]
        public void FullPanelSurvivesSaveLoadAndClone()
        {
            var panel = FullPanel();
            string xml = Save(panel);

            var loaded = Load(xml);
            Assert.Equal(xml, Save(loaded));
            Assert.Equal(xml, Save(panel.Clone()));

            Assert.Equal(4, loaded.GetSchema(SchemaRef.PlayerSchema).Columns.Count);
            Assert.Equal("Red", loaded.GameSheet.Fields[0].LexiconEntry.Label);
            var goal = (TaggingButton)loaded.GetPanel(0)[0];
            Assert.Equal(2.5, goal.Left);
            Assert.False(goal.IsExclusiveKeyword);
            Assert.Equal(3, goal.Constraints.Count);
            Assert.True(loaded.IsPermanentButton(goal));
            Assert.True(((TaggingButton)loaded.GetPanel(1)[0]).IsVariableDurationEvent);
        }

        [Fact]
        public void PanelInsideAnotherElementLeavesTheReaderAfterItsEnd()
        {
            // The local presenter's TaggingPanelWrapper reads the panel inside <p> and then reads its own end element.
            string xml = "<t><p>" + Save(FullPanel()).Substring(Save(FullPanel()).IndexOf("<TaggingPanel")) + "</p><next/></t>";
            using (var r = XmlReader.Create(new StringReader(xml)))
            {
                r.ReadStartElement("t");
                r.ReadStartElement("p");
                var panel = new TaggingPanel();
                new XMLDeserializer(r).Read(panel);
                r.ReadEndElement();
                Assert.True(r.IsStartElement("next"));
                Assert.Equal(2, panel.ButtonTemplates.Count);
            }
        }

        [Fact]
        public void PanelWithoutNamespaceIsLoaded()
        {
            var loaded = Load(Save(FullPanel()).Replace(" xmlns=\"http://www.renmevik.com/2014/TaggingPanel\"", ""));
            Assert.Equal(2, loaded.ButtonTemplates.Count);
        }

        [Fact]
        public void VersionsOneAndAboveTwo()
        {
            string v1 = "<TaggingPanel xmlns='http://www.renmevik.com/2014/TaggingPanel' Version='1' PanelWidth='10' PanelHeight='4'>"
                + "<TaggingTools><TaggingButton Left='1' Top='2' Width='3' Height='1'></TaggingButton></TaggingTools></TaggingPanel>";
            var converted = Load(v1);
            Assert.Equal(20, converted.PanelWidth);
            Assert.Equal(8, converted.PanelHeight);
            var button = (TaggingButton)converted.GetPanel(0)[0];
            Assert.Equal(new[] { 2.0, 4.0, 6, 2 }, new[] { button.Left, button.Top, button.Width, button.Height });

            var future = Load(v1.Replace("Version='1'", "Version='3'"));
            Assert.Empty(future.GetPanel(0));
            Assert.Equal(20, future.PanelWidth);
        }

        [Fact]
        public void ButtonCloneKeepsEveryPropertyAndCopiesEntries()
        {
            var goal = (TaggingButton)FullPanel().GetPanel(0)[0];
            goal.DynamicLexiconEntryIndex = 3;
            var copy = goal.Clone();
            Assert.False(copy.IsExclusiveKeyword);
            Assert.Equal(new object[] { "Goal!", 2.5, 1.5, 3, 3 },
                new object[] { copy.Label, copy.Left, copy.Top, copy.Constraints.Count, copy.DynamicLexiconEntryIndex });
            Assert.True(copy.LexiconEntry.IsEqualTo(goal.LexiconEntry));
            Assert.NotSame(goal.LexiconEntry, copy.LexiconEntry);
        }

        [Fact]
        public void PermanentButtonsAndRoomForTools()
        {
            var panel = new TaggingPanel();
            var template = new ButtonTemplate(SchemaRef.KeywordSchema);
            var a = template.CreateButton(Entry("Value", "A"));
            var b = template.CreateButton(Entry("Value", "B"));
            panel.SetPermanentButton(a, true);
            panel.SetPermanentButton(b, true);
            Assert.Equal(new[] { b }, panel.PermanentButtons);
            panel.TogglePermanentButton(b);
            Assert.Empty(panel.PermanentButtons);

            panel.PanelWidth = 1;
            panel.PanelHeight = 1;
            Assert.True(panel.CanAddTool(0));
            panel.AddTool(0, a);
            Assert.False(panel.CanAddTool(0));
            Assert.Same(a, panel.GetLastTool(0));
            panel.RemoveTool(0, a);
            panel.Protected = true;
            Assert.False(panel.CanAddTool(0));
        }

        [Fact]
        public void PermanentButtonSetAgainStaysPermanent()
        {
            var panel = new TaggingPanel();
            var a = new ButtonTemplate(SchemaRef.KeywordSchema).CreateButton(Entry("Value", "A"));
            panel.SetPermanentButton(a, true);
            panel.SetPermanentButton(a, true);
            Assert.Equal(new[] { a }, panel.PermanentButtons);
        }

        [Fact]
        public void LexiconEntriesCompareAndReplace()
        {
            var panel = FullPanel();
            var player = panel.GetSchema(SchemaRef.PlayerSchema);
            var blue = Entry("Name", "Blue");
            var bob = Entry("Name", "Bob", "Number", "9");
            bob.AddValue("Team", new LexiconValue(blue));
            bob.AddValue("Role", new LexiconValue(new LexiconEntry()));
            var alice = panel.GetLexicon(SchemaRef.PlayerSchema).Entries[0];
            var comparer = new LexiconEntryComparer(panel, player);
            // Non-default columns first; Team joins the team schema, where Blue sorts before Red.
            Assert.True(comparer.Compare(bob, alice) < 0);
            Assert.True(comparer.Compare(alice, null) < 0);

            var lexicon = panel.GetLexicon(SchemaRef.PlayerSchema);
            lexicon.ReplaceLexiconEntry(alice.Clone(), bob);
            Assert.Equal(0, lexicon.GetLexiconEntryIndex(bob.Clone()));
            Assert.Equal(-1, lexicon.GetLexiconEntryIndex(alice));
            Assert.Equal("Bob", bob.GetFirstValue());
            Assert.Equal("9, Blue, ", bob.GetOthersValues());
        }
    }
}
