// Xml/<Table>.xml -> Resources/Xml/<Table>.bytes: the root's "fields" attribute lists name:type in ReadFromStream order
// (u16, i32, f32, str, strs = ushort count + the row's <s> elements); each <Row> gives the values as attributes.
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

// Invariant culture makes a value like 3.5 parse the same on any machine locale.
CultureInfo ci = CultureInfo.InvariantCulture;
Directory.CreateDirectory("Resources/Xml");
foreach (string xml in Directory.GetFiles("Xml", "*.xml"))
{
    XElement root = XDocument.Load(xml).Root;
    // Each "name:type" entry becomes a two-element array; the field order here is the byte order
    // written for every row.
    string[][] fields = root.Attribute("fields").Value.Split(' ', System.StringSplitOptions.RemoveEmptyEntries).Select(f => f.Split(':')).ToArray();
    MemoryStream ms = new MemoryStream();
    BinaryWriter bw = new BinaryWriter(ms);
    int rows = 0;
    foreach (XElement row in root.Elements("Row"))
    {
        foreach (string[] f in fields)
        {
            // A missing attribute gives null: str writes an empty string, while the numeric
            // parsers throw.
            string v = (string)row.Attribute(f[0]);
            switch (f[1])
            {
                case "u16": bw.Write(ushort.Parse(v, ci)); break;
                case "i32": bw.Write(int.Parse(v, ci)); break;
                case "f32": bw.Write(float.Parse(v, ci)); break;
                case "str": bw.Write(v ?? string.Empty); break;
                case "strs":
                    // This reads every <s> child of the row, so a second strs field in one table
                    // would write the same list again.
                    XElement[] s = row.Elements("s").ToArray();
                    bw.Write((ushort)s.Length);
                    // BinaryWriter writes each string with a length prefix followed by its UTF-8
                    // bytes.
                    foreach (XElement e in s) bw.Write(e.Value);
                    break;
                default: throw new InvalidDataException(xml + ": unknown type " + f[1]);
            }
        }
        ++rows;
    }
    bw.Flush();
    string name = Path.GetFileNameWithoutExtension(xml);
    // The bytes are encrypted before saving, and the row count is only printed, never written, so
    // a reader must know how many rows to expect or read until the data ends.
    File.WriteAllBytes(Path.Combine("Resources/Xml", name + ".bytes"), StaticDataTool.FileDes.EncryptData(ms.ToArray()));
    System.Console.WriteLine(name + ": " + rows + " rows");
}
