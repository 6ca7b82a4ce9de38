/*
 * Loads a color theme once and keeps it alive across scene changes. Start fills built-in defaults,
 * then either overrides them from themes.xml in the data folder or, when that file is missing,
 * writes the defaults out as a new file. The background color is pushed to the main camera at
 * start and again after every level load. Other code reads colors and team names through the
 * getters: team ids start at 1, player color ids start at 0.
 */
using UnityEngine;
using System.IO;
using System.Xml;

public class Themes : MonoBehaviour
{
    private string path;

    private Color backgroundColor;
    private Color bulletColor;
    private Color[] teamColors = new Color[2];
    private string[] teamNames = new string[2];
    private Color[] playerColors = new Color[8];

    void Start()
    {
        // Static for all scenes
        DontDestroyOnLoad(gameObject);

        // Defaults must be set before reading, because ReadTheme keeps each default whose element
        // is absent, and CreateTheme serializes whatever these fields hold.
        InitColors();

        path = Application.dataPath + "/themes.xml";

        if (File.Exists(path))
        {
            ReadTheme();
        }
        else
        {
            CreateTheme();
        }

        Camera.main.backgroundColor = backgroundColor;
    }

    /// <summary>
    /// Each scene brings its own main camera, so the color is reapplied after every load.
    /// </summary>
    void OnLevelWasLoaded(int i)
    {
        Camera.main.backgroundColor = backgroundColor;
    }

    private void InitColors()
    {
        backgroundColor = hexToColor("#877e76");

        bulletColor = new Color(1, 1, 1);

        teamColors[0] = new Color(1, 0.32941176470588235f, 0.17254901960784313f);
        teamNames[0] = "Red";
        teamColors[1] = new Color(0.1803921568627451f, 0.611764705882353f, 1);
        teamNames[1] = "Blue";

        playerColors[0] = hexToColor("#a9ee81");
        playerColors[1] = hexToColor("#66a54e");
        playerColors[2] = hexToColor("#4ac9f2");
        playerColors[3] = hexToColor("#488eff");
        playerColors[4] = hexToColor("#b47fcf");
        playerColors[5] = hexToColor("#e868a2");
        playerColors[6] = hexToColor("#ff5f5e");
        playerColors[7] = hexToColor("#ffa960");
    }

    private void ReadTheme()
    {
        XmlDocument doc = new XmlDocument();
        // A null resolver stops the loader from fetching external DTDs or entities referenced by
        // the file.
        doc.XmlResolver = null;
        doc.Load(path);

        // The file must contain a themes/show element with a theme attribute naming the id to use.
        XmlNode showNode = doc.SelectSingleNode("themes/show");
        string id = showNode.Attributes["theme"].Value;

        // Matches any element in the document whose id attribute equals the chosen theme id, not
        // only theme elements.
        XmlNode node = doc.SelectSingleNode("//*[@id='" + id + "']");

        // The null-conditional chain passes null when the theme or a child element is missing, so
        // SetColor keeps the current default.
        backgroundColor = SetColor(backgroundColor, node?["Background"]?.InnerText);
        bulletColor = SetColor(bulletColor, node?["Bullet"]?.InnerText);

        teamColors[0] = SetColor(teamColors[0], node?["Team1"]?.InnerText);
        teamNames[0] = SetString(teamNames[0], node?["Team1"]?.Attributes["name"]?.Value);

        teamColors[1] = SetColor(teamColors[1], node?["Team2"]?.InnerText);
        teamNames[1] = SetString(teamNames[1], node?["Team2"]?.Attributes["name"]?.Value);

        // Player elements are numbered from 1 while the array is 0-based, so Player1 fills index
        // 0.
        for (int i = 0; i < playerColors.Length; i++) {
            playerColors[i] = SetColor(playerColors[i], node?["Player" + (i + 1)]?.InnerText);
        }
    }

    /// <summary>
    /// Returns the parsed color only when text is present; a malformed value throws from
    /// hexToColor.
    /// </summary>
    private Color SetColor(Color color, string hex) {
        if (hex != null) {
            color = hexToColor(hex);
        }
        return color;
    }

    private string SetString(string str, string value) {
        if (value != null) {
            str = value;
        }
        return str;
    }

    /// <summary>
    /// Writes a themes.xml file whose show element selects theme 1, holding the current in-memory
    /// colors as hex text.
    /// </summary>
    public void CreateTheme()
    {
        XmlWriterSettings settings = new XmlWriterSettings();
        settings.CloseOutput = true;
        settings.Indent = true;
        settings.IndentChars = "\t";

        XmlWriter writer = XmlWriter.Create(path, settings);

        try
        {
            writer.WriteStartDocument();
            writer.WriteStartElement("themes");

            writer.WriteStartElement("show");
            writer.WriteAttributeString("theme", "1");
            writer.WriteEndElement();

            writer.WriteStartElement("theme");
            writer.WriteAttributeString("id", "1");

            writer.WriteStartElement("Background");
            writer.WriteValue(colorToHex(backgroundColor));
            writer.WriteEndElement();

            writer.WriteStartElement("Bullet");
            writer.WriteValue(colorToHex(bulletColor));
            writer.WriteEndElement();    

            writer.WriteStartElement("Team1");
            writer.WriteAttributeString("name", "Red");
            writer.WriteValue(colorToHex(teamColors[0]));
            writer.WriteEndElement();

            writer.WriteStartElement("Team2");
            writer.WriteAttributeString("name", "Blue");
            writer.WriteValue(colorToHex(teamColors[1]));
            writer.WriteEndElement();
            for (int i = 0; i < playerColors.Length; i++) 
            {            
                writer.WriteStartElement("Player" + (i + 1));
                writer.WriteValue(colorToHex(playerColors[i]));
                writer.WriteEndElement();
            }  

            writer.WriteEndElement();
        }
        catch (System.Exception e)
        {
            Debug.LogError(e.ToString());
        }

        // Runs outside the try, so whatever was written before an exception is still flushed and
        // the file is closed.
        writer.Flush();
        writer.Close();
    }

    public Color GetBackgroundColor()
    {
        return backgroundColor;
    }

    public Color GetPlayerColor(int colorId)
    {
        return playerColors[colorId];
    }

    public Color GetTeamColor(int teamId)
    {
        // Team ids are 1-based: teamId 1 reads index 0, and 0 or 3 throws
        // IndexOutOfRangeException.
        return teamColors[teamId - 1];
    }

    public string GetTeamName(int teamId)
    {
        return teamNames[teamId - 1];
    }

    public Color GetBulletColor()
    {
        return bulletColor;
    }

    /// <summary>
    /// Color converts implicitly to Color32, mapping each 0 to 1 channel onto a 0 to 255 byte;
    /// alpha is dropped, so white gives "#FFFFFF".
    /// </summary>
    public static string colorToHex(Color32 color)
    {
        return "#" + color.r.ToString("X2") + color.g.ToString("X2") + color.b.ToString("X2");
    }

    /// <summary>
    /// Accepts six or eight hex digits, with an optional leading "#" or "0x"; fewer than six digits
    /// make Substring throw.
    /// </summary>
    public static Color hexToColor(string hex)
    {
        hex = hex.Replace("0x", string.Empty);
        hex = hex.Replace("#", string.Empty);
    
        byte a = 255;
        byte r = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
        // Only an eight-digit string carries alpha, so "#FFFFFF80" gives alpha 128 and six digits
        // stay fully opaque.
        if(hex.Length == 8){
            a = byte.Parse(hex.Substring(6,2), System.Globalization.NumberStyles.HexNumber);
        }
        return new Color32(r,g,b,a);
    }
}
