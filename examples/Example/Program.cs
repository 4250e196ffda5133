using System;
using System.Text;
using LordeVan.Utilities;
using LordeVan.Utilities.JSON;
using LordeVan.Utilities.Polygon;

namespace Example
{
    /// <summary>
    /// Calls a few of the library's jobs as a business program would.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            // ImageMagick's native library must load before libgdiplus (any System.Drawing use).
            ImageMagick.MagickNET.Initialize();

            var json = new JSONutils();
            json.addDictionaryPair("customer", "21");
            json.addDictionaryPair("terms", "Net 30");
            Console.WriteLine("Dictionary as JSON: " + json.DictionaryToJSON());

            ADODB.Recordset aging = new Accounting().ImportQuickbooksARData(
                "Current\n,Invoice,01/15/2026,1001,,STO254 21,,,,100.00\nTotal Current\n" +
                "1 - 30\n,Invoice,12/20/2025,1002,,STO254 21,,,,50.00\nTotal 1 - 30\n");
            aging.MoveFirst();
            Console.WriteLine("Customer " + aging.Fields["custid"].Value + " owes " + aging.Fields["invoices0to30"].Value + " within 30 days");

            string[,] zones = new SpatialUtility().ParseKml(
                "<kml xmlns=\"http://www.opengis.net/kml/2.2\"><Document><Placemark><name>Downtown</name><Polygon><outerBoundaryIs>" +
                "<LinearRing><coordinates>-73.57,45.50,0 -73.55,45.50,0 -73.55,45.52,0</coordinates></LinearRing></outerBoundaryIs></Polygon></Placemark></Document></kml>");
            Console.WriteLine("Zone " + zones[0, 0] + ": " + zones[0, 1]);

            var images = new ImageUtility();
            byte[] png = images.ConvertImageType(Encoding.UTF8.GetBytes(
                "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"30\" height=\"10\"><rect width=\"10\" height=\"10\" fill=\"navy\"/></svg>"), "png");
            Console.WriteLine("SVG as PNG: " + png.Length + " bytes; traced back: " + images.PNGtoSVG(png));

            Console.WriteLine("Test phone number: " + RandomizerUtility.GetRandomPhone());
        }
    }
}
