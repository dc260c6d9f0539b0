using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Belnedex.DrawingObjects;
using Xunit;

namespace Belnedex.CadDrawing.Tests
{
    public class CadPageDataTests : IDisposable
    {
        private readonly string _imageDir = Path.Combine(Path.GetTempPath(), "cadpage-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(_imageDir))
            {
                Directory.Delete(_imageDir, true);
            }
        }

        private static SdoLineShape AddLine(SdoPage page, int key, int layerKey, double x1, double y1, double x2, double y2)
        {
            var line = (SdoLineShape)SdoShapeCollection.CreateShapeStandard(page.Shapes, SdoShapeTypes.CLine, key, layerKey);
            line.Vertexes.Item.Add(new SdoPoint(x1, y1));
            line.Vertexes.Item.Add(new SdoPoint(x2, y2));
            page.Shapes.Add(line);
            return line;
        }

        [Fact]
        public void NewPage_KeepsLayoutsAndAddedLayers_AndRestoreBringsBackLayerState()
        {
            using (var cad = new CadPageData())
            {
                Assert.Equal(new[] { "Model", "Layout1" }, cad.LayoutSelecter.Items.Select(l => l.Name));
                Assert.Equal("Model", cad.LayoutSelecter.ModelLayout.Name);

                var page = new SdoPage();
                page.Layers.Add(new SdoLayer(1, "壁") { DrawColor = Color.Red });
                page.Layers.Add(new SdoLayer(2, "窓"));
                page.Layers.Add(new SdoLayer(3, "下書き") { Visible = false });
                AddLine(page, 1, 1, 10, 20, 110, 20);
                AddLine(page, 2, 2, 50, -5, 50, 60);
                cad.AddShapes(page, _imageDir);

                // 図形の範囲と、表示するレイヤだけが図面に作られる
                Assert.Equal(new[] { 10.0, -5.0, 110.0, 60.0 }, new[] { cad.ExtMin.X, cad.ExtMin.Y, cad.ExtMax.X, cad.ExtMax.Y });
                cad.LayerSelecter.Load();
                Assert.Equal(new[] { "0", "壁", "窓" }, cad.LayerSelecter.Items.Select(l => l.Name));
                Assert.Equal(CadColor.ColorIndexes.Red, cad.LayerSelecter.NameOf("壁").ColorIndex);
                Assert.Equal(CadColor.ColorIndexes.White, cad.LayerSelecter.NameOf("窓").ColorIndex);

                cad.RecordRestorePoint();
                var wall = cad.LayerSelecter.NameOf("壁");
                wall.IsOff = true;
                wall.Color = Color.Blue;
                cad.LayerSelecter.Update();
                cad.LayerSelecter.Load();
                Assert.True(cad.LayerSelecter.NameOf("壁").IsOff);
                // 非表示のレイヤの図形は検索にかからない
                Assert.Single(cad.SearchHitBoundEntity(new SdoRectRegion(0, -10, 200, 100)).Items);

                cad.Restore();
                cad.LayerSelecter.Load();
                Assert.False(cad.LayerSelecter.NameOf("壁").IsOff);
                Assert.Equal(CadColor.ColorIndexes.Red, cad.LayerSelecter.NameOf("壁").ColorIndex);
            }
        }

        [Fact]
        public void AddShapes_LeavesOutShapesOfHiddenLayer()
        {
            var page = new SdoPage();
            page.Layers.Add(new SdoLayer(1, "壁"));
            page.Layers.Add(new SdoLayer(2, "下書き") { Visible = false });
            AddLine(page, 1, 1, 10, 20, 110, 20);
            AddLine(page, 2, 2, 50, -5, 50, 60);
            using (var cad = new CadPageData())
            {
                cad.AddShapes(page, _imageDir);

                Assert.Equal(new[] { 10.0, 20.0, 110.0, 20.0 }, new[] { cad.ExtMin.X, cad.ExtMin.Y, cad.ExtMax.X, cad.ExtMax.Y });
                Assert.Single(cad.SearchHitBoundEntity(new SdoRectRegion(0, -10, 200, 100)).Items);
            }
        }

        [Theory]
        [InlineData(CadPageData.SnapPointTypes.TipPoint)]
        [InlineData(CadPageData.SnapPointTypes.IntersectPoint)]
        public void SearchSnapPoint_FindsNearestPointLikePlainSearch(CadPageData.SnapPointTypes snapPointType)
        {
            var random = new Random(7);
            var page = new SdoPage();
            page.Layers.Add(new SdoLayer(1, "線"));
            var lines = new List<SdoPoint[]>();
            for (int i = 0; i < 400; i++)
            {
                double x = random.NextDouble() * 1000, y = random.NextDouble() * 1000;
                var end = new SdoPoint(x + random.NextDouble() * 120 - 60, y + random.NextDouble() * 120 - 60);
                AddLine(page, i, 1, x, y, end.X, end.Y);
                lines.Add(new[] { new SdoPoint(x, y), end });
            }
            using (var cad = new CadPageData())
            {
                cad.AddShapes(page, _imageDir);

                int foundCount = 0;
                for (int q = 0; q < 100; q++)
                {
                    var hit = new SdoPoint(random.NextDouble() * 1000, random.NextDouble() * 1000);
                    var rect = new SdoRectRegion(hit.X - 40, hit.Y - 40, hit.X + 40, hit.Y + 40);
                    // 全部の線を総当たりで調べた場合の候補
                    var candidates = new List<SdoPoint>();
                    for (int n = 0; n < lines.Count; n++)
                    {
                        if (snapPointType == CadPageData.SnapPointTypes.TipPoint)
                        {
                            candidates.AddRange(lines[n]);
                        }
                        else
                        {
                            for (int f = n + 1; f < lines.Count; f++)
                            {
                                var p = new SdoPoint();
                                if (SdoTools.GetLineIntersectPoint(ref lines[n][0], ref lines[n][1], ref lines[f][0], ref lines[f][1], ref p))
                                {
                                    candidates.Add(p);
                                }
                            }
                        }
                    }
                    var inRect = candidates.Where(p => rect.InPoint(p)).ToList();

                    var result = new SdoPoint();
                    bool found = cad.SearchSnapPoint(hit, rect, snapPointType, ref result);

                    Assert.Equal(inRect.Count > 0, found);
                    if (found)
                    {
                        foundCount++;
                        double expected = inRect.Min(p => Math.Sqrt((p.X - hit.X) * (p.X - hit.X) + (p.Y - hit.Y) * (p.Y - hit.Y)));
                        Assert.Equal(expected, SdoTools.GetPointDistance(ref hit, ref result), 9);
                    }
                }
                Assert.InRange(foundCount, 10, 99);
            }
        }

        [Theory]
        [InlineData(true, new[] { "内" })]            // 含有: 全体が領域内の図形だけ
        [InlineData(false, new[] { "内", "跨ぎ" })]   // 重複: 一部でもかかる図形
        public void RemoveEntitys_RemovesLinesInRegion(bool isOverlap, string[] removed)
        {
            var page = new SdoPage();
            page.Layers.Add(new SdoLayer(1, "線"));
            var names = new[] { "内", "跨ぎ", "外" };
            AddLine(page, 1, 1, 10, 10, 20, 20);        // 内
            AddLine(page, 2, 1, 40, 40, 80, 80);        // 跨ぎ
            AddLine(page, 3, 1, 90, 0, 95, 5);          // 外
            using (var cad = new CadPageData())
            {
                cad.AddShapes(page, _imageDir);
                var all = new SdoRectRegion(0, 0, 100, 100);
                var types = new[] { CadPageConverter.TeighaEntityTypes.Line };

                cad.RemoveEntitys(new SdoRectRegion(0, 0, 50, 50), isOverlap, types);

                var left = new Dictionary<string, IList<CadEntityInfo>>();
                CadPageConverter.GetAllEntityInfoDictionary(cad, all, false, types, ref left);
                Assert.Equal(names.Length - removed.Length, left["Line"].Count);
            }
        }
    }
}
