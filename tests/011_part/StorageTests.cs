/*
 * Checks NamedEntityList serialization, unique-name generation and name status, and also covers
 * relative-path helpers and enum display text. Zone is a minimal entity that reads and writes its
 * name as a single string through BinaryBuffer. Zone reports -1 when that name is "bad", which
 * lets a test see how an item's failure travels up through the list.
 */
using System.IO;
using Xunit;

public class StorageEntityListTests
{
    public class Zone : INamedEntity
    {
        public string Name { get; set; }

        public int Deserialize(IAtmosphereReader reader)
        {
            // The reader is cast to BinaryBuffer, so Zone only works with that buffer type.
            Name = ((BinaryBuffer)reader).ReadString();
            return Name == "bad" ? -1 : 0;
        }

        public void Serialize(BinaryStreamBase writer)
        {
            ((BinaryBuffer)writer).WriteString(Name);
        }

        /// <summary>
        /// Clone returns a new Zone carrying only the name.
        /// </summary>
        public object Clone() { return new Zone { Name = Name }; }
    }

    [Fact]
    public void ListRoundTripsThroughABufferAndSkipsToTheBlockEnd()
    {
        var list = new NamedEntityList<Zone>();
        list.Add(new Zone { Name = "Zone1" });
        list.Add(new Zone { Name = "Stage" });
        var buffer = new BinaryBuffer();
        list.Serialize(buffer);
        // A sentinel int written after the list shows where Deserialize leaves the position.
        buffer.WriteInt32(77);

        buffer.SetPosition(0);
        var copy = new NamedEntityList<Zone>();
        Assert.Equal(0, copy.Deserialize(buffer));
        Assert.Equal(2, copy.Count);
        Assert.Equal("Stage", copy[1].Name);
        // Reading 77 next proves that the list consumed exactly its own block and no more.
        Assert.Equal(77, buffer.ReadInt32());
    }

    [Fact]
    public void ListReportsAFailingItem()
    {
        var list = new NamedEntityList<Zone>();
        list.Add(new Zone { Name = "bad" });
        var buffer = new BinaryBuffer();
        list.Serialize(buffer);
        buffer.SetPosition(0);
        // The -1 returned by an item becomes the list's own result.
        Assert.Equal(-1, new NamedEntityList<Zone>().Deserialize(buffer));
    }

    [Fact]
    public void UniqueNamesCountOnFromTheTrailingNumber()
    {
        var list = new NamedEntityList<Zone>();
        list.Add(new Zone { Name = "Zone1" });
        list.Add(new Zone { Name = "Zone2" });
        // The highest trailing number in use is 2, so Zone1 yields Zone3. A name with no such
        // number, like Stage, gets 1 appended.
        Assert.Equal("Zone3", list.MakeUniqueName("Zone1"));
        Assert.Equal("Stage1", list.MakeUniqueName("Stage"));
        Assert.Equal(NameStatus.Exists, list.GetNameStatus("Zone2"));
        // An empty name reports Empty rather than Available.
        Assert.Equal(NameStatus.Empty, list.GetNameStatus(""));
        Assert.Equal(NameStatus.Available, list.GetNameStatus("Zone4"));
        Assert.Equal("Zone2", list.FindByName("Zone2").Name);
    }

    [Fact]
    public void RelativePathsResolveBackToTheFullPath()
    {
        char s = Path.DirectorySeparatorChar;
        string baseDir = s + "data";
        string full = baseDir + s + "in" + s + "a.txt";
        string relative;
        Assert.True(PathUtil.TryGetRelativePath(full, baseDir, out relative));
        // The relative form begins with "." and a separator.
        Assert.Equal("." + s + "in" + s + "a.txt", relative);
        Assert.Equal(full, PathUtil.ResolveRelativePath(relative, baseDir));
        // The ".." part climbs from the base folder to the root.
        Assert.Equal(s + "x.txt", PathUtil.ResolveRelativePath(".." + s + "x.txt", baseDir));
    }
}

public class StorageEnumTextTests
{
    [Fact]
    public void EnumTextComesFromTheAttributeOrFallsBackToTheName()
    {
        // Degrees45 takes its text from its attribute.
        Assert.Equal("45°", EnumTextAttribute.GetEnumText(AngleMarks.Degrees45));
        // The combined value falls back to the member names joined with ", ".
        Assert.Equal("Degrees10, Degrees15", EnumTextAttribute.GetEnumText(AngleMarks.Degrees10 | AngleMarks.Degrees15));
        // A null value gives an empty string.
        Assert.Equal("", EnumTextAttribute.GetEnumText(null));
        // GetEnumKey throws ArgumentException for Degrees45.
        Assert.Throws<System.ArgumentException>(() => EnumKeyAttribute.GetEnumKey(AngleMarks.Degrees45));
    }
}
