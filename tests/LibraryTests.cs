/*
 * Checks the shared helpers and data types without building a scene: Global's tables read from the
 * game's data, the CSV readers on temporary files, the JSON extension methods, script parsing,
 * type checks and GuestData copying. The assembly attribute turns off parallel test runs, because
 * these tests and GameTests change static state such as singleton instances and
 * Application.dataPath.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LibraryTests
{
    public class Saved
    {
        public int level;
        public string name;
    }

    [Fact]
    public void GlobalReadsItemsGuestsAndLevels()
    {
        // Clearing the instance keeps Global.Instance from returning one left over from another
        // test.
        typeof(SimpleModel<Global>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Global global = Global.Instance;

        Assert.Equal(12, global.itemDataDict.Count);
        Assert.Equal(300, global.itemDataDict["3"].money);
        Assert.Equal("3", global.itemDataDict["3"].sprite.name);
        // Guest 0 likes every item, and its list matches the item keys in order.
        Assert.Equal(global.itemDataDict.Keys, global.guestDataDict[0].真的喜欢ID);
        Assert.Equal(new[] { "1", "2", "3" }, global.guestDataDict[1].真的喜欢ID);
        Assert.Equal(new[] { "1", "2" }, global.guestDataDict[1].历史购物ID);
        // Guest 3 with no history keeps null, while guest 9 gets an empty list, so both cases
        // occur in the data.
        Assert.Null(global.guestDataDict[3].历史购物ID);
        Assert.Empty(global.guestDataDict[9].历史购物ID);
        Assert.Equal(2, global.guestDataDict[4].diff);
        LevelData level = global.levelDataDict[3];
        Assert.Equal((2, 0, 15, "12", "12"), (level.like, level.unlike, level.score, level.diff, level.result));
    }

    [Fact]
    public void CsvReaderDropsShortRowsAndSkipsRowsWithoutKey()
    {
        string dataPath = Application.dataPath;
        // CSV files are looked up under dataPath, so it points at a temp folder, and the finally
        // block restores it even when an assertion fails.
        Application.dataPath = Directory.CreateTempSubdirectory().FullName;
        try
        {
            // Of these rows, 1,a is kept, 2 is dropped for being shorter than the header, ,b is
            // skipped for its empty Id, the blank line is ignored, and 3,c,extra is kept despite
            // its extra column.
            File.WriteAllText(Application.dataPath + "/T.csv", "Id,Name\r\n1,a\r\n2\r\n,b\r\n\r\n3,c,extra\r\n");
            List<Dictionary<string, string>> rows = MyTools.ReadLocalCsv("T");
            Assert.Equal(new[] { "1", "3" }, rows.ConvertAll(r => r["Id"]));
            Assert.Equal("c", rows[1]["Name"]);
            Assert.Equal(new[] { "Id,Name", "1,a", "2", ",b", "3,c,extra" }, MyTools.ReadLinesCsv("T"));
            Assert.Equal(new[] { "1", "a" }, MyTools.SplitString("1,a", ','));
            // A missing file gives empty results instead of an exception.
            Assert.Empty(MyTools.ReadLocalCsv("Missing"));
            Assert.Empty(MyTools.ReadLinesCsv("Missing"));

            // A file past 80 KB is read whole.
            File.WriteAllText(Application.dataPath + "/Big.csv", "Id,Name\r\n" + string.Concat(Enumerable.Repeat("1,abcdefgh\r\n", 10000)) + "2,z\r\n");
            Assert.Equal("2", MyTools.ReadLocalCsv("Big")[10000]["Id"]);
            Assert.Equal(10002, MyTools.ReadLinesCsv("Big").Length);
        }
        finally
        {
            Application.dataPath = dataPath;
        }
    }

    [Fact]
    public void JsonHelpersRoundTripAndPassNullAndEmpty()
    {
        Saved saved = new Saved { level = 3, name = "小李" }.JsonSerialize().JsonDeserialize<Saved>();
        Assert.Equal((3, "小李"), (saved.level, saved.name));
        // Null serializes to null, and empty or null text deserializes to the type's default,
        // which is 0 for int.
        Assert.Null(((Saved)null).JsonSerialize());
        Assert.Null("".JsonDeserialize<Saved>());
        Assert.Equal(0, ((string)null).JsonDeserialize<int>());
    }

    [Fact]
    public void ScriptsTypesAndGuestData()
    {
        // The trailing comma adds no script, and an empty argument list gives one empty parameter.
        List<EventScripts> scripts = MyTools.ParseScript("ChangeDialog(3),Func(5, 2.0),Func(),");
        Assert.Equal(new[] { "ChangeDialog", "Func", "Func" }, scripts.ConvertAll(s => s.functionName));
        Assert.Equal(new[] { "3" }, scripts[0].parameter);
        Assert.Equal(new[] { "5", "2.0" }, scripts[1].parameter);
        Assert.Equal(new[] { "" }, scripts[2].parameter);
        // Text before the name, here a brace, is not taken as part of it.
        Assert.Equal("Func", Assert.Single(MyTools.ParseScript("{Func(1)")).functionName);

        Component star = new GameObject("Star").AddComponent<Star>();
        Assert.True(star.IsSameOrSubclassOf<PoolObject>());
        Assert.False(star.IsSameOrSubclassOf<GuestButton>());

        GuestData data = new GuestData { id = 4, type = "工人", 真的喜欢ID = new List<string> { "2" } };
        // The copy has its own 真的喜欢ID list, so adding to it leaves the source unchanged.
        GuestData copy = new GuestData(data);
        copy.真的喜欢ID.Add("5");
        Assert.Equal((4, "工人"), (copy.id, copy.type));
        Assert.Equal(new[] { "2" }, data.真的喜欢ID);
        Assert.True(copy.HasLike("5"));
        Assert.False(data.HasLike("5"));
        // A null like list counts as liking any item.
        Assert.True(new GuestData { 真的喜欢ID = null }.HasLike("7"));
    }
}
