using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Belnedex.CadDrawing.Tests
{
    public class RTreeTests
    {
        [Theory]
        [InlineData(12)]        // 分割なし
        [InlineData(3000)]      // 何段にも分割される
        public void Query_ReturnsSameItemsAsPlainSearch(int count)
        {
            var random = new Random(count);
            var tree = new RTree<string>();
            var items = new List<Tuple<double, double, double, double, string>>();
            for (int i = 0; i < count; i++)
            {
                double x = random.NextDouble() * 1000, y = random.NextDouble() * 1000;
                double w = random.NextDouble() * 40, h = random.NextDouble() * 40;
                var item = Tuple.Create(x, y, x + w, y + h, "item" + i);
                items.Add(item);
                // 座標の順序は逆でもよい
                tree.Add(i % 2 == 0 ? new RTreeBounds(x, y, x + w, y + h) : new RTreeBounds(x + w, y + h, x, y), item.Item5);
            }

            for (int q = 0; q < 200; q++)
            {
                double x = random.NextDouble() * 1000, y = random.NextDouble() * 1000;
                double w = random.NextDouble() * 150, h = random.NextDouble() * 150;
                var expected = items.Where(b => b.Item1 <= x + w && b.Item3 >= x && b.Item2 <= y + h && b.Item4 >= y)
                                    .Select(b => b.Item5).OrderBy(s => s).ToList();

                var actual = tree.Query(new RTreeBounds(x, y, x + w, y + h)).OrderBy(s => s).ToList();

                Assert.Equal(expected, actual);
            }
        }
    }
}
