using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace LordeVan.Utilities
{
    [ComVisible(true)]
    [Guid("9B4E7C21-3D58-4A6F-8E02-71C5D9A4B3E6")]
    internal interface IImageUtility
    {
        Bitmap ConvertImage(Bitmap bitmap, Color color);

        byte[] SVGtoBMP(byte[] bytImageBytes, bool blnAllowTransparency);

        byte[] SVGtoBMP(byte[] bytImageBytes);

        byte[] SVGtoBMP(string strImageString);

        byte[] SVGtoBMP(string strImageString, bool blnTransparency);

        byte[] SVGtoJPG(byte[] bytImageBytes);

        byte[] BMPtoJPG(byte[] bytImageBytes);

        byte[] SVGtoJPG(string strImageString);

        byte[] SVGtoBMP1bpp(byte[] bytImageBytes);

        byte[] SVGtoBMP1bpp(string strImageString);

        Bitmap ConvertTo1Bpp(Bitmap img);

        void SetIndexedPixel(int x, int y, BitmapData bmpData, bool blnPixel);

        ImageCodecInfo GetEncoderInfo(string mimeType);

        byte[] SVGtoJPG1bpp(byte[] bytImageBytes);

        byte[] SVGtoJPG1bpp(string strImageString);

        string PNGtoSVG(byte[] imageBytes);

        Bitmap ByteArrayToBitmap(byte[] bytBaseBytes);

        byte[] BitmapToByteArray(Bitmap bitmap);

        byte[] ConvertImageType(byte[] bytImageBytes, string formatName, int density = 0, bool antiAlias = false, bool multiplePages = false, bool removeTransparency = false, bool appendVertically = true);

        byte[] ConvertImageType(byte[] bytImageBytes, string formatName);

        string ConvertImageType(string imageBase64String, string formatName);

        byte[] ConvertImageTypeVB6(ref byte[] bytImageBytes, string formatName);

        byte[] WatermarkImage(ref byte[] mainImage, ref byte[] waterMark, int opacity);

        Bitmap WatermarkImage(Bitmap mainImage, Bitmap waterMark, int opacity);

        void compressImage(int maxImageSizeInBytes, ref byte[] arrImageBytes, bool compress, bool resize, int decrementVal);

        void compressImageWithFormat(int maxImageSizeInBytes, ref byte[] arrImageBytes, bool compress, bool resize, int decrementVal, string imageFormatName);

        void pushPdfToRDPClient(ref byte[] pdfBytes);

        void pushFileToRDPClient(ref byte[] fileBytes, string fileName, bool autoSaveAndLaunch);
    }
}
