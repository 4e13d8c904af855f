// The data tool: the tables it writes from Xml/ are the ones the game loads (the first launch reads them back through StaticDataMgr).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Xunit;

public class DataTableTests
{
    [Fact]
    public void ToolWritesTheShippedTablesFromTheXml()
    {
        string bin = AppContext.BaseDirectory;
        string work = Path.Combine(Path.GetTempPath(), "tables-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(work, "Xml"));
        foreach (string xml in Directory.GetFiles(Path.Combine(bin, "Xml")))
        {
            File.Copy(xml, Path.Combine(work, "Xml", Path.GetFileName(xml)));
        }
        string old = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(work);
        try
        {
            Assembly.Load("StaticDataTool").EntryPoint.Invoke(null, new object[] { new string[0] });
        }
        finally
        {
            Directory.SetCurrentDirectory(old);
        }
        string[] shipped = Directory.GetFiles(Path.Combine(bin, "Resources", "Xml"));
        Assert.Equal(7, shipped.Length);
        foreach (string table in shipped)
        {
            Assert.Equal(File.ReadAllBytes(table), File.ReadAllBytes(Path.Combine(work, "Resources", "Xml", Path.GetFileName(table))));
        }
    }

    // The board is built once per Game scene (passing a level refills it), so every level gives it one size.
    [Fact]
    public void EveryLevelGivesTheBoardOneSize()
    {
        XElement level = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Xml", "Level.xml")).Root;
        Assert.Single(level.Elements("Row").Select(row => (string)row.Attribute("mStage")).Distinct());
    }

    // A text record may hold more strings than the two languages the game shows.
    [Fact]
    public void StringsRecordReadsEveryString()
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write((ushort)1);
        writer.Write("Notice1");
        writer.Write((ushort)3);
        writer.Write("a");
        writer.Write("b");
        writer.Write("c");
        stream.Position = 0;
        StaticData.Data.StringsData data = new StaticData.Data.StringsData();
        data.ReadFromStream(new BinaryReader(stream));
        Assert.Equal(new[] { "a", "b", "c" }, data.mStrings);
    }
}
