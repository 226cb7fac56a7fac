/*
 * Reads a spreadsheet exported as a text resource into rows of typed cells. ExcelTextDatabase
 * loads the text, takes the column count and header names from the top lines, then reads
 * token-prefixed cell lines into one ExcelRow per row. ExcelCell keeps a cell's raw string, and
 * its implicit conversions let callers assign row["Column"] straight to int, float, bool, string,
 * array or range fields. Empty cells convert to 0, false or null, and parse errors are logged and
 * return those same defaults.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

public class ExcelRow {
    private UberDictionary<string, ExcelCell> Data;
    private string m_sheetName;

    public ExcelRow(UberDictionary<string, ExcelCell> rowData, string sheetName) {
        Data = rowData;
        m_sheetName = sheetName;
    }

    public bool HasColumn(string columnHeader) {
        return Data.ContainsKey(columnHeader);
    }

    /// <summary>
    /// A missing column logs an error naming the sheet and returns null instead of throwing.
    /// </summary>
    public ExcelCell this[string indexer] {
        get {
            if (Data.ContainsKey(indexer)) {
                return Data[indexer];
            }
            GuiManager.ErrorMessage("Trying to access cell data for a column [" + indexer + "] that wasn't in the sheet: " + m_sheetName);
            return null;
        }
    }

    /// <summary>
    /// Lists each cell as [HEADER: value] after a filled count. For example, three columns with two
    /// non-empty values read "(2 of 3 filled)[A: x][B: y][C: ]".
    /// </summary>
    public override string ToString() {
        string retval = string.Empty;
        int filledCells = 0;

        foreach (string header in Data.Keys) {
            retval += "[" + header.ToUpper() + ": " + Data[header] + "]";
            if (Data[header].ToString() != string.Empty) {
                filledCells++;
            }
        }

        retval = "(" + filledCells + " of " + Data.Keys.Count + " filled)" + retval;

        return retval;
    }
}

public class ExcelCell {
    public string              ColumnHeader = "(unknown)";
    private string             cellData;
    private static char[]      k_splitListChars = { ',' };

    public bool                HasValue { get { return cellData != string.Empty; } }

    public          ExcelCell()                 { cellData = string.Empty; }
    public          ExcelCell( string data )    { cellData = data; }
    public          ExcelCell( string data,
                               string columnHeaderForThisCell ) { cellData = data; ColumnHeader = columnHeaderForThisCell; }

    public static implicit operator string( ExcelCell cell ) { return cell.cellData; }
    public string String() { return cellData; }
    
    public static implicit operator string[]( ExcelCell cell ) { return cell.StringArray(); }
    /// <summary>
    /// Splits on commas and trims each part, so "a, b ,c" becomes ["a","b","c"]. An empty cell
    /// gives null rather than an empty array.
    /// </summary>
    public string[] StringArray() {
        try {
            if( cellData == string.Empty ) { return null; }
            string[] list = cellData.Split( ',' );
            for( int i = 0; i < list.Length; i++ ) { list[i] = list[i].Trim(); }
            return list;
        } catch( Exception e ) {
            GuiManager.ErrorMessage( e, "Error in ExcelCell::StringList(). Trying to convert:\n\n   " + cellData + "\n\n...to a String List under row " + ColumnHeader + "." );
            return null;
        }
    }

    public T Enum<T>() {
        return Globals.GetEnumValue<T>( cellData );
    }

    public string StringNoSpaces() {
        return cellData.Replace(" ", string.Empty);
    }

    public static implicit operator int( ExcelCell cell ) { return cell.Int32(); }
    public int Int32() {
        try {
            if( cellData == string.Empty ) { return 0; }
            return Convert.ToInt32( cellData );
        } catch( Exception e ) {
            GuiManager.ErrorMessage( e, "Error in ExcelCell::Int32(). Trying to convert:\n\n   " + cellData + "\n\n...to an Int32 under row " + ColumnHeader + "." );
            return 0;
        }
    }

    public static implicit operator float( ExcelCell cell ) { return cell.Float(); }
    public float Float() {
        try {
            if( cellData == string.Empty ) { return 0.0f; }
            // The sheets write a dot for the decimal point, whatever the device's locale.
            return Convert.ToSingle( cellData, CultureInfo.InvariantCulture );
        } catch( Exception e ) {
            GuiManager.ErrorMessage( e, "Error in ExcelCell::Float(). Trying to convert:\n\n   " + cellData + "\n\n...to a float under row " + ColumnHeader + "." );
            return 0.0f;
        }
    }

    public static implicit operator RangeI( ExcelCell cell ) { return cell.RangeI(); }
    /// <summary>
    /// One number gives a range with equal ends, for example "3" becomes (3,3). Two give min and
    /// max, for example "2,5" becomes (2,5). Three or more are logged and give null.
    /// </summary>
    public RangeI RangeI() {
        try {
            if (cellData == string.Empty) { return null; }

            string[] nums = cellData.Split( k_splitListChars );
            if (nums.Length > 2) {
                GuiManager.ErrorMessage( "Error in ExcelCell::RangeI(). Trying to convert:\n\n   " + cellData + "\n\n...to a RangeI. This expects 1 or 2 numbers, but it got " + nums.Length + ".  Under row " + ColumnHeader + "." );
                return null;
            }

            int min = Convert.ToInt32( nums[0] );
            int max = nums.Length == 1 ? min : Convert.ToInt32( nums[1] );
            return new RangeI( min, max );
        } catch (Exception e) {
            GuiManager.ErrorMessage( e, "Error in ExcelCell::RangeI(). Trying to convert:\n\n   " + cellData + "\n\n...to a RangeI under row " + ColumnHeader + "." );
            return null;
        }
    }

    public static implicit operator RangeF( ExcelCell cell ) { return cell.RangeF(); }
    public RangeF RangeF() {
        try {
            if (cellData == string.Empty) { return null; }

            string[] nums = cellData.Split( k_splitListChars );
            if (nums.Length > 2) {
                GuiManager.ErrorMessage( "Error in ExcelCell::RangeF(). Trying to convert:\n\n   " + cellData + "\n\n...to a RangeF. This expects 1 or 2 numbers, but it got " + nums.Length + ". Under row " + ColumnHeader + "." );
                return null;
            }

            // Uses the invariant culture like Float(), so the decimal point is always a dot.
            float min = Convert.ToSingle( nums[0], CultureInfo.InvariantCulture );
            float max = nums.Length == 1 ? min : Convert.ToSingle( nums[1], CultureInfo.InvariantCulture );
            return new RangeF( min, max );
        } catch (Exception e) {
            GuiManager.ErrorMessage( e, "Error in ExcelCell::RangeF(). Trying to convert:\n\n   " + cellData + "\n\n...to a RangeF under row " + ColumnHeader + "." );
            return null;
        }
    }

    public override string ToString() {
        return String();
    }

    public static implicit operator bool( ExcelCell cell ) { return cell.Bool(); }
    /// <summary>
    /// Only "x" or "X", or "true", "t" or "1" in any case, read as true. Anything else, such as
    /// "yes", reads as false.
    /// </summary>
    public bool Bool() {
        if( cellData == string.Empty ) { return false; }
        if( cellData == "x" || cellData == "X" ) { return true; }

        string data = cellData.ToLower();
        if( data == "true" || data == "t" || data == "1" ) { return true; }

        return false;
    }
}

// @note: Make sure you save all your Excel sheets as delimited by \n!
public class ExcelTextDatabase {
    public List<ExcelRow> Rows = new List<ExcelRow>();
    public List<string>   Headers = new List<string>();
    public int            NumColumns = -1;

    const string K_TOKEN_NUM_COLUMNS      = "Num Columns: ";
    const string K_TOKEN_DATA             = "d:";
    const string K_TOKEN_DATA_MULTILINE   = "m:";
    const string K_TOKEN_EMPTY_CELL_COUNT = "e:";
    const string K_TOKEN_ROW_NUMBER       = "ROW:";

    string m_sheetName;
    int    m_parseLineIndex;

    string m_debug_mostRecentLine = string.Empty;

    public string         SheetName { get { return m_sheetName; } }

    public ExcelTextDatabase( string excelFileSavedAsText_ResourceName, string sheetNameForDebugging ) {
        m_sheetName = sheetNameForDebugging;

        // In debug builds with the crash flag set, parse errors propagate. Otherwise they are
        // caught and logged, with the last parsed line added in debug builds.
        if( Debug.isDebugBuild && DEBUG.AllowCrashIntoDataLoading ) {
            LoadAndParseData( excelFileSavedAsText_ResourceName );
        } else {
            try {
                LoadAndParseData(excelFileSavedAsText_ResourceName);
            } catch( Exception e ) {
                string debugMessage = Debug.isDebugBuild ? ("\nMost recent line: " + m_debug_mostRecentLine) : string.Empty;
                GuiManager.ErrorMessage( e, "Error trying to load Excel-Text Data file: \n" + excelFileSavedAsText_ResourceName + debugMessage );
            }
        }
    }

    void LoadAndParseData( string textUnityResourcePath ) {
        // Load text file.
        UnityEngine.Object obj = Resources.Load( textUnityResourcePath );
        TextAsset asset = obj as TextAsset;
        if( asset == null || asset.text == null ) {
            GuiManager.ErrorMessage( "Could not find " + textUnityResourcePath + " or load it as a text resource." );
            return;
        }
        // Splits on \n only. The trailing \r on each line is cut off later by the parsers.
        string[] lines = asset.text.Split( "\n"[0] );

        // Parse Headers.
        ParseHeaders( lines );

        // Parse data rows.
        while( m_parseLineIndex < lines.Length - 1 ) { ParseDataRow( lines ); }
    }

    void ParseHeaders( string[] lines ) {
        // Reads N from the text after the "Num Columns: " prefix. The next N lines become Headers
        // in column order.
        NumColumns = Convert.ToInt32( lines[0].Substring( K_TOKEN_NUM_COLUMNS.Length ) );
        m_parseLineIndex = 1;

        for( int i = 0; i < NumColumns; i++ ) {
            string headerName = lines[m_parseLineIndex];
            headerName = headerName.Substring( 0, headerName.Length - 1); // Remove \r
            Headers.Add( headerName );
            m_parseLineIndex++;
        }
    }

    /// <summary>
    /// Reads one row. m_parseLineIndex starts on the ROW: line and ends on the line after the row's
    /// last cell line.
    /// </summary>
    void ParseDataRow( string[] lines ) {
        UberDictionary<string, ExcelCell> currentRowData = new UberDictionary< string, ExcelCell >( "currentRowData", "ExcelTextDatabase.cs::ParseDataRow()" );

        // The ROW: marker is only checked when the slow error-check flag is on. Otherwise the line
        // is skipped unchecked.
        if( DEBUG.CheckErrors_ThisIsASlowOperation && !lines[m_parseLineIndex].StartsWith(K_TOKEN_ROW_NUMBER) ) {
            GuiManager.ErrorMessage( "Was expecting a ROW: token when parsing " + m_sheetName + " but instead got: " + lines[m_parseLineIndex] );
        }
        m_parseLineIndex++;
        
        for( int i = 0; i < NumColumns; i++ ) {
            string header = string.Empty;
            string currentLine = lines[m_parseLineIndex];
            currentLine = currentLine.Substring(0, currentLine.Length - 1); // Remove \r
            string token = currentLine.Substring(0, 2);
            string data = currentLine.Substring(2);

            if (Debug.isDebugBuild) { m_debug_mostRecentLine = currentLine; }

            // Any token other than e: and m: is treated as a plain value, as d: is.
            if( token != K_TOKEN_EMPTY_CELL_COUNT ) {
                header = Headers[i];

                if( token != K_TOKEN_DATA_MULTILINE ) {
                    currentRowData.Add( header, new ExcelCell( data, header ) );
                } else {
                    ReadMultilineData( i, header, token, data, lines, currentRowData );
                }
            } else {
                int emptyCellsInRow = Convert.ToInt32( data );
                // Adds one empty cell per counted column and advances i with it. The i-- below
                // undoes the extra step before the for loop's i++. For example, e:3 at i=2 fills
                // columns 2, 3 and 4, leaves i at 5, steps back to 4, and the loop continues at 5.
                for( int j = 0; j < emptyCellsInRow; j++ ) { currentRowData.Add( Headers[i], new ExcelCell() ); i++; }
                i--;
            }
            m_parseLineIndex++;
        }

        Rows.Add( new ExcelRow( currentRowData, m_sheetName ) );
    }

    /// <summary>
    /// Joins the next numRowsToRead lines with \n. The index is left on the last line read, so the
    /// caller's increment moves past it. For example, m:2 on line k reads lines k+1 and k+2, and
    /// the caller then resumes at k+3.
    /// </summary>
    void ReadMultilineData( int columnIndex, string header, string token, string data, string[] lines, UberDictionary<string, ExcelCell> currentRowData ) {
        int numRowsToRead = Convert.ToInt32( data );
        m_parseLineIndex++;

        string multilineData = string.Empty;
        for( int i = 0; i < numRowsToRead; i++ ) {
            multilineData += lines[m_parseLineIndex];
            if( i < numRowsToRead - 1 ) {
                multilineData += "\n";
                m_parseLineIndex++;
            }
        }
        // Drops the final character of the last line read, which is the \r that single-line cells
        // also lose.
        multilineData = multilineData.Substring(0, multilineData.Length - 1); // Chomp last one from the last read line.
        currentRowData.Add( header, new ExcelCell( multilineData, header ) );
    }

    /// <summary>
    /// Builds a name-to-value map from two columns, with the first column's text as the key. Rows
    /// where both cells are empty are skipped silently, and rows where only one is empty are logged
    /// and skipped.
    /// </summary>
    public UberDictionary<string, ExcelCell> GetTwoColumnDictionary( string column1, string column2 ) {
        UberDictionary<string, ExcelCell> columnDict = new UberDictionary<string, ExcelCell>( "columnDictionary", "ExcelTextDatabase::GetTwoColumnDictionary()" );
        foreach( ExcelRow row in Rows ) {
            if (row[column1].HasValue && row[column2].HasValue) {
                columnDict.Add(row[column1], row[column2]);
            } else {
                if (!row[column1].HasValue && !row[column2].HasValue) {
                    continue;
                } else if (row[column1].HasValue) {
                    GuiManager.ErrorMessage("Herpaderp loading Global Variable [" + (string)row[column1] + "]. The value cell in the data sheet is empty!");
                } else {
                    GuiManager.ErrorMessage("Herpaderp loading Global Variable. Variable name is empty, but value is set to [" + (string)row[column2] + "]!");
                }
            }
        }
        return columnDict;
    }
}
