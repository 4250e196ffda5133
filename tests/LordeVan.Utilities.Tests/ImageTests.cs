/*
 * Exercises ImageUtility on images built in memory, decoding each result with System.Drawing or
 * Magick.NET to check its size, format and pixel colours. Covered are SVG rendering to BMP, JPG
 * and one-bit forms, round trips between bitmaps and bytes, and format changes through
 * ImageMagick. Also covered are tracing a PNG into SVG paths, watermarking, and compressing under
 * a byte limit. The static constructor loads Magick.NET before any test touches System.Drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using ImageMagick;
using Xunit;

namespace LordeVan.Utilities.Tests
{
    public class ImageTests
    {
        // A red and a grey band on the left half; the right half is transparent.
        private const string Svg = "<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"40\" height=\"20\">" +
                                   "<rect x=\"0\" y=\"0\" width=\"10\" height=\"20\" fill=\"#ff0000\"/>" +
                                   "<rect x=\"10\" y=\"0\" width=\"10\" height=\"20\" fill=\"#404040\"/></svg>";

        private readonly ImageUtility _images = new ImageUtility();

        static ImageTests()
        {
            // ImageMagick's native library must load before libgdiplus, or the process aborts.
            MagickNET.Initialize();
        }

        /// <summary>
        /// The stream is left open because a GDI+ Bitmap built from a stream needs it for the
        /// image's whole life.
        /// </summary>
        private static Bitmap Decode(byte[] bytes)
        {
            return new Bitmap(new MemoryStream(bytes));
        }

        /// <summary>
        /// A new Bitmap defaults to 32-bit ARGB and starts fully transparent, so anything draw
        /// leaves untouched stays transparent.
        /// </summary>
        private static byte[] Png(int width, int height, Action<Graphics> draw)
        {
            using (var bitmap = new Bitmap(width, height))
            using (var g = Graphics.FromImage(bitmap))
            using (var stream = new MemoryStream())
            {
                draw(g);
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }

        [Fact]
        public void SvgBecomesBmpOrJpgWithTransparencyMadeWhite()
        {
            // With false, the transparent right half must come out white, while pixel 5,10 sits in
            // the red band.
            using (Bitmap flat = Decode(_images.SVGtoBMP(Svg, false)))
            {
                Assert.Equal(new Size(40, 20), flat.Size);
                Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), flat.GetPixel(5, 10).ToArgb());
                Assert.Equal(Color.White.ToArgb(), flat.GetPixel(30, 10).ToArgb());
            }
            // The byte overload is expected to keep the transparent half rather than whitening it.
            byte[] bmp = _images.SVGtoBMP(Encoding.UTF8.GetBytes(Svg));
            // Bytes 2 to 5 of a BMP header hold the file size, so this checks that the header
            // matches the array length.
            Assert.Equal(bmp.Length, BitConverter.ToInt32(bmp, 2));
            using (Bitmap kept = Decode(bmp))
            {
                Assert.Equal(new Size(40, 20), kept.Size);
                Assert.NotEqual(Color.White.ToArgb(), kept.GetPixel(30, 10).ToArgb());
            }
            byte[] jpg = _images.SVGtoJPG(Svg);
            // Every JPEG starts with the SOI marker FF D8.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, new[] { jpg[0], jpg[1] });
            using (Bitmap decoded = Decode(jpg))
            {
                // JPEG is lossy, so the whitened half is checked by brightness instead of an exact
                // colour.
                Assert.True(decoded.GetPixel(30, 10).GetBrightness() > 0.95f);
            }
            // Cut-off markup must make the conversion throw.
            Assert.ThrowsAny<Exception>(() => _images.SVGtoBMP("<svg"));
        }

        [Fact]
        public void OneBitImagesHoldOnlyBlackAndWhite()
        {
            // Both the red band and the dark grey band must turn black, while the transparent half
            // must turn white.
            using (Bitmap bmp = Decode(_images.SVGtoBMP1bpp(Svg)))
            {
                for (int x = 0; x < bmp.Width; x++)
                {
                    for (int y = 0; y < bmp.Height; y++)
                    {
                        int argb = bmp.GetPixel(x, y).ToArgb();
                        Assert.True(argb == Color.Black.ToArgb() || argb == Color.White.ToArgb(), "pixel " + x + "," + y);
                    }
                }
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(5, 10).ToArgb());
                Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel(15, 10).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bmp.GetPixel(30, 10).ToArgb());
            }
            using (Bitmap jpg = Decode(_images.SVGtoJPG1bpp(Encoding.UTF8.GetBytes(Svg))))
            {
                Assert.Equal(ImageFormat.Jpeg, jpg.RawFormat);
                // After JPEG compression the one-bit picture is only checked against brightness
                // thresholds.
                Assert.True(jpg.GetPixel(5, 10).GetBrightness() < 0.3f);
                Assert.True(jpg.GetPixel(35, 10).GetBrightness() > 0.7f);
            }
            using (var source = new Bitmap(4, 4))
            using (Bitmap oneBit = _images.ConvertTo1Bpp(source))
            {
                Assert.Equal(PixelFormat.Format1bppIndexed, oneBit.PixelFormat);
                // The source bitmap must still be usable after conversion.
                Assert.Equal(4, source.Width);
            }
        }

        [Fact]
        public void BitmapsAndBytesConvertBothWays()
        {
            byte[] bmpBytes = _images.SVGtoBMP(Svg, false);
            byte[] jpg = _images.BMPtoJPG(bmpBytes);
            Assert.Equal(ImageFormat.Jpeg, ImageUtility.ByteArrayToImage(jpg).RawFormat);

            using (Bitmap bitmap = _images.ByteArrayToBitmap(bmpBytes))
            using (Bitmap copy = _images.ByteArrayToBitmap(_images.BitmapToByteArray(bitmap)))
            {
                // Pixel 5,10 must survive a round trip from Bitmap to bytes and back unchanged.
                Assert.Equal(bitmap.GetPixel(5, 10), copy.GetPixel(5, 10));
            }
            // A new bitmap is all transparent, so ConvertImage must fill it with the given blue.
            using (var transparent = new Bitmap(3, 3))
            using (Bitmap filled = _images.ConvertImage(transparent, Color.Blue))
            {
                Assert.Equal(Color.Blue.ToArgb(), filled.GetPixel(1, 1).ToArgb());
            }
            Assert.Equal("image/jpeg", _images.GetEncoderInfo("image/jpeg").MimeType);
            // An unknown MIME type gives null rather than throwing.
            Assert.Null(_images.GetEncoderInfo("image/none"));
        }

        [Fact]
        public void ImageTypesConvertThroughImageMagick()
        {
            // Green fills the left half and the right half is left transparent.
            byte[] png = Png(10, 10, g => g.FillRectangle(Brushes.Green, 0, 0, 5, 10));

            byte[] gif = _images.ConvertImageType(png, ".gif");
            Assert.Equal("GIF8", Encoding.ASCII.GetString(gif, 0, 4));
            // A GIF starts with the GIF8 signature and ends with the trailer byte 0x3B.
            Assert.Equal(0x3B, gif[gif.Length - 1]);
            // The string overload takes and returns base64, and the target format is given as BMP,
            // in capitals and without a dot.
            string base64 = _images.ConvertImageType(Convert.ToBase64String(png), "BMP");
            Assert.Equal("BM", Encoding.ASCII.GetString(Convert.FromBase64String(base64), 0, 2));

            // The VB6 form must flatten transparency onto white, so pixel 8,5 in the transparent
            // half must read nearly pure red channel, as white does.
            byte[] jpg = _images.ConvertImageTypeVB6(ref png, "jpg");
            using (var flattened = new MagickImage(jpg))
            {
                Assert.Equal(MagickFormat.Jpeg, flattened.Format);
                Assert.True(flattened.GetPixels().GetPixel(8, 5).ToColor().R > 240);
            }

            byte[] twoPages;
            // Two 10 by 6 pages are used so that the way pages are joined shows in the output
            // size.
            using (var pages = new MagickImageCollection { new MagickImage(MagickColors.Red, 10, 6), new MagickImage(MagickColors.Blue, 10, 6) })
            {
                twoPages = pages.ToByteArray(MagickFormat.Tiff);
            }
            // The last argument picks the layout: true stacks the pages into 10 by 12, false sets
            // them side by side as 20 by 6.
            using (var stacked = new MagickImage(_images.ConvertImageType(twoPages, "png", 0, false, true, false, true)))
            using (var sideBySide = new MagickImage(_images.ConvertImageType(twoPages, "png", 0, false, true, false, false)))
            {
                Assert.Equal(new uint[] { 10, 12 }, new[] { stacked.Width, stacked.Height });
                Assert.Equal(new uint[] { 20, 6 }, new[] { sideBySide.Width, sideBySide.Height });
            }
            byte[] svg = Encoding.ASCII.GetBytes("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"30\" height=\"20\"><rect width=\"30\" height=\"20\"/></svg>");
            using (var plain = new MagickImage(_images.ConvertImageType(svg, "png")))
            using (var dense = new MagickImage(_images.ConvertImageType(svg, "png", 192)))
            {
                // Density 192 must give twice the width and height that the default density gives.
                Assert.Equal(new[] { plain.Width * 2, plain.Height * 2 }, new[] { dense.Width, dense.Height });
            }

            // Empty input and an empty format both give null, but an unknown format name throws
            // ArgumentException.
            Assert.Null(_images.ConvertImageType(new byte[0], "png"));
            Assert.Null(_images.ConvertImageType(png, ""));
            Assert.Throws<ArgumentException>(() => _images.ConvertImageType(png, "nosuchformat"));
        }

        [Fact]
        public void PngIsTracedIntoSvgPaths()
        {
            byte[] png = Png(8, 6, g =>
            {
                g.Clear(Color.White);
                // The black rectangle covers x 2 to 5 and y 1 to 3, so its traced outline is M2 1
                // L5 1 L5 3 L2 3 Z.
                g.FillRectangle(Brushes.Black, 2, 1, 3, 2);
            });

            string svg = _images.PNGtoSVG(png);

            Assert.Contains("width=\"8\" height=\"6\"", svg);
            Assert.Contains("d=\"M2 1 L5 1 L5 3 L2 3 Z\"", svg);
        }

        [Fact]
        public void WatermarkShowsThroughTheWhiteOfTheImage()
        {
            // The left quarter is black and the rest white, so the watermark can only show on the
            // white part.
            byte[] main = Png(20, 10, g =>
            {
                g.Clear(Color.White);
                g.FillRectangle(Brushes.Black, 0, 0, 5, 10);
            });
            byte[] mark = Png(4, 4, g => g.Clear(Color.Red));

            using (Bitmap marked = Decode(_images.WatermarkImage(ref main, ref mark, 100)))
            {
                Assert.Equal(new Size(20, 10), marked.Size);
                Assert.Equal(Color.Black.ToArgb(), marked.GetPixel(2, 5).ToArgb());
                // At opacity 100, white pixel 15,5 must become the mark's red while black pixel
                // 2,5 stays black.
                Assert.Equal(Color.Red.ToArgb(), marked.GetPixel(15, 5).ToArgb());
            }
            // The Bitmap overload at opacity 50 must still tint the white area red and leave the
            // black area alone.
            using (Bitmap faint = _images.WatermarkImage(_images.ByteArrayToBitmap(main), _images.ByteArrayToBitmap(mark), 50))
            {
                // libgdiplus does not apply the opacity to a texture brush, so only the tint is checked.
                Color c = faint.GetPixel(15, 5);
                Assert.True(c.R > 200 && c.B < 160, c.ToString());
                Assert.Equal(Color.Black.ToArgb(), faint.GetPixel(2, 5).ToArgb());
            }
        }

        [Fact]
        public void CompressionBringsAnImageUnderTheLimit()
        {
            // A fixed seed keeps the noise the same on every run. The 2000 random 3 by 3 squares
            // make the PNG compress poorly, so it starts over the limits.
            var random = new Random(7);
            byte[] noisy = Png(120, 120, g =>
            {
                for (int i = 0; i < 2000; i++)
                {
                    g.FillRectangle(new SolidBrush(Color.FromArgb(random.Next(256), random.Next(256), random.Next(256))), random.Next(120), random.Next(120), 3, 3);
                }
            });
            byte[] jpeg = noisy;
            byte[] png = noisy;

            // The JPEG call must fit 6000 bytes and give a JPEG. The call given image.png must fit
            // 20000 bytes and stay a PNG.
            _images.compressImage(6000, ref jpeg, true, true, 20);
            _images.compressImageWithFormat(20000, ref png, false, true, 20, "image.png");

            Assert.InRange(jpeg.Length, 1, 6000);
            Assert.Equal(ImageFormat.Jpeg, ImageUtility.ByteArrayToImage(jpeg).RawFormat);
            Assert.InRange(png.Length, 1, 20000);
            Assert.Equal(ImageFormat.Png, ImageUtility.ByteArrayToImage(png).RawFormat);
        }
    }
}
