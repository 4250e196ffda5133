/*
 * Checks four helper areas: RandomizerUtility's generators against their bounds and character
 * sets, list and dictionary extension methods, DataRow readers that supply defaults for DBNull and
 * missing columns, and the paging helper available on IPageable. The random checks loop 300 times,
 * so values near each bound are likely to be drawn at least once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using LordeVan.Utilities.Database;
using LordeVan.Utilities.Paging;
using Xunit;

namespace LordeVan.Utilities.Tests
{
    public class RandomAndHelperTests
    {
        /// <summary>
        /// PageResultSet is called through a Pager-typed variable, so it must come from an
        /// extension on IPageable. An empty implementer is therefore enough.
        /// </summary>
        private class Pager : IPageable
        {
        }

        [Fact]
        public void RandomValuesKeepTheirBoundsAndCharsets()
        {
            for (int i = 0; i < 300; i++)
            {
                // The upper bound is exclusive, so GetRandomInt(5, 10) yields 5 through 9.
                Assert.InRange(RandomizerUtility.GetRandomInt(5, 10), 5, 9);
                Assert.Matches("^[A-Za-z0-9]{12}$", RandomizerUtility.GetRandomString(12));
                Assert.Matches("^[0-9A-F]{6}$", RandomizerUtility.GetRandomHexString(6));
                // Decimal strings never start with 0, so four digits give 1000 through 9999.
                Assert.Matches("^[1-9][0-9]{3}$", RandomizerUtility.GetRandomDecimalString(4));
                // Dates fall between the given start date and yesterday.
                Assert.InRange(RandomizerUtility.GetRandomDateTime(2020, 1, 1), new DateTime(2020, 1, 1), DateTime.Today.AddDays(-1));
                decimal money = RandomizerUtility.GetPositiveMoney();
                Assert.InRange(money, 0m, 1000m);
                // Money lies from 0 to 1000 and has at most two decimal places.
                Assert.Equal(money, Math.Round(money, 2));
                Assert.InRange(RandomizerUtility.GetRandomDouble(-2, 3), -2, 3);
                TimeSpan span = RandomizerUtility.GetRandomTimeSpan(includeHours: false);
                // With includeHours false the span has no hours component, only minutes from 0 to
                // 59.
                Assert.Equal(0, span.Hours);
                Assert.InRange(span.Minutes, 0, 59);

                string phone = RandomizerUtility.GetRandomPhone();
                // Phone numbers are three hyphen-separated groups, and the first two groups never
                // start with 0 or 1.
                Match parts = Regex.Match(phone, "^([2-9][0-9]{2})-([2-9][0-9]{2})-([0-9]{4})$");
                Assert.True(parts.Success, phone);
                // The first group never begins with 37 or 96. The second never ends in 11 and
                // never equals any of the listed values.
                Assert.DoesNotContain(parts.Groups[1].Value.Substring(0, 2), new[] { "37", "96" });
                Assert.False(parts.Groups[2].Value.EndsWith("11"), phone);
                Assert.DoesNotContain(parts.Groups[2].Value, new[] { "700", "912", "913", "914", "915", "916", "950", "958", "959" });
            }
            // Segment count, segment length, separator and character type set the shape. Here 4
            // segments of 8 hex digits plus 3 separators make 35 characters.
            Assert.Matches("^[0-9A-F]{8}(-[0-9A-F]{8}){3}$", RandomizerUtility.GenerateMultiSegmentString(4, 8, "-", RandomizerUtility.MULTI_STRING_TYPE.HEX));
            Assert.Matches("^[A-Za-z0-9]{3}/[A-Za-z0-9]{3}$", RandomizerUtility.GenerateMultiSegmentString(2, 3, "/", RandomizerUtility.MULTI_STRING_TYPE.STRING));
            Assert.Matches("^[0-9]{12}(-[0-9]{12}){2}$", RandomizerUtility.GenerateMultiSegmentString(3, 12, "-", RandomizerUtility.MULTI_STRING_TYPE.DECIMAL));
            Assert.EndsWith("@company.example", RandomizerUtility.GetRandomEmail(5));
            // GetRandomEmail(5) puts five characters before the @, so the @ sits at index 5 and 5
            // plus 6 is 11.
            Assert.Equal(11, RandomizerUtility.GetRandomEmail(5).IndexOf('@') + 6);
            Assert.Equal(16, RandomizerUtility.GetRandomBytes(16).Length);
            Assert.True(Enum.IsDefined(typeof(DayOfWeek), RandomizerUtility.GetRandomEnum<DayOfWeek>()));
            // A length of zero throws ArgumentOutOfRangeException instead of returning an empty
            // string.
            Assert.Throws<ArgumentOutOfRangeException>(() => RandomizerUtility.GetRandomDecimalString(0));
        }

        [Fact]
        public void CollectionHelpersAddOnlyWhatTheyShould()
        {
            IList<int> list = new List<int>();
            // AddRange works through an IList<int> reference, and on a List it appends after the
            // existing items.
            list.AddRange(1, 2);
            var concrete = new List<int> { 0 };
            concrete.AddRange(3, 4);
            Assert.Equal(new[] { 1, 2 }, list);
            Assert.Equal(new[] { 0, 3, 4 }, concrete);

            var names = new Dictionary<string, string>();
            // AddIfNotNull skips null values, so b never becomes a key, and GetValueOrNull returns
            // null for it.
            names.AddIfNotNull("a", "x");
            names.AddIfNotNull("b", null);
            Assert.Equal(new[] { "a" }, names.Keys);
            Assert.Equal("x", names.GetValueOrNull("a"));
            Assert.Null(names.GetValueOrNull("b"));

            var counts = new Dictionary<string, int>();
            counts.AddIfHasValue("a", 1);
            // AddIfHasValue skips an empty nullable. AddDefaultIfKeyIsMissing adds 0 for c but
            // leaves the existing a at 1.
            counts.AddIfHasValue("b", (int?)null);
            counts.AddDefaultIfKeyIsMissing("c");
            counts.AddDefaultIfKeyIsMissing("a");
            Assert.Equal(new Dictionary<string, int> { { "a", 1 }, { "c", 0 } }, counts);
            Assert.Equal(1, counts.GetValueOrNullable("a"));
            // A missing key gives null, not KeyNotFoundException.
            Assert.Null(counts.GetValueOrNullable("z"));
        }

        [Fact]
        public void DataRowsAreReadWithDefaultsForNullAndMissingColumns()
        {
            var table = new DataTable();
            table.Columns.Add("id", typeof(int));
            table.Columns.Add("name", typeof(string));
            table.Columns.Add("flag", typeof(int));
            DataRow row = table.Rows.Add(7, DBNull.Value, 2);

            // GetFromDB returns the column value as T, and the untyped form turns DBNull into
            // null.
            Assert.Equal(7, row.GetFromDB<int>("id"));
            Assert.Null(row.GetFromDB("name"));
            Assert.Equal(2, row.GetFromDB<int>("flag", -1));
            // GetFromDBIfExists takes two defaults: the first for a DBNull value, the second for a
            // column that does not exist.
            Assert.Equal("none", row.GetFromDBIfExists("name", "none", "absent"));
            Assert.Equal("absent", row.GetFromDBIfExists("other", "none", "absent"));
            Assert.Equal(5, row.GetFromDBIfExists<int>("other", 4, 5));
            // With no defaults, a missing column gives null even for int, so this form returns a
            // nullable.
            Assert.Null(row.GetFromDBIfExists<int>("other"));
            // The flag column read as int holds 2, which reads as true.
            Assert.True(row.GetFromDBAsBoolIfExists<int>("flag"));
            // The int stored in id is not widened to long, so the cast throws
            // InvalidCastException.
            Assert.Throws<InvalidCastException>(() => row.GetFromDB<long>("id"));
        }

        [Fact]
        public void PagingSkipsWholePagesAndLeavesBadArgumentsUnpaged()
        {
            IEnumerable<int> records = Enumerable.Range(1, 25);
            var pager = new Pager();

            // Pages are numbered from 1, so page 3 of size 10 skips 20 records and leaves 21 to
            // 25.
            Assert.Equal(new[] { 21, 22, 23, 24, 25 }, pager.PageResultSet(records, 3, 10));
            // Page 0 or a null size returns the whole set, and a page size larger than the set
            // returns all 25 on page 1.
            Assert.Equal(records, pager.PageResultSet(records, 0, 10));
            Assert.Equal(records, pager.PageResultSet(records, 2, null));
            Assert.Equal(records, pager.PageResultSet(records, 1, 100));
            // A page past the end is empty rather than the whole set.
            Assert.Empty(pager.PageResultSet(records, 4, 10));
        }
    }
}
