using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// One XML element: its attributes and its child elements by tag name, both keyed by the name as
/// written in the file (such as "ss:Index"), and its text.
/// </summary>
public class XmlDataItem
{
    public Dictionary<string, string>            Attributes = new Dictionary<string, string>();
    public Dictionary<string, List<XmlDataItem>> DataItems  = new Dictionary<string, List<XmlDataItem>>();
    public string                                Text = string.Empty;

    public XmlDataItem() { }

    public XmlDataItem( XmlNode node )
    {
        Text = node.InnerText;
        if( node.Attributes != null ) {
            foreach( XmlAttribute attribute in node.Attributes ) { Attributes[attribute.Name] = attribute.Value; }
        }
        foreach( XmlNode child in node.ChildNodes ) {
            if( child.NodeType != XmlNodeType.Element ) { continue; }
            if( !DataItems.ContainsKey( child.Name ) ) { DataItems.Add( child.Name, new List<XmlDataItem>() ); }
            DataItems[child.Name].Add( new XmlDataItem( child ) );
        }
    }
}

/// <summary>
/// A Resources text asset parsed as XML. Data is the document itself, so the root element is
/// found under Data.DataItems by its tag name.
/// </summary>
public class LoadedXmlData
{
    public XmlDataItem Data;

    public LoadedXmlData( string resourceName )
    {
        TextAsset asset = Resources.Load( resourceName ) as TextAsset;
        if( asset == null || asset.text == null ) {
            GuiManager.ErrorMessage( "Could not find " + resourceName + " or load it as a text resource." );
            Data = new XmlDataItem();
            return;
        }
        XmlDocument document = new XmlDocument();
        document.LoadXml( asset.text );
        Data = new XmlDataItem( document );
    }
}
