using Ink.Runtime;
using System;
using System.Xml;
using System.Xml.Schema;
using UnityEngine;
using System.IO; // StringReader

/// <summary>
/// XML document for one Ink function entry; the constructor wraps the given fragment in a function
/// element named after the function.
/// </summary>
public class InkFunctionXml : XmlDocument
{
    // Creates an XML document.
    // Tries to load the XML document as a form of UnityEngine.Resource. If it doesn't exist, create the sample file.
    string generateXMLString()
    {
        return "<?xml version=\"1.0\"?> \n" +
                "<books xmlns=\"http://www.contoso.com/books\"> \n" +
                "  <book genre=\"novel\" ISBN=\"1-861001-57-8\" publicationdate=\"1823-01-28\"> \n" +
                "    <title>Pride And Prejudice</title> \n" +
                "    <price>24.95</price> \n" +
                "  </book> \n" +
                "  <book genre=\"novel\" ISBN=\"1-861002-30-1\" publicationdate=\"1985-01-01\"> \n" +
                "    <title>The Handmaid's Tale</title> \n" +
                "    <price>29.95</price> \n" +
                "  </book> \n" +
                "  <book genre=\"novel\" ISBN=\"1-861001-45-3\" publicationdate=\"1811-01-01\"> \n" +
                "    <title>Sense and Sensibility</title> \n" +
                "    <price>19.95</price> \n" +
                "  </book> \n" +
                "</books>";
    }
    /// <summary>
    /// Builds a reader that validates against the schema while loading. A missing data file falls
    /// back to the generated string.
    /// </summary>
    public XmlDocument LoadDocumentWithSchemaValidation(bool generateXML, bool generateSchema)
    {
        XmlReader reader = null;
        // XML document always requires a schema
        XmlReaderSettings settings = new XmlReaderSettings();
        // The schema, handler and flags must be set on the settings before XmlReader.Create,
        // because the reader takes the settings at creation.
        XmlSchema schema = getSchema(generateSchema);
        settings.Schemas.Add(schema);
        settings.ValidationEventHandler += new ValidationEventHandler(ValidationCallback);
        settings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
        settings.ValidationType = ValidationType.Schema;
        // If creating the XML, just create it from the string.
        // Else try to load the XML file. If it doesn't exist, create it as a string.
        if (!generateXML)
        {
            try
            {
                reader = XmlReader.Create("booksData.xml", settings);
            }
            catch (FileNotFoundException pEx)
            {
                Console.WriteLine("XML file not found so generating: " + pEx.Message);
                // Switching the flag routes the next block to the generated string, so reader is
                // not left null.
                generateXML = true; // If XML file not found, Generate it.
            }
        }
        if (generateXML)
        {
            // Generate XML now i.e. if file not found or generateXML = true
            reader = XmlReader.Create(new StringReader(generateXMLString()), settings);
        }
        XmlDocument doc = new XmlDocument();
        // Keeps whitespace-only text nodes from the source instead of dropping them.
        doc.PreserveWhitespace = true;
        doc.Load(reader);
        reader.Close();
        return doc;
    }

    // Sets up the schema to use
    // If we were creating the schema, just create it from the string.
    // Else try to load the schema. It it doesn't exist, create it as a string.
    string generateXMLSchema()
    {
        // Rules: a function holds a summary, an optional param and a returns element. Function and
        // param each require a name attribute. Param and returns each hold a summary and a value.
        return
"<xs:schema xmlns:xs=\"http://www.w3.org/2001/XMLSchema\">\r\n" +
"  <xs:complexType name=\"described\"><xs:sequence>\r\n" +
"    <xs:element name=\"summary\" type=\"xs:string\"/><xs:element name=\"value\" type=\"xs:string\"/>\r\n" +
"  </xs:sequence></xs:complexType>\r\n" +
"  <xs:element name=\"function\"><xs:complexType><xs:sequence>\r\n" +
"    <xs:element name=\"summary\" type=\"xs:string\"/>\r\n" +
"    <xs:element name=\"param\" minOccurs=\"0\"><xs:complexType><xs:complexContent><xs:extension base=\"described\">\r\n" +
"      <xs:attribute name=\"name\" use=\"required\"/>\r\n" +
"    </xs:extension></xs:complexContent></xs:complexType></xs:element>\r\n" +
"    <xs:element name=\"returns\" type=\"described\"/>\r\n" +
"  </xs:sequence><xs:attribute name=\"name\" use=\"required\"/></xs:complexType></xs:element>\r\n" +
"</xs:schema>";
    }

    private XmlSchema getSchema(bool generateSchema)
    {
        XmlSchemaSet schemaSet = new XmlSchemaSet();
        XmlSchema schema = null;
        // If we are generating, just generate it.
        // Else, try to load the existing file. If it doesn't exist, then generate.
        if (!generateSchema)
        {
            try
            {
                // The first argument is the target namespace the loaded schema is registered
                // under.
                schema = schemaSet.Add("http://www.contoso.com/books", "booksData.xsd");
            }
            catch (FileNotFoundException pEx)
            {
                Console.WriteLine("XSD file not found so generating: " + pEx.Message);
                generateSchema = true;
            }
        }
        if (generateSchema)
        {
            XmlReader reader = XmlReader.Create(new StringReader(generateXMLSchema()));
            schema = schemaSet.Add(null, reader);
        }
        return schema;
    }

    // Run pass of validation. This step will apply validation to SetAttribute calls.
    private void validateXML(bool generateSchema, XmlDocument doc)
    {
        // Validate the document.
        if (doc.Schemas.Count == 0)
        {
            XmlSchema schema = getSchema(generateSchema);
            // A schema is added only when the document has none, so repeated validation does not
            // register it twice.
            doc.Schemas.Add(schema);
        }
        doc.Validate(new ValidationEventHandler(ValidationCallback));
    }

    // Display error/warning messages if document doesn't validate
    private void ValidationCallback(object sender, ValidationEventArgs args)
    {
        // Warnings are only logged. Errors throw ArgumentException, which ValidateFunction catches
        // to report false.
        if (args.Severity == XmlSeverityType.Warning)
        {
            Debug.LogWarning("The following validation warning occurred: " + args.Message);
        }
        else if (args.Severity == XmlSeverityType.Error)
        {
            throw new ArgumentException("The following critical validation errors occurred: " + args.Message);
        }
    }

    // Validate the XML string doc against the xsd document.
    private bool ValidateFunction(string pXml)
    {
        StringReader xsdReader = new StringReader(generateXMLSchema());
        XmlReaderSettings rSettings = new XmlReaderSettings();
        rSettings.DtdProcessing = DtdProcessing.Parse;
        using XmlReader schemaReader = XmlReader.Create(xsdReader, rSettings);
        XmlSchema schema = XmlSchema.Read(schemaReader, new ValidationEventHandler(ValidationCallback));

        // Create settings and load the schema
        XmlSchemaSet schemaSet = new XmlSchemaSet();
        schemaSet.Add(schema);
        XmlReaderSettings settings = new XmlReaderSettings
        {
            Schemas = schemaSet,
            ValidationType = ValidationType.Schema
        };
        settings.ValidationEventHandler += new ValidationEventHandler(ValidationCallback);

        // Validate pXml as per xsd
        StringReader pXmlReader = new StringReader(pXml);
        using (XmlReader reader = XmlReader.Create(pXmlReader, settings))
        {
            try
            {
                // Reading to the end is what drives validation. Any error raised through
                // ValidationCallback ends the loop as an ArgumentException.
                while (reader.Read()) { }
            }
            catch (ArgumentException vEx)
            {
                Debug.LogError(vEx.Message);
                return false;
            }
            return true;
        }
    }

    public InkFunctionXml(string pFunctionName, string pXml)
    {
        // Precondition: pFunctionName must not contain a double quote or '<', and pXml must be
        // well-formed element content. Otherwise LoadXml throws XmlException.
        LoadXml("<function name=\"" + pFunctionName + "\">\n" + pXml + "\n</function>");
    }
} // public class InkFunctionXml
