using System;
using System.Linq;
using System.Runtime.Serialization;
using AlriDex.Common;
using Belnedex.CommonEntity;
using Xunit;

namespace AlriDex.Common.Tests
{
    public class ConvertAndStringTests
    {
        public enum Ventilation
        {
            [System.ComponentModel.DataAnnotations.Display(Name = "第1種換気")]
            First = 1,
            Second = 2,
        }

        [DataContract]
        public class Wall : WallEntity
        {
            [DataMember]
            public Belnedex.CommonEntity.Building.ComponentTypes Kind { get; set; }
        }

        [Theory]
        [InlineData("1.245", 1.25, 1.25, 1.24)]
        [InlineData("-1.241", -1.24, -1.25, -1.24)]
        [InlineData("2", 2, 2, 2)]
        public void MathUtilities_RoundsToDigits(string value, double round, double up, double down)
        {
            var d = decimal.Parse(value);
            Assert.Equal((decimal)round, MathUtilities.Round(d, 2));
            Assert.Equal((decimal)up, MathUtilities.RoundUp(d, 2));
            Assert.Equal((decimal)down, MathUtilities.RoundDown((decimal?)d, 2));
        }

        [Fact]
        public void ConvertUtility_FallsBackOnBadInput()
        {
            Assert.Equal(1234.5m, ConvertUtility.ToDecimal("1,234.5"));
            Assert.Equal(0m, "abc".ToDecimal());
            Assert.Equal(0, ConvertUtility.ToInt(null));
            Assert.True(ConvertUtility.ToBool("T"));
            Assert.False("yes".ToBool());
            Assert.Equal(string.Empty, ((object)null).ConvertToString());
            Assert.Equal(Ventilation.Second, "2".ToEnum<Ventilation>());
            Assert.Equal(Ventilation.First, ConvertUtility.ToEnum<Ventilation>("First"));
            var guid = Guid.NewGuid();
            Assert.Equal(guid, guid.ToString().ToGuid());
            Assert.Equal(Guid.Empty, "x".ToGuid());
        }

        [Fact]
        public void StringUtilities_FormatsAndNamesEnums()
        {
            Assert.Equal("Revit と同期しました", "{0} と同期しました".GetMessage("Revit"));
            Assert.Equal("第1種換気", Ventilation.First.DisplayName());
            Assert.Equal("Second", Ventilation.Second.DisplayName());
            Assert.Equal("ab", StringUtilities.Substring("abc", 0, 2));
            Assert.Null(StringUtilities.Substring(null, 0, 2));
        }

        [Fact]
        public void StringUtility_CompressedBase64_RoundTrips()
        {
            var text = string.Concat(Enumerable.Repeat("構造体データ", 20));
            var packed = StringUtility.Base64FromStringComp(text);

            Assert.True(packed.Length < text.Length);
            Assert.Equal(text, StringUtility.StringFromBase64Comp(packed));
        }

        [Fact]
        public void CompareNumber_OrdersRoomNumbersNumerically()
        {
            var numbers = new[] { "10", "2", "B1", "1-10", "1-2", "01" };

            Assert.Equal(new[] { "01", "1-2", "1-10", "2", "10", "B1" }, numbers.OrderBy(n => n, new CompareNumber()).ToArray());
        }

        [Fact]
        public void EntityBase_Json_RoundTripsDerivedEntity()
        {
            var wall = new Wall { Name = "外壁1", RevitID = 12, Kind = Belnedex.CommonEntity.Building.ComponentTypes.ExteriorWall };

            var json = EntityBase.SerializeJson(wall);
            var copy = json.DeserializeJsonString<Wall>();

            Assert.Equal(wall.Uid, copy.Uid);
            Assert.Equal("外壁1", copy.Name);
            Assert.Equal(12, copy.RevitID);
            Assert.Equal(wall.Kind, copy.Kind);
        }
    }
}
