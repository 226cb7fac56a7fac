/*
 * Checks the spreadsheet-backed game data: the definition tables loaded at start, the text and XML
 * sheet readers, and ExcelCell's conversions. Reader tests write a temporary resource file beside
 * the test program, build a database from it by name, and delete the file afterwards. Cell parsing
 * is also run under a culture that uses a comma for the decimal point, and the culture is restored
 * in finally.
 */
using System;
using System.Globalization;
using System.IO;
using Xunit;

public class DataTests
{
    /// <summary>
    /// Collects what the readers log on bad input; the console is restored in finally so a throwing
    /// action leaves it as it was.
    /// </summary>
    static string Capture(Action action)
    {
        var console = new StringWriter();
        TextWriter original = Console.Out;
        Console.SetOut(console);
        try { action(); }
        finally { Console.SetOut(original); }
        return console.ToString();
    }

    /// <summary>Writes a resource beside the test program for the action's length.</summary>
    static void WithResource(string name, string text, Action action)
    {
        // The database constructors take the name without its .txt extension, and the finally
        // block deletes the file so a failed assertion leaves no stray sheet for the next test.
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", name + ".txt");
        File.WriteAllText(file, text);
        try { action(); }
        finally { File.Delete(file); }
    }

    [Fact]
    public void TheStartsTablesKeepTheirLoadersRules()
    {
        GameTests.NewInstall();
        GameTests.Start();

        MonsterDefinition grass3 = MatchObjectDefinition.Definitions["Dragon_Grass_3_Root"].AsMonsterDef;
        Assert.Equal(1.5f, grass3.BuildSpeedMultiplier);
        Assert.Equal(2 * grass3.WalkSpeed, grass3.FastSpeed);
        // An empty Build Multiplier keeps the default.
        Assert.Equal(1.0f, ((MonsterDefinition)MatchObjectDefinition.Definitions["Dragon_Grass_1_Root"]).BuildSpeedMultiplier);
        Assert.Equal(ItemRarenessID.UltraRare, MatchObjectDefinition.Definitions["Dragon_Rock_3_Root"].Rarity.Rareness);

        // A spawner without charges never runs out.
        Assert.False(MatchObjectDefinition.Definitions["Chest_Basic_1_Root"].SpawnDefinition.HasInfiniteSpawns);
        Assert.True(MatchObjectDefinition.Definitions["Tree_Fruit_1_Root"].SpawnDefinition.HasInfiniteSpawns);
        Assert.Equal("Zomblin_Spit", ((EnemyDefinition)MatchObjectDefinition.Definitions["Enemy_Zomblin_2_Root"]).Projectile.ID);

        EnemyScenarioDefinition onslaught = EnemyScenarioDefinition.Scenarios["Grasslands_Onslaught"];
        Assert.True(onslaught.HasOnslaughts);
        Assert.Equal(4, onslaught.Onslaught_NumEnemiesRange.Max);
        Assert.False(EnemyScenarioDefinition.Scenarios["Grasslands_Calm"].HasOnslaughts);

        Assert.Equal("Chest_Egg_Grass_Root", EggNestChestMap.TryGetChestDefinition("Egg_Grass_1_Root").PrefabName);
        // Both lookups are expected to return null for an egg with no entry instead of throwing.
        Assert.Null(EggNestChestMap.TryGetVaultDefinition("Egg_Crimson_1_Root"));
        Assert.Null(EggNestChestMap.TryGetChestDefinition("Egg_Life_1_Root"));

        // Days past the last daily chest start over from the first.
        Assert.Same(DailyChestDefinition.Definitions[1], DailyChestDefinition.GetChestDefinitionAfterDays(DailyChestDefinition.Definitions.Count + 1));
        Assert.Equal("starter_pack", PremiumCurrencyPackDefinition.GetStarterPackDefinition().ProductID);
        Assert.True(PremiumCurrencyPackDefinition.DefinitionMap["daily_pass"].IsSubscription);
    }

    [Fact]
    public void TextDatabaseReadsEmptyRunsMultilineCellsAndReportsAMissingColumn()
    {
        // In this layout, "Num Columns: 4" is followed by the four header lines, and each ROW line
        // is followed by its cells, one per line: d: holds a one-line value, m:N a value spread
        // over the next N lines, and e:N stands for N empty cells. Row one therefore reads Name
        // "first", Text over two lines, Count 7 and Flag "X".
        string text = string.Join("\r\n",
            "Num Columns: 4", "Name", "Text", "Count", "Flag",
            "ROW: 2", "d:first", "m:2", "line one", "line two", "d:7", "d:X",
            "ROW: 3", "e:3", "d:t",
            "ROW: 4", "d:third", "e:2", "d:no") + "\r\n";
        WithResource("_Test_Rules", text, () =>
        {
            var db = new ExcelTextDatabase("_Test_Rules", "Rules");
            Assert.Equal(new[] { "Name", "Text", "Count", "Flag" }, db.Headers);
            Assert.Equal(3, db.Rows.Count);

            // Inner lines of a multiline cell keep their \r; only the last one loses it.
            Assert.Equal("line one\r\nline two", (string)db.Rows[0]["Text"]);
            Assert.Equal(7, (int)db.Rows[0]["Count"]);
            Assert.True((bool)db.Rows[0]["Flag"]);

            // e:3 stands for three empty cells, and the next cell lands in the fourth column.
            Assert.False(db.Rows[1]["Name"].HasValue);
            Assert.False(db.Rows[1]["Count"].HasValue);
            Assert.True((bool)db.Rows[1]["Flag"]);
            // In the last row, "d:third" fills Name, "e:2" skips Text and Count, and "d:no" lands
            // in Flag, where it converts to false.
            Assert.False((bool)db.Rows[2]["Flag"]);

            ExcelCell missing = null;
            // An unknown column gives null instead of throwing and logs its name in brackets; the
            // assignment inside the lambda keeps the result while the log is being captured.
            string log = Capture(() => missing = db.Rows[0]["Nope"]);
            Assert.Null(missing);
            Assert.Contains("[Nope]", log);
        });
    }

    [Fact]
    public void CellConversionsOfRangesBoolsAndEmptyCells()
    {
        // A single number gives a range with equal Min and Max, 3 to 3; "2,5.5" splits at the
        // comma into Min 2 and Max 5.5.
        RangeI single = new ExcelCell("3", "R");
        Assert.Equal((3, 3), (single.Min, single.Max));
        RangeF pair = new ExcelCell("2,5.5", "R");
        Assert.Equal((2f, 5.5f), (pair.Min, pair.Max));

        // On a device whose locale writes a comma for the decimal point, the sheets' dots read the same.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // The invariant culture is cloned because its own NumberFormat is read-only; with the
        // separators swapped, culture-sensitive parsing would read "1.5" differently, which the
        // assertions below rule out.
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = comma;
        try
        {
            Assert.Equal(1.5f, (float)new ExcelCell("1.5", "F"));
            RangeF commaPair = new ExcelCell("2,5.5", "R");
            Assert.Equal((2f, 5.5f), (commaPair.Min, commaPair.Max));
        }
        finally { CultureInfo.CurrentCulture = culture; }

        RangeI three = null;
        // Three comma-separated parts are too many for a range, so RangeI() returns null and logs
        // how many parts it got.
        string log = Capture(() => three = new ExcelCell("1,2,3", "R").RangeI());
        Assert.Null(three);
        Assert.Contains("got 3", log);

        // These spellings all convert to true, while "yes", "0" and "xx" convert to false, so a
        // leading x alone is not enough.
        foreach (string yes in new[] { "x", "X", "TRUE", "True", "t", "T", "1" })
            Assert.True(new ExcelCell(yes).Bool(), yes);
        foreach (string no in new[] { "false", "yes", "0", "xx" })
            Assert.False(new ExcelCell(no).Bool(), no);

        // A cell built with no value converts to zero, false or an empty string for the scalar
        // types, while the array and range conversions return null.
        var empty = new ExcelCell();
        Assert.Equal(0, (int)empty);
        Assert.Equal(0f, (float)empty);
        Assert.False((bool)empty);
        Assert.Equal(string.Empty, (string)empty);
        Assert.Null(empty.StringArray());
        Assert.Null(empty.RangeI());
        Assert.Null(empty.RangeF());
    }

    [Fact]
    public void XmlDatabaseReadsASheetByNameWithGapsAndEmptyCells()
    {
        // A decoy sheet named "Other" with the same header comes first, so the test shows the
        // sheet is picked by name. In Globals, ss:Index="4" jumps to the fourth column, the
        // self-closing Row has no cells, and a styled Cell without Data is an empty cell that
        // still takes up its column.
        const string xml = @"<?xml version=""1.0""?>
<?mso-application progid=""Excel.Sheet""?>
<Workbook xmlns=""urn:schemas-microsoft-com:office:spreadsheet"" xmlns:ss=""urn:schemas-microsoft-com:office:spreadsheet"">
 <Worksheet ss:Name=""Other"">
  <Table><Row><Cell><Data ss:Type=""String"">Variable</Data></Cell></Row><Row><Cell><Data ss:Type=""String"">Wrong</Data></Cell></Row></Table>
 </Worksheet>
 <Worksheet ss:Name=""Globals"">
  <Table>
   <Row>
    <Cell><Data ss:Type=""String"">Variable</Data></Cell>
    <Cell><Data ss:Type=""String"">Value</Data></Cell>
    <Cell><Data ss:Type=""String"">Note</Data></Cell>
    <Cell><Data ss:Type=""String"">Extra</Data></Cell>
   </Row>
   <Row>
    <Cell><Data ss:Type=""String"">Start Gems</Data></Cell>
    <Cell ss:Index=""4""><Data ss:Type=""Number"">25</Data></Cell>
   </Row>
   <Row/>
   <Row>
    <Cell><Data ss:Type=""String"">Energy</Data></Cell>
    <Cell><Data ss:Type=""Number"">30</Data></Cell>
    <Cell ss:StyleID=""s1""/>
    <Cell><Data ss:Type=""String"">e</Data></Cell>
   </Row>
  </Table>
 </Worksheet>
</Workbook>";
        WithResource("_Test_Xml", xml, () =>
        {
            var db = new ExcelXMLDatabase("_Test_Xml", "Globals");
            // Two rows, not four: the first row becomes the column names and the empty Row is
            // dropped.
            Assert.Equal(2, db.Rows.Count);
            Assert.Equal("Start Gems", (string)db.Rows[0]["Variable"]);
            Assert.False(db.Rows[0]["Value"].HasValue);
            Assert.False(db.Rows[0]["Note"].HasValue);
            Assert.Equal(25, (int)db.Rows[0]["Extra"]);
            Assert.Equal(30, (int)db.Rows[1]["Value"]);
            Assert.False(db.Rows[1]["Note"].HasValue);
            Assert.Equal("e", (string)db.Rows[1]["Extra"]);

            // A sheet name that is not in the workbook gives an empty row list instead of an
            // error.
            Assert.Empty(new ExcelXMLDatabase("_Test_Xml", "Missing").Rows);
        });
    }
}
