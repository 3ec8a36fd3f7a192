/*
 * Checks the custom field methods of Main with hand-made maps. ps holds the day count, type and
 * sex as strings, and item holds the counts, the .index series and text fields; each test traces
 * known inputs to expected numbers and to the zero, null or exception that odd input gives.
 */
using System;
using System.Collections.Generic;
using Com.Aldevia.TaobaoIndex.CustomField;
using Xunit;

namespace Tests
{
    public class CustomFieldTests
    {
        /// <summary>
        /// The last three values sum to 500 + 501 + 0 = 1001, which is the total the tests use for
        /// a day count of 3.
        /// </summary>
        private static readonly int[] Series = { 100, 500, 501, 0 };

        private static IDictionary<string, string> Ps(string day, string type = "0", string sex = "0")
        {
            return new Dictionary<string, string> { { "day", day }, { "type", type }, { "sex", sex } };
        }

        [Fact]
        public void CompetitionIndexAveragesTheLastDaysOverTheCount()
        {
            // 1001 over 3 days is 333.67, over a count of 50 gives 667.34.
            var item = new Dictionary<string, object> { { "a1", "20" }, { "a011", 30 }, { "search.index", Series }, { "trade.index", Series } };
            // The other expected values are the same 333.67 scaled by 100/20 = 5 for a1 (1668.35),
            // by 100/30 for a011 (about 1112.233), and, in the last line, multiplied by 100 again:
            // 1668.35 × 100 = 166835.
            Assert.Equal(1668.35, Main.GetCompetionRate(item, Ps("3")));
            Assert.Equal(1112.233, Main.GetCompetionRateForTMall(item, Ps("3")));
            Assert.Equal(667.34, Main.GetCompetionRateForTotal(item, Ps("3")));
            Assert.Equal(166835.0, Main.GetCompetionRate2(item, Ps("3")));
        }

        [Fact]
        public void CompetitionIndexGivesZeroOrNullOnBadInput()
        {
            var fields = new Func<IDictionary<string, object>, IDictionary<string, string>, object>[]
            {
                Main.GetCompetionRate, Main.GetCompetionRateForTMall, Main.GetCompetionRateForTotal, Main.GetCompetionRate2
            };
            foreach (var field in fields)
            {
                var item = new Dictionary<string, object> { { "a1", "0" }, { "a011", "0" }, { "search.index", Series }, { "trade.index", Series } };
                // Counts of zero give 0.0 rather than a division error, and so does a day count of
                // 5, which is longer than the four-value series; null series give null.
                Assert.Equal(0.0, field(item, Ps("3")));
                item["a1"] = item["a011"] = "50";
                Assert.Equal(0.0, field(item, Ps("5")));
                item["search.index"] = item["trade.index"] = null;
                Assert.Null(field(item, Ps("3")));
            }
        }

        [Fact]
        public void ConversionRateIsTradeOverSearchTimesHundred()
        {
            var item = new Dictionary<string, object> { { "search.index", new[] { 7, 200, 200 } }, { "trade.index", new[] { 50, 50 } } };
            // The last two days give 200 + 200 = 400 searches and 50 + 50 = 100 trades, and 100 /
            // 400 × 100 = 25; zero searches give 0.0.
            Assert.Equal(25.0, Main.GetConverRate(item, Ps("2")));
            item["search.index"] = new[] { 7, 0, 0 };
            Assert.Equal(0.0, Main.GetConverRate(item, Ps("2")));
            // Unlike the competition fields, a day count longer than the trade series throws here
            // instead of giving 0.0.
            Assert.Throws<IndexOutOfRangeException>(() => Main.GetConverRate(item, Ps("3")));
        }

        [Fact]
        public void AverageTotalReadsTheSeriesThatTypeNames()
        {
            var item = new Dictionary<string, object> { { "search.index", Series }, { "trade.index", new[] { 4, 5 } } };
            // Type 0 reads search.index and type 1 reads trade.index, so two days of {4, 5} give
            // 9.
            Assert.Equal(1001, Main.GetAvgTotalValue(item, Ps("3", "0")));
            Assert.Equal(9, Main.GetAvgTotalValue(item, Ps("2", "1")));
        }

        [Fact]
        public void SexRateReadsTheShareOfTheSexAsked()
        {
            var item = new Dictionary<string, object> { { "a13", "男(62.5%),女(37.5%)" }, { "a33", "男(40),女(60)" } };
            // Type 0 reads a13 and type 1 reads a33. Sex 0 takes the number in parentheses of the
            // first entry and sex 1 that of the second, with or without a percent sign.
            Assert.Equal(62.5, Main.GetSexRate(item, Ps("1", "0", "0")));
            Assert.Equal(37.5, Main.GetSexRate(item, Ps("1", "0", "1")));
            Assert.Equal(60.0, Main.GetSexRate(item, Ps("1", "1", "1")));
            // Text that has no entry in parentheses, the empty string included, gives null.
            foreach (string text in new[] { "0", "", "男62.5%" })
            {
                item["a13"] = text;
                Assert.Null(Main.GetSexRate(item, Ps("1", "0", "0")));
            }
        }
    }
}
