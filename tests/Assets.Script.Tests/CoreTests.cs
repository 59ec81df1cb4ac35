/*
 * Unit checks for the core helpers and for GameDataRecord equality; each test builds its own
 * values and shares no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Script.Core;
using Assets.Script.DataType;
using Assets.Script.Packets;
using Xunit;

namespace Assets.Script.Tests
{
    public class CoreTests
    {
        [Fact]
        public void LocaleTableGivesTheKeyBackAndRefusesDuplicates()
        {
            // A key not in the table comes back as itself, and two entries under one key make the
            // constructor throw ArgumentException.
            var table = new LocaleStringTable("en-US", new[] { new LocaleString { Key = "$ok", Value = "OK" } });
            Assert.Equal("OK", table["$ok"]);
            Assert.Equal("$missing", table["$missing"]);
            Assert.Throws<ArgumentException>(() => new LocaleStringTable("en-US", new[]
            {
                new LocaleString { Key = "$a", Value = "1" }, new LocaleString { Key = "$a", Value = "2" }
            }));
        }

        [Fact]
        public void PropertyBagKeepsOneValuePerTypeUnderOneKey()
        {
            // Each key holds one value per type: fav.1 keeps a bool and an int side by side, the
            // second int replaces 7 with 8, an unset long reads 0 and an unset string reads null.
            // The prefix lookup leaves out "other", and the result is sorted before it is
            // compared.
            var bag = new PropertyBag();
            bag.Add("fav.1", true);
            bag.Add("fav.1", 7);
            bag.Add("fav.2", false);
            bag.Add("other", true);
            bag.Add("fav.1", 8);
            Assert.True(bag.GetBoolean("fav.1"));
            Assert.Equal(8, bag.GetInt32("fav.1"));
            Assert.Equal(0L, bag.GetInt64("fav.1"));
            Assert.Null(bag.GetString("none"));
            Assert.Equal(new[] { "fav.1", "fav.2" }, bag.GetBooleanStartsWith("fav.").Select(t => t.Key).OrderBy(t => t));
        }

        [Fact]
        public void ClampAndTheDeterministicRandomPaths()
        {
            Assert.Equal(1, MyMath.Clamp(-5, 1, 3));
            Assert.Equal(3, MyMath.Clamp(9, 1, 3));
            Assert.Equal(2, MyMath.Clamp(2, 1, 3));

            // The seeded overloads repeat for one seed. Range(0, 1) can only give 0, so the int
            // upper bound is excluded.
            Assert.Equal(MyRandom.Range(42, 0, 1000), MyRandom.Range(42, 0, 1000));
            Assert.Equal(MyRandom.Range(42, 0f, 1f), MyRandom.Range(42, 0f, 1f));
            Assert.Equal(0, MyRandom.Range(0, 1));
            Assert.Null(MyRandom.Select((IEnumerable<string>)null));
            Assert.Equal("only", MyRandom.Select(new[] { "only" }));
            Assert.Equal("w", MyRandom.Select(new[] { new KeyValuePair<string, float>("w", 1f) }));
            Assert.Empty(MyRandom.Select(new[] { 1, 2 }, 0));
            // Taking every entry still shuffles them.
            var all = MyRandom.Select(Enumerable.Range(0, 20), 20).ToArray();
            Assert.Equal(Enumerable.Range(0, 20), all.OrderBy(t => t));
            // A shuffle of 20 comes back in order with a chance of 1 in 20!, so this check is not
            // expected to fail by chance.
            Assert.NotEqual(Enumerable.Range(0, 20), all);
            Assert.Equal(new[] { 5, 5, 5 }, MyRandom.SelectInDuplicate(new[] { 5 }, 3));
            // ToArray forces enumeration, so the null check is caught whether Shuffle throws at
            // the call or while being iterated.
            Assert.Throws<ArgumentNullException>(() => MyRandom.Shuffle<int>(null).ToArray());
        }

        [Fact]
        public void GameDataRecordsCompareByValue()
        {
            // Equality compares array contents down to the inner arrays of OrderedTalentsExplains:
            // two records built apart are equal until one inner string changes.
            GameDataRecord Make() => new GameDataRecord
            {
                ConvertUnit = 3,
                Notices = new[] { "a" },
                OrderedTalentsExplains = new[] { new[] { "x", "y" } },
                ItemPartData = new[] { new ItemPartData { Key = "gear", Part = default } },
            };
            var a = Make();
            var b = Make();
            Assert.True(a == b);
            b.OrderedTalentsExplains[0][1] = "z";
            Assert.True(a != b);
            Assert.False(a.Equals(new StageDataRecord()));
            Assert.False(a.Equals(null));
        }
    }
}
