using System.Collections.Generic;

/// <summary>
/// Base level database that holds a list of rows from Excel.
/// This can then be converted to arbitrary objects by arbitrary converters.
/// It is designed to load data from XML files produced by Excel, which are easy to (de)serialize as text.
/// Generally if you are having problems loading an Excel file, save it & open it in notepad.
/// Make sure the headers start in column A, and that there are no blank lines before the first Row.
/// You should not need to change this file.
/// </summary>
public class ExcelXMLDatabase
{
    public List<ExcelRow> Rows = new List<ExcelRow>();
    private string m_sheetName;

    /// <summary>
    /// Primary constructor.
    /// </summary>
    /// <param name="excelFileSavedAsXML_ResourceName">The name of an xml text asset that you saved from Excel.</param>
    public ExcelXMLDatabase(string excelFileSavedAsXML_ResourceName, string sheetName)
    {
        // Keeps the name of the sheet this database was built from.
        m_sheetName = sheetName;
        // With the debug flag set, load errors crash instead of being reported, so broken data
        // stops the run.
        if (DEBUG.AllowCrashIntoDataLoading)
        {
            LoadedXmlData xmlData = new LoadedXmlData(excelFileSavedAsXML_ResourceName);
            ParseDataFromXML(xmlData, sheetName);
        }
        else
        {
            try
            {
                LoadedXmlData xmlData = new LoadedXmlData(excelFileSavedAsXML_ResourceName);
                ParseDataFromXML(xmlData, sheetName);
            }
            catch (System.Exception e)
            {
                // A failed load leaves Rows empty or partly filled and only shows an error.
                GuiManager.ErrorMessage(e, "Error trying to load xmlData file: \n" + excelFileSavedAsXML_ResourceName);
            }
        }
    }

    public string SheetName
    {
        get { return m_sheetName; }
    }

    /// <summary>
    /// Maps each row's column1 text to its column2 cell. Rows with both empty are skipped; rows
    /// with only one set report an error and are left out.
    /// </summary>
    public UberDictionary<string, ExcelCell> GetTwoColumnDictionary(string column1, string column2)
    {
        UberDictionary<string, ExcelCell> dict = new UberDictionary<string, ExcelCell>("columnDictionary", "ExcelXMLDatabase::GetTwoColumnDictionary()");
        foreach(ExcelRow row in Rows)
        {
            if(row[column1].HasValue && row[column2].HasValue)
            { dict.Add(row[column1].String(), row[column2]); }
            else if(!row[column1].HasValue && !row[column2].HasValue)
            {}
            else
            {
                if (row[column1].HasValue)
                { GuiManager.ErrorMessage("Herpaderp loading Global Variable [" + (string)row[column1] + "]. The value cell in the data sheet is empty!"); }
                else
                { GuiManager.ErrorMessage("Herpaderp loading Global Variable. Variable name is empty, but value is set to [" + (string)row[column2] + "]!"); }
            }
        }
        return dict;
    }

    void ParseDataFromXML(LoadedXmlData xmlData, string sheetName)
    {
        // Uses only the first Workbook element; a sheet name with no match leaves Rows empty.
        List<XmlDataItem> worksheets = xmlData.Data.DataItems["Workbook"][0].DataItems["Worksheet"];
        foreach (var worksheet in worksheets)
        {
            if (worksheet.Attributes["ss:Name"] == sheetName)
            {
                ExtractDataFromTable(worksheet.DataItems["Table"][0]);
                break;
            }
        }
    }

    private void ExtractDataFromTable(XmlDataItem table)
    {
        // header 1 is always the first row
        List<string> headers = new List<string>();
        // Row 0 gives the header names used as keys for every later row.
        XmlDataItem firstRow = table.DataItems["Row"][0];
        foreach (XmlDataItem header in firstRow.DataItems["Cell"])
        {
            string t = header.DataItems["Data"][0].Text;
            headers.Add(t);

            if (header.DataItems["Data"][0].Attributes["ss:Type"] != "String")   // all headers must be strings
            { GuiManager.ErrorMessage("Trouble parsing Excel XML sheet. Found non-string header:\n" + t); }
        }

        int rowCount = table.DataItems["Row"].Count;
        for (int rIdx = 1; rIdx < rowCount; ++rIdx)
        {
            // handle blank lines
            if (!table.DataItems["Row"][rIdx].DataItems.ContainsKey("Cell"))
            {
                continue;
            }
            List<XmlDataItem> cellDataItems = table.DataItems["Row"][rIdx].DataItems["Cell"];
            if (cellDataItems == null || cellDataItems.Count == 0)
            {
                continue;
            }
            // begin data row
            UberDictionary<string, ExcelCell> currentRowData = new UberDictionary<string, ExcelCell>("currentRowData", "ExcelXMLDatabase.cs::ExtractDataFromTable()");
            int pos = 0;
            foreach (XmlDataItem cell in cellDataItems)
            {
                // handle space cell
                if (cell.Attributes.ContainsKey("ss:Index"))   // an index number is only present not 1 space from the last cell
                {
                    int cellsLeftToFill = System.Convert.ToInt32(cell.Attributes["ss:Index"]) - 1;  // index starts at 1
                    for (; pos < cellsLeftToFill && pos < headers.Count; ++pos)
                    {
                        currentRowData.Add(headers[pos], new ExcelCell());
                    }
                }

                // A cell past the last header has no column to go in.
                if (pos >= headers.Count)
                {
                    break;
                }

                // A cell element without Data is an empty cell that still takes up a column.
                if (!cell.DataItems.ContainsKey("Data"))
                {
                    currentRowData.Add(headers[pos], new ExcelCell());
                    ++pos;
                    continue;
                }
                XmlDataItem data = cell.DataItems["Data"][0];
                ExcelCell xlCell = new ExcelCell(data.Text, headers[pos]);
                currentRowData.Add(headers[pos], xlCell);
                ++pos;
            }

            // handle blank cells at end of line
            for (; pos < headers.Count; ++pos)
            {
                currentRowData.Add(headers[pos], new ExcelCell());
            }

            // finally build out row
            Rows.Add(new ExcelRow(currentRowData, m_sheetName));
        }
    }
}
