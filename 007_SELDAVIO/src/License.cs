/*
 * Represents a license record that is read from and written to an XML file and protected by an
 * HMAC-SHA1 over its fields. Save writes each field as an element under seldavioLicense,
 * recomputes HMAC from the current field values and appends it last. Load reads the same elements
 * back and throws when the recomputed HMAC differs from the stored one. Both directions share
 * generateHMAC, so the field order and separators there decide whether a file verifies. A license
 * with an empty LicenseNumber counts as a dummy, which is what Load returns when the file is
 * absent and defaults are allowed.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Seldavio.Toolbox.WorkInProgress;

namespace Seldavio;

[Remove("Det finns inga referenser till denna fil. Bara förvillande att ha den kvar")]
[RefactorNote("namespace matchar inte sökvägen till denna fil")]
public class License
{
    public string LicenseNumber = "";
    public string LicenseeCompany = "";
    public string LicenseeAddress = "";
    public string SerialNumbers = "";
    public int NumNetworkUsers;
    public string HMAC = "";
    /// <summary>
    /// Three states: null means the file had no onlyNonCommercial element, while true and false
    /// each add a different suffix to the hashed text.
    /// </summary>
    public bool? OnlyNonCommercial = false;


    /// <summary>
    /// True for a freshly constructed instance, so Load returns a dummy whenever it skips reading a
    /// file.
    /// </summary>
    public bool IsDummyLicense => LicenseNumber == "";


    private int HMAC32 => int.Parse(HMAC.Substring(0, 8), NumberStyles.HexNumber);


    /// <summary>
    /// BitConverter yields pairs like "AB-CD"; removing the dashes leaves 40 uppercase hex
    /// characters for the 20-byte SHA-1 digest.
    /// </summary>
    public static string CalculateSHA1(string text, Encoding enc)
    {
        var buffer = enc.GetBytes(text);
        var cryptoTransformSha1 = new SHA1CryptoServiceProvider();
        return BitConverter.ToString(cryptoTransformSha1.ComputeHash(buffer)).Replace("-", "");
    }


    /// <summary>
    /// Key and message both go through ASCIIEncoding, which turns any non-ASCII character into '?',
    /// so two company names differing only in such characters produce the same HMAC.
    /// </summary>
    public static string CalculateHMAC(string key, string message)
    {
        Encoding encoding = new ASCIIEncoding();
        var hmac = new HMACSHA1(encoding.GetBytes(key));
        var hash = encoding.GetBytes(message);
        return ByteToString(hmac.ComputeHash(hash));
    }


    /// <summary>
    /// Two uppercase hex digits per byte, built by repeated concatenation; for example {0x0A, 0xFF}
    /// gives "0AFF".
    /// </summary>
    public static string ByteToString(byte[] buff)
    {
        return buff.Aggregate("", (current, t) => current + t.ToString("X2"));
    }


    /// <summary>
    /// Serial numbers are stored comma-separated; with SerialNumbers "12, 34" and input 34 the
    /// parts are "12" and " 34", and trimming makes the second match. An empty SerialNumbers yields
    /// one empty part, which no number matches.
    /// </summary>
    public bool LicenseNumberIsApproved(int serialNumber)
    {
        var serial = serialNumber.ToString();
        var serialNumbersParts = SerialNumbers.Split(',');
        return serialNumbersParts.Any(t => serial == t.Trim());
    }
    
    /// <summary>
    /// Each text field is trimmed and joined with '|'; for example "A1", "Co", "St", "5", 3 and
    /// true give "A1|Co|St|5|3|OnlyNonCommercial". When OnlyNonCommercial is null no suffix is
    /// added.
    /// </summary>
    private string generateHMAC()
    {
        var toBeHashed = LicenseNumber.Trim() + "|"
                                              + LicenseeCompany.Trim() + "|"
                                              + LicenseeAddress.Trim() + "|"
                                              + SerialNumbers.Trim() + "|"
                                              + NumNetworkUsers;

        if (OnlyNonCommercial != null)
        {
            if (OnlyNonCommercial.Value)
                toBeHashed += "|OnlyNonCommercial";
            else
                toBeHashed += "|AnyUse";
        }

        return CalculateHMAC("LICENSE_HMAC_KEY_PLACEHOLDER", toBeHashed);
    }


    public static License Load(string filename, bool useDefaultSettingsIfFileNotExistant)
    {
        var license = new License();
        // With defaults disallowed the file is read even if absent, so doc.Load throws instead of
        // a dummy being returned.
        if (File.Exists(filename) || !useDefaultSettingsIfFileNotExistant)
        {
            var doc = new XmlDocument();
            doc.Load(filename);

            // A missing required element makes the cast result null and the InnerText access
            // throw; a non-numeric numNetworkUsers makes int.Parse throw.
            license.LicenseNumber = ((XmlElement)doc.SelectSingleNode("/seldavioLicense/licenseNumber")!).InnerText;
            license.LicenseeCompany = ((XmlElement)doc.SelectSingleNode("/seldavioLicense/licenseeCompany")!).InnerText;
            license.LicenseeAddress = ((XmlElement)doc.SelectSingleNode("/seldavioLicense/licenseeAddress")!).InnerText;
            license.SerialNumbers = ((XmlElement)doc.SelectSingleNode("/seldavioLicense/serialNumbers")!).InnerText;
            license.NumNetworkUsers = int.Parse(((XmlElement)doc.SelectSingleNode("/seldavioLicense/numNetworkUsers")!).InnerText);
            // An absent element maps to null, keeping the hash without a suffix; any text other
            // than exactly "true" maps to false.
            if (doc.SelectSingleNode("/seldavioLicense/onlyNonCommercial") == null)
                license.OnlyNonCommercial = null;
            else
                license.OnlyNonCommercial = ((XmlElement)doc.SelectSingleNode("/seldavioLicense/onlyNonCommercial")!).InnerText == "true";
            license.HMAC = ((XmlElement)doc.SelectSingleNode("/seldavioLicense/hmac")!).InnerText;

            // Exact string comparison against uppercase hex, so a stored HMAC in lowercase does
            // not verify.
            if (license.generateHMAC() != license.HMAC)
                throw new Exception("Incorrect license file");
        }

        return license;
    }


    public void Save(string filename)
    {
        var doc = new XmlDocument();

        XmlNode docNode = doc.CreateXmlDeclaration("1.0", "UTF-8", null);
        doc.AppendChild(docNode);

        var seldavioLicenseElement = doc.CreateElement("seldavioLicense");
        doc.AppendChild(seldavioLicenseElement);

        var licenseNumberElement = doc.CreateElement("licenseNumber");
        licenseNumberElement.InnerText = LicenseNumber;
        seldavioLicenseElement.AppendChild(licenseNumberElement);

        var licenseeCompanyElement = doc.CreateElement("licenseeCompany");
        licenseeCompanyElement.InnerText = LicenseeCompany;
        seldavioLicenseElement.AppendChild(licenseeCompanyElement);

        var licenseeAddressElement = doc.CreateElement("licenseeAddress");
        licenseeAddressElement.InnerText = LicenseeAddress;
        seldavioLicenseElement.AppendChild(licenseeAddressElement);

        var serialNumbersElement = doc.CreateElement("serialNumbers");
        serialNumbersElement.InnerText = SerialNumbers;
        seldavioLicenseElement.AppendChild(serialNumbersElement);

        var numNetworkUsersElement = doc.CreateElement("numNetworkUsers");
        numNetworkUsersElement.InnerText = NumNetworkUsers.ToString();
        seldavioLicenseElement.AppendChild(numNetworkUsersElement);

        // Written in every file, with "true" only when the flag holds a true value.
        var onlyNonCommercialElement = doc.CreateElement("onlyNonCommercial");
        if (OnlyNonCommercial != null && OnlyNonCommercial.Value)
            onlyNonCommercialElement.InnerText = "true";
        else
            onlyNonCommercialElement.InnerText = "false";
        seldavioLicenseElement.AppendChild(onlyNonCommercialElement);

        // Computed from the fields as they are now and kept on this instance, so HMAC matches what
        // is written.
        HMAC = generateHMAC();

        var hmacElement = doc.CreateElement("hmac");
        hmacElement.InnerText = HMAC;
        seldavioLicenseElement.AppendChild(hmacElement);

        doc.Save(filename);
    }
}
