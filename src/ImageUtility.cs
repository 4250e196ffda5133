namespace LordeVan.Utilities
{
    using ImageMagick;
    using log4net;
    using Microsoft.Win32.SafeHandles;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using System.Text;
    using System.Threading;
    using Color = System.Drawing.Color;
    using Encoder = System.Drawing.Imaging.Encoder;

    /// <summary>
    /// The ImageUtility is collection of utility methods for creating and manipulating images.
    /// </summary>
    [Guid("E4885CDF-0821-41BD-8CE0-E60B33500735")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class ImageUtility : IImageUtility, IDisposable
    {
        /// <summary>
        /// One logger for the type, reached through the Log property in most methods; ConvertTo1Bpp
        /// writes to it directly.
        /// </summary>
        private readonly ILog _log = LogManager.GetLogger(typeof(ImageUtility));

        /// <summary>
        /// Configuration keys read once by the constructor. Each DEF_ string is both the fallback
        /// passed to the config lookup and the text parsed when the configured value is not an
        /// integer.
        /// </summary>
        private const string KEY_MAXRETRIES = "ImageUtilityMaxRetries";
        private const string KEY_RETRYSLEEP = "ImageUtilityRetrySleep";
        private const string DEF_MAXRETRIES = "5";
        private const string DEF_RETRYSLEEP = "250";
        /// <summary>
        /// Public format string for the error logged by ConvertImageType; {0} receives the target
        /// format name with its dots removed, so ".jpg" gives "Unable to convert to jpg format."
        /// </summary>
        public const string EXP_UNABLE_CONVERT_TYPE = "Unable to convert to {0} format.";

        /// <summary>
        /// Number of attempts a retrying method makes. Every retry filter pre-decrements a local
        /// copy, so with 5 the first four qualifying failures are retried and the fifth is
        /// rethrown. A value of 1, 0 or below means the first failure is rethrown.
        /// </summary>
        private int _maxRetries;
        /// <summary>
        /// Pause in milliseconds before each new attempt, taken after GC.Collect has run.
        /// </summary>
        private int _retrySleep;

        public ImageUtility()
		{
            // If the configured text does not parse as an integer, the constant default is parsed
            // instead, so both fields always hold a value. A value that does parse is not
            // range-checked: a configured 0 or negative retry count is kept, and a negative pause
            // is handed to Thread.Sleep as it stands.
            if (!Int32.TryParse(ConfigUtility.getConfigSetting(KEY_MAXRETRIES, DEF_MAXRETRIES), out _maxRetries))
            {
                _maxRetries = Int32.Parse(DEF_MAXRETRIES);
            }

            if (!Int32.TryParse(ConfigUtility.getConfigSetting(KEY_RETRYSLEEP, DEF_RETRYSLEEP), out _retrySleep))
            {
                _retrySleep = Int32.Parse(DEF_RETRYSLEEP);
            }
        }

        #region IDisposable implementation

        #region Fields

        /// <summary>
        /// Wraps IntPtr.Zero with ownsHandle true. Nothing in the class uses the handle except
        /// Dispose(true), which releases it.
        /// </summary>
        private SafeHandle handle = new SafeFileHandle(IntPtr.Zero, true);
        /// <summary>
        /// Set on the first Dispose call so that later calls return at once.
        /// </summary>
        private bool disposed;

        #endregion

        #region Methods

        /// <summary>
        /// Runs the managed cleanup path, then tells the garbage collector not to call a finalizer
        /// for this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the handle only when disposing is true; a call with false just marks the
        /// instance disposed. None of the conversion methods check this flag, so they keep working
        /// after disposal.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                //dispose managed state (managed objects).
                handle.Dispose();
            }

            // Indicate that the instance has been disposed.
            disposed = true;
        }

        #endregion

        #endregion

        /// <summary>
        /// ConvertImage converts a C# format to a VB6 format.
        /// </summary>
        /// <param name="bitmap"></param>
        public Bitmap ConvertImage(Bitmap bitmap, Color color)
        {
            // Flattens the source onto a solid background. The new 24bpp bitmap has no alpha
            // channel, so after Clear(color) every transparent or semi-transparent source pixel is
            // blended with color, and fully transparent pixels become color itself. The source
            // bitmap is only read; the caller owns the returned bitmap and must dispose it.
            Bitmap result = null;
            var retries = _maxRetries;
            var done = false;
            try
            {
                do
                {
                    try
                    {
                        result = new Bitmap(bitmap.Width, bitmap.Height, PixelFormat.Format24bppRgb);

                        using (Graphics g = Graphics.FromImage(result))
                        {
                            g.Clear(color);
                            g.DrawImage(bitmap, Point.Empty);
                            done = true;
                        }
                    }
                    catch (ApplicationException ae) when (ae.Message.ToLowerInvariant().Contains("allocation") && --retries > 0)
                    {
                        // Reached only for an allocation message while budget remains. The message
                        // is lowered with the invariant culture, so "Allocation" also matches. An
                        // ApplicationException without that word fails the first half of the
                        // filter, spends no retry and goes to the general catch below.
                        GC.Collect();
                        Thread.Sleep(_retrySleep);
                    }
                    catch (OutOfMemoryException) when (--retries > 0)
                    {
                        // OutOfMemoryException is not an ApplicationException, so only this filter
                        // decrements for it. Once the decrement reaches 0 the filter is false and
                        // the general catch logs and rethrows it.
                        GC.Collect();
                        Thread.Sleep(_retrySleep);
                    }
                    catch (Exception e)
                    {
                        // Gets every other exception and the failure that exhausts the budget; the
                        // bare throw keeps the original stack.
                        Log.Error("Exception occurred while converting image.", e);
                        throw;
                    }
                } while (!done);
            }
            catch (Exception)
            {
                // Disposes the bitmap from the failing attempt before the exception leaves, so a
                // half-drawn image is never left for the caller.
                result?.Dispose();
                throw;
            }

            return result;
        }

        /// <summary>
        /// Read-only alias of _log.
        /// </summary>
        private ILog Log => _log;

        /// <summary>
        /// SVGtoBMP converts an SVG image to a BMP.
        /// </summary>
        /// <param name="bytImageBytes">Specifies the image bytes for the image.</param>
        /// <returns>Returns the byte array for the converted image.</returns>
        public byte[] SVGtoBMP(byte[] bytImageBytes, bool blnAllowTransparency)
        {
            // Stays null when the SVG library yields no document. In that case the loop sets done
            // without drawing anything, and the method returns null.
            byte[] result = null;
            var retries = _maxRetries;
            var done = false;

            Svg.SvgDocument svgDocument = null;
            try
            {
                // The SVG is parsed once, outside the retry loop. A parse error is therefore
                // logged and rethrown at once and never retried; only the rendering and encoding
                // below are repeated.
                using (Stream memoryStream = new MemoryStream(bytImageBytes))
                {
                    svgDocument = Svg.SvgDocument.Open<Svg.SvgDocument>(memoryStream);
                }
            }
            catch (Exception e)
            {
                Log.Error("Exception occurred while creating SvgDocument while converting SVG to BMP.", e);
                throw;
            }

            do
            {
                try
                {
                    if (svgDocument != null)
                    {
                        using (MemoryStream svgByteStream = new MemoryStream())
                        {
                            // With transparency allowed, the rendered bitmap is written straight
                            // to BMP with no background fill. Otherwise it goes through a PNG
                            // round trip and is composited onto white.
                            if (blnAllowTransparency)
                            {
                                using (Bitmap drawing = svgDocument.Draw())
                                {
                                    drawing.Save(svgByteStream, ImageFormat.Bmp);
                                }
                                result = svgByteStream.ToArray();
                            }
                            else
                            {
                                // The PNG bytes in svgByteStream are decoded into converedImage,
                                // then drawn onto a same-sized bitmap cleared to white, so
                                // transparent SVG areas come out white in the BMP.
                                using (Bitmap drawing = svgDocument.Draw())
                                {
                                    drawing.Save(svgByteStream, ImageFormat.Png);
                                }

                                using (Bitmap converedImage = new Bitmap(svgByteStream))
                                {
                                    using (Bitmap bmp = new Bitmap(converedImage.Width, converedImage.Height))
                                    {
                                        using (Graphics gfx = Graphics.FromImage(bmp))
                                        {
                                            gfx.Clear(Color.White);
                                            gfx.DrawImage(converedImage, 0, 0);

                                            using (MemoryStream bmpStream = new MemoryStream())
                                            {
                                                bmp.Save(bmpStream, ImageFormat.Bmp);
                                                result = bmpStream.ToArray();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Set after a conversion, or after nothing for a null document, so the loop
                    // ends. A retried attempt redraws from the already parsed document instead of
                    // parsing again.
                    done = true;
                }
                catch (ApplicationException ae) when (ae.Message.ToLowerInvariant().Contains("allocation") && --retries > 0)
                {
                    GC.Collect();
                    Thread.Sleep(_retrySleep);
                }
                catch (OutOfMemoryException) when (--retries > 0)
                {
                    GC.Collect();
                    Thread.Sleep(_retrySleep);
                }
                catch (Exception e)
                {
                    Log.Error("Exception occurred while converting SVG to BMP.", e);
                    throw;
                }
            } while (!done);

            return result;
        }

        /// <summary>
        /// SVGtoBMP converts an SVG image to a BMP.
        /// </summary>
        /// <param name="bytImageBytes">Specifies the image bytes for the image.</param>
        /// <returns>Returns the byte array for the converted image.</returns>
		public byte[] SVGtoBMP(byte[] bytImageBytes)
        {
            // Byte overload that keeps transparency, so no white background is painted.
            return SVGtoBMP(bytImageBytes, true);
        }

        /// <summary>
        /// SVGtoBMP converts an SVG image to a BMP.
        /// </summary>
        /// <param name="strImageString">Specifies the image string for the image.</param>
        /// <returns>Returns the byte array for the converted image.</returns>
        public byte[] SVGtoBMP(string strImageString)
        {
            // String overload that keeps transparency.
            return SVGtoBMP(strImageString, true);
        }

        /// <summary>
        /// SVGtoBMP converts an SVG image to a BMP.
        /// </summary>
        /// <param name="strImageString">Specifies the image string for the image.</param>
        /// <returns>Returns the byte array for the converted image.</returns>
        public byte[] SVGtoBMP(string strImageString, bool blnTransparency)
        {
            // The string is taken as SVG markup and encoded as UTF-8 before parsing. A null string
            // throws from GetBytes before anything is logged.
            return SVGtoBMP(UTF8Encoding.UTF8.GetBytes(strImageString), blnTransparency);
        }

        /// <summary>
        /// SVGtoJPG converts an SVG document to a JPG.
        /// </summary>
        /// <param name="bytImageBytes">Specifies the image bytes for the image.</param>
        /// <returns>Returns the byte array for the converted image.</returns>
		public byte[] SVGtoJPG(byte[] bytImageBytes)
        {
            // Same shape as SVGtoBMP without transparency: parse once, retry only the render. The
            // white-backed bitmap is saved as JPEG, and a null document returns null.
            byte[] result = null;
            var retries = _maxRetries;
            var done = false;

            Svg.SvgDocument svgDocument = null;
            try
            {
                using (Stream memoryStream = new MemoryStream(bytImageBytes))
                {
                    svgDocument = Svg.SvgDocument.Open<Svg.SvgDocument>(memoryStream);
                }
            }
            catch (Exception e)
            {
                Log.Error("Exception occurred while creating SvgDocument while converting SVG to JPG.", e);
                throw;
            }

            do
            {
                try
                {
                    if (svgDocument != null)
                    {
                        using (MemoryStream svgByteStream = new MemoryStream())
                        {
                            // The render goes to PNG and is decoded back into a fresh bitmap for
                            // the draw onto white. JPEG stores no alpha, so the white fill decides
                            // how transparent SVG areas look.
                            using (Bitmap drawing = svgDocument.Draw())
                            {
                                drawing.Save(svgByteStream, ImageFormat.Png);
                            }

                            using (Bitmap converedImage = new Bitmap(svgByteStream))
                            {
                                using (Bitmap bmp = new Bitmap(converedImage.Width, converedImage.Height))
                                {
                                    using (Graphics gfx = Graphics.FromImage(bmp))
                                    {
                                        gfx.Clear(Color.White);
                                        gfx.DrawImage(converedImage, 0, 0);

                                        using (MemoryStream jpgStream = new MemoryStream())
                                        {
                                            // Default JPEG encoder settings; no quality parameter
                                            // is passed.
                                            bmp.Save(jpgStream, ImageFormat.Jpeg);
                                            result = jpgStream.ToArray();
                                        }
                                    }
                                }
                            }
                        }
                    }

                    done = true;
                }
                catch (ApplicationException ae) when (ae.Message.ToLowerInvariant().Contains("allocation") && --retries > 0)
                {
                    GC.Collect();
                    Thread.Sleep(_retrySleep);
                }
                catch (OutOfMemoryException) when (--retries > 0)
                {
                    GC.Collect();
                    Thread.Sleep(_retrySleep);
                }
                catch (Exception e)
                {
                    Log.Error("Exception occurred while converting SVG to JPG.", e);
                    throw;
                }
            } while (!done);

            return result;
        }

        /// <summary>
        /// BMPtoJPG converts a BMP image to a JPG.
        /// </summary>
        /// <param name="bytImageBytes">Specifies the image bytes for the image.</param>
        /// <returns>Returns the byte array for the converted image.</returns>
        public byte[] BMPtoJPG(byte[] bytImageBytes)
        {
            byte[] result = null;
            var retries = _maxRetries;
            var done = false;

            do
            {
                try
                {
                    // Input can be any format the GDI+ decoder reads, not only BMP. The bitmap
                    // reads from bmpStream, which stays open until Save has finished inside the
                    // nested usings.
                    using (MemoryStream bmpStream = new MemoryStream(bytImageBytes))
                    {
                        using (Bitmap converedImage = new Bitmap(bmpStream))
                        {
                            using (MemoryStream jpgStream = new MemoryStream())
                            {
                                // Default JPEG encoder settings; no quality parameter is passed.
                                converedImage.Save(jpgStream, ImageFormat.Jpeg);
                                result = jpgStream.ToArray();
                                done = true;
                            }
                        }
                    }
                }
                catch (ApplicationException ae) when (ae.Message.ToLowerInvariant().Contains("allocation") && --retries > 0)
                {
                    GC.Collect();
                    Thread.Sleep(_retrySleep);
                }
                catch (OutOfMemoryException) when (--retries > 0)
                {
                    GC.Collect();
                    Thread.Sleep(_retrySleep);
                }
                catch (Exception e)
                {
                    Log.Error("Exception occurred while converting BMP to JPG.", e);
                    throw;
                }
            } while (!done);

            return result;
        }

        /// <summary>
        /// SVGtoJPG converts an SVG document to a JPG.
        /// </summary>
        /// <param name="strImageString">Specifies the image string for the image.</param>
        /// <returns>Returns the byte array for the converted image.</returns>
        public byte[] SVGtoJPG(string strImageString)
		{
			// The markup is encoded as UTF-8 and handed to the byte overload, which does the
			// parsing and retries.
			return SVGtoJPG(UTF8Encoding.UTF8.GetBytes(strImageString));
		}

        /// <summary>
        /// SVGtoBMP1bpp converts an SVG document to a black and white 1 Bit-per-pixel image, an indexed
        /// image format.
        /// </summary>
        /// <param name="bytImageBytes">Specifies the image bytes for the image.</param>
        /// <returns>Returns the byte array for the converted image.</returns>
        public byte[] SVGtoBMP1bpp(byte[] bytImageBytes)
        {
            byte[] result = null;
            var retries = _maxRetries;
            var done = false;
            
            // Renders the SVG onto white through SVGtoBMP with transparency off. That call has its
            // own parsing, retries and logging, and it sits outside this loop, so its failures are
            // not retried again here. If it returns null, the MemoryStream constructor throws, and
            // the general catch logs and rethrows.
            var svgBytes = SVGtoBMP(bytImageBytes, false);

            do
            {
                try
                {
                    using (MemoryStream bmpStream = new MemoryStream(svgBytes))
                    {
                        using (var originalImage = new Bitmap(bmpStream))
                        {
                            // ConvertTo1Bpp leaves originalImage untouched, so each bitmap is
                            // disposed by its own using. The byte layout of the result comes from
                            // the Bitmap's type converter, not from an explicit ImageFormat.Bmp
                            // save.
                            using (var image1Bpp = ConvertTo1Bpp(originalImage))
                            {
                                //using TypeConverter to convert an image to a byte[] array
                                result = (byte[])TypeDescriptor.GetConverter(image1Bpp).ConvertTo(image1Bpp, typeof(byte[]));
                                done = true;
                            }
                        }
                    }
                }
                catch (ApplicationException ae) when (ae.Message.ToLowerInvariant().Contains("allocation") && --retries > 0)
                {
                    GC.Collect();
                    Thread.Sleep(_retrySleep);
                }
                catch (OutOfMemoryException) when (--retries > 0)
                {
                    GC.Collect();
                    Thread.Sleep(_retrySleep);
                }
                catch (Exception e)
                {
                    Log.Error("Exception occurred while converting SVG to BMP1bpp.", e);
                    throw;
                }
            } while (!done);

            return result;
        }

        /// <summary>
        /// SVGtoBMP1bpp converts an SVG document to a black and white 1 Bit-per-pixel image, an indexed
        /// image format.
        /// </summary>
        /// <param name="strImageString">Specifies the image string for the image.</param>
        /// <returns>Returns the byte array for the converted image.</returns>
        public byte[] SVGtoBMP1bpp(string strImageString)
        {
            // The markup is encoded as UTF-8 and handed to the byte overload.
            return SVGtoBMP1bpp(UTF8Encoding.UTF8.GetBytes(strImageString));
        }

        /// <summary>
        /// ConvertTo1Bpp converts an image to a black and white 1Bpp bitmap. The image passed in is
        /// left as it is and not disposed.
        /// </summary>
        /// <param name="img">Image instance that needs to be resized</param>
        /// <returns>Image instance</returns>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public Bitmap ConvertTo1Bpp(Bitmap img)
        {
            // topBitmap is either the caller's bitmap or a 32bpp copy owned by this method. The
            // reference comparisons with img further down decide whether it may be disposed.
            Bitmap topBitmap = null;
            Bitmap newBitmap = null;

            try
            {
                BitmapData bitmaptData;

                // Pixels are read four bytes at a time. Any other layout, such as a 24bpp input
                // with 3 bytes per pixel, is first redrawn onto a 32bppPArgb surface so the same
                // offsets apply.
                if (img.PixelFormat != PixelFormat.Format32bppPArgb)
                {
                    Bitmap tempImage = null;
                    try
                    {
                        tempImage = new Bitmap(img.Width, img.Height, PixelFormat.Format32bppPArgb);

                        using (var g = Graphics.FromImage(tempImage))
                        {
                            g.DrawImage(img, new Rectangle(0, 0, img.Width, img.Height), 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
                            // new Bitmap(Image) makes an independent copy of tempImage, so the
                            // finally block can dispose the temporary while topBitmap stays alive.
                            topBitmap = new Bitmap(tempImage); // converting to a 32bpp argb bitmap
                        }
                    }
                    finally
                    {
                        tempImage?.Dispose();
                    }
                }
                else
                {
                    // Already in the expected layout. The caller's bitmap is used in place; it is
                    // only locked read-only and never modified.
                    topBitmap = img;
                }

                // Locks in the bitmap's own format. Both possible formats use 32 bits per pixel,
                // stored in memory as B, G, R, A, and the offsets index+2, +1 and +0 rely on that
                // order.
                bitmaptData = topBitmap.LockBits(new Rectangle(0, 0, topBitmap.Width, topBitmap.Height), ImageLockMode.ReadOnly, topBitmap.PixelFormat);

                // Create new image that is blank
                newBitmap = new Bitmap(topBitmap.Width, topBitmap.Height, PixelFormat.Format1bppIndexed);
                {
                    // A new 1bpp bitmap starts with every bit at 0, which is palette index 0,
                    // black in the default two-colour palette. The loop therefore only has to set
                    // bits for light pixels.
                    BitmapData newBitmapData = newBitmap.LockBits(new Rectangle(0, 0, newBitmap.Width, newBitmap.Height), ImageLockMode.ReadWrite, PixelFormat.Format1bppIndexed);

                    for (var y = 0; y < topBitmap.Height; y++)
                    {
                        for (var x = 0; x < topBitmap.Width; x++)
                        {
                            // Byte offset of pixel x in row y, where Stride is the row length in
                            // bytes. For a 10-pixel-wide 32bpp image Stride is 40, so pixel (3,2)
                            // starts at 2*40+12 = 92.
                            var index = (y * bitmaptData.Stride) + (x * 4);

                            try
                            {
                                var red = Marshal.ReadByte(bitmaptData.Scan0, index + 2);
                                var green = Marshal.ReadByte(bitmaptData.Scan0, index + 1);
                                var blue = Marshal.ReadByte(bitmaptData.Scan0, index);

                                var pixelColor = Color.FromArgb(red, green, blue);
                                // GetBrightness is the HSL lightness: (max+min)/2 of the RGB
                                // channels, scaled to 0..1. Alpha is not read.
                                var brightness = pixelColor.GetBrightness();

                                {
                                    // The test is strictly greater than 0.5. Grey (200,200,200)
                                    // gives about 0.78 and turns white, while pure red (255,0,0)
                                    // gives exactly 0.5 and stays black.
                                    if (brightness > 0.5f)
                                    {
                                        SetIndexedPixel(x, y, newBitmapData, true);
                                    }
                                }
                            }
                            catch (AccessViolationException ave)
                            {
                                // A failed read is logged and the pixel stays black; the loop goes
                                // on with the next pixel.
                                _log.Error("ImageUtility - AccessViolationException in ConvertTo1Bpp.", ave);
                            }
                            catch (Exception exPixelize)
                            {
                                _log.Error("ImageUtility - Error in ConvertTo1Bpp method.", exPixelize);
                            }
                        }
                    }
                    // UnlockBits writes the modified bits back into newBitmap, so it has to run
                    // before the bitmap is returned or saved.
                    newBitmap.UnlockBits(newBitmapData);
                }

                topBitmap.UnlockBits(bitmaptData);
                // Only the 32bpp copy made above is disposed here, never the caller's bitmap.
                if (topBitmap != img)
                {
                    topBitmap.Dispose();
                }
            }
            catch (Exception)
            {
                // On failure, the 32bpp copy (if one was made) and the partly built result are
                // released before rethrowing. The caller's bitmap is left alone.
                if (topBitmap != img)
                {
                    topBitmap?.Dispose();
                }
                newBitmap?.Dispose();
                throw;
            }

            // The caller owns the returned 1bpp bitmap and must dispose it.
            return newBitmap;
        }

        /// <summary>
        /// SetIndexedPixel sets an indexed pixel.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="bmpData"></param>
        /// <param name="blnPixel"></param>
        public void SetIndexedPixel(int x, int y, BitmapData bmpData, bool blnPixel)
        {
            // Eight pixels share a byte, so x >> 3 picks the byte within row y. The caller must
            // pass BitmapData locked as Format1bppIndexed with write access.
            var index = y * bmpData.Stride + (x >> 3);
            var p = Marshal.ReadByte(bmpData.Scan0, index);
            // The leftmost pixel of each byte is its most significant bit. For x = 10 the byte is
            // 1 and the mask is 0x80 >> 2 = 0x20.
            var mask = (byte)(0x80 >> (x & 0x7));

            if (blnPixel)
            {
                // Setting the bit selects palette index 1.
                p |= mask;
            }
            else
            {
                // XOR with 0xff inverts the mask, turning 0x20 into 0xDF, so only this pixel's bit
                // is cleared.
                p &= (byte)(mask ^ 0xff);
            }

            // A read-modify-write of one byte, which leaves the seven neighbouring pixels
            // unchanged.
            Marshal.WriteByte(bmpData.Scan0, index, p);
        }

        /// <summary>
        /// GetEncoderInfo gets the Encoder information
        /// </summary>
        /// <param name="mimeType"></param>
        /// <returns></returns>
        public ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            // Scans the installed GDI+ encoders and compares MIME types with ==, so the match is
            // exact and case-sensitive: "image/jpeg" matches, "IMAGE/JPEG" does not. Returns the
            // first match, or null when none matches.
            var j = 0;
            ImageCodecInfo[] encoders;
            encoders = ImageCodecInfo.GetImageEncoders();
            for (j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                {
                    return encoders[j];
                }
            }
            return null;
        }


        /// <summary>
        /// SVGtoJPG1bpp converts an SVG document to a JPG of its black and white 1 Bit-per-pixel image.
        /// </summary>
        /// <param name="bytImageBytes">Specifies the image bytes for the image.</param>
        /// <returns>Returns the byte array for the converted image.</returns>
        public byte[] SVGtoJPG1bpp(byte[] bytImageBytes)
        {
            byte[] result = null;
            var retries = _maxRetries;
            var done = false;

            // White-backed BMP from SVGtoBMP, made outside this loop with that method's own
            // retries and logging.
            var svgBytes = SVGtoBMP(bytImageBytes, false);

            do
            {
                try
                {
                    using (MemoryStream bmpStream = new MemoryStream(svgBytes))
                    {
                        using (Bitmap originalImage = new Bitmap(bmpStream))
                        {
                            using (Bitmap image1Bpp = ConvertTo1Bpp(originalImage))
                            {
                                // Quality 1 is at the low end of the 0 to 100 JPEG scale, giving
                                // the most compressed output. The 1bpp image is handed to the JPEG
                                // encoder found by MIME type.
                                using (EncoderParameters encoderParameters = new EncoderParameters(1))
                                {
                                    //Set the encoder quality
                                    encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, 1L);

                                    //The bitmap is saved to the jpegImageBytes stream with the given codec and encoder parameters
                                    ImageCodecInfo myImageCodecInfo = GetEncoderInfo("image/jpeg");

                                    using (MemoryStream jpegImageBytes = new MemoryStream())
                                    {
                                        image1Bpp.Save(jpegImageBytes, myImageCodecInfo, encoderParameters);
                                        result = jpegImageBytes.ToArray();
                                        done = true;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (ApplicationException ae) when (ae.Message.ToLowerInvariant().Contains("allocation") && --retries > 0)
                {
                    GC.Collect();
                    Thread.Sleep(_retrySleep);
                }
                catch (OutOfMemoryException) when (--retries > 0)
                {
                    GC.Collect();
                    Thread.Sleep(_retrySleep);
                }
                catch (Exception e)
                {
                    Log.Error("Exception occurred while converting SVG to JPG1bpp.", e);
                    throw;
                }
            } while (!done);

            return result;
        }

        /// <summary>
        /// SVGtoJPG1bpp converts an SVG document to a JPG of its black and white 1 Bit-per-pixel image.
        /// </summary>
        /// <param name="strImageString">Specifies the image string for the image.</param>
        /// <returns>Returns the byte array for the converted image.</returns>
        public byte[] SVGtoJPG1bpp(string strImageString)
        {
            // The markup is encoded as UTF-8 and handed to the byte overload.
            return SVGtoJPG1bpp(UTF8Encoding.UTF8.GetBytes(strImageString));
        }

        /// <summary>
        /// resizeImageByteArray resizes an image by 50%.  This functionality is used in the VB6 utilities, so it
        /// must be duplicated for backwards compatability.  However, not sure if is is useful.
        /// </summary>
        /// <param name="myBytes"></param>
        /// <returns></returns>
        private Byte[] resizeImageByteArray(Byte[] myBytes)
        {
            // Starts as the input array, and is replaced only once the thumbnail has been written.
            var newBytes = myBytes;

            using (MemoryStream stream = new MemoryStream(myBytes))
            using (var image = Image.FromStream(stream))
            {
                // Half size with truncation, so 101 x 75 becomes 50 x 37. No abort callback is
                // supplied.
                using (var img = image.GetThumbnailImage((Int32)(image.Width * .5), (Int32)(image.Height * .5), null, IntPtr.Zero))
                {
                    using (var mStream = new MemoryStream())
                    {
                        // Output is GIF whatever the input format, so colours are reduced to GIF's
                        // palette.
                        img.Save(mStream, ImageFormat.Gif);
                        newBytes = mStream.ToArray();
                    }
                }
            }

            return newBytes;
        }

        /// <summary>
        /// PNGtoSVG converts a PNG image to SVG format.
        /// </summary>
        /// <param name="imageBytes"></param>
        /// <exception cref="IndexOutOfRangeException"></exception>
        /// <returns></returns>
        public string PNGtoSVG(Byte[] imageBytes)
        {
            // One tracer instance is created and reused by every attempt.
            CsPotrace.Potrace p = new CsPotrace.Potrace();
            var svg = "";
            var retries = _maxRetries;
            var done = false;

            try
            {
                do
                {
                    try
                    {
                        // Any image GDI+ can decode is accepted, not only PNG.
                        using (MemoryStream stream = new MemoryStream(imageBytes))
                        {
                            using (var image = new Bitmap(stream))
                            {
                                p.Potrace_Trace(image, null);
                                svg = p.getSVG();
                                // break leaves the loop at once after a successful trace, with the
                                // same effect as setting done.
                                done = true; break;
                            }
                        }
                    }
                    catch (ApplicationException ae) when (ae.Message.ToLowerInvariant().Contains("allocation") && --retries > 0)
                    {
                        // Only allocation failures with budget left are retried. Every other
                        // exception, and the last failed attempt, falls through to the outer
                        // catch, which logs it once and rethrows.
                        GC.Collect();
                        Thread.Sleep(_retrySleep);
                    }
                    catch (OutOfMemoryException) when (--retries > 0)
                    {
                        GC.Collect();
                        Thread.Sleep(_retrySleep);
                    }
                } while (!done);
            }
            catch (Exception e)
            {
                Log.Error("Exception occurred while converting image to SVG.", e);
                throw;
            }
            finally
            {
                // Drops the reference to the tracer on success and on failure alike.
                p = null;
            }

            return svg;
        }

        /// <summary>
        /// ByteArrayToBitmap converts the byte array of an image to a .NET bitmap instance.
        /// </summary>
        /// <param name="bytBaseBytes"></param>
        /// <returns></returns>
        public Bitmap ByteArrayToBitmap(Byte[] bytBaseBytes)	
		{
			// The MemoryStream is not disposed, because GDI+ keeps reading from the stream a
			// bitmap was created from, so the stream must live as long as the bitmap. Disposing
			// the returned bitmap is the caller's job.
			var bitmap = new Bitmap(new MemoryStream(bytBaseBytes));
			return bitmap;
		}

        /// <summary>
        /// BitmapToByteArray converts a .NET bitmap instance to a byte array for an image.  The conversion 
        /// is based on a BMP format.
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public Byte[] BitmapToByteArray(Bitmap bitmap)
		{
			byte[] result;

            try
            {
                using (var ms = new MemoryStream())
                {
                    // Always written as BMP, whatever format the bitmap was loaded from.
                    bitmap.Save(ms, ImageFormat.Bmp);
                    result = ms.ToArray();
                }
            }
            catch (Exception)
            {
                throw;
            }

            return result;
		}

        public byte[] ConvertImageType(byte[] bytImageBytes, string formatName, int density = 0, bool antiAlias = false, bool multiplePages = false, bool removeTransparency = false, bool appendVertically = true)
        {
            // Null or empty input, or a null or empty format name, returns null without converting
            // or logging.
            if (bytImageBytes == null || bytImageBytes.Length == 0 || String.IsNullOrEmpty(formatName)) 
            {
                return null;
            }

            byte[] result = null;
            var retries = _maxRetries;
            var done = false;
            do
            {
                try
                {
                    // Read settings are rebuilt on each attempt. Density sets the resolution used
                    // to rasterise vector or page-based input such as PDF or SVG; a value of 0 or
                    // below leaves ImageMagick's default.
                    var settings = new MagickReadSettings();

                    if (density > 0)
                    {
                        settings.Density = new Density(density);
                    }

                    // One flag drives anti-aliasing for both strokes and text.
                    settings.StrokeAntiAlias = antiAlias;
                    settings.TextAntiAlias = antiAlias;

                    // With multiplePages, every frame or page is read into a collection and merged
                    // into one image: stacked top to bottom when appendVertically is true, side by
                    // side otherwise. Without it, a single MagickImage is read.
                    if (multiplePages)
                    {
                        using (ImageMagick.MagickImageCollection image = new ImageMagick.MagickImageCollection())
                        {
                            image.Read(bytImageBytes, settings);
                            if (appendVertically)
                            {
                                using (var output = image.AppendVertically())
                                {
                                    // Removing transparency switches to RGB, drops the alpha
                                    // channel, sets a white background and despeckles to reduce
                                    // noise. The same four steps run in all three branches.
                                    if (removeTransparency)
                                    {
                                        output.ColorSpace = ImageMagick.ColorSpace.RGB;
                                        output.Alpha(AlphaOption.Remove);
                                        output.BackgroundColor = ImageMagick.MagickColors.White;
                                        output.Despeckle();
                                    }

                                    using (MemoryStream stream = new MemoryStream())
                                    {
                                        // The format name is parsed case-insensitively after its
                                        // dots are removed, so ".PNG" becomes "PNG" and maps to
                                        // MagickFormat.Png. A name with no matching member makes
                                        // Enum.Parse throw ArgumentException after decoding has
                                        // already happened; that error is not retried and is
                                        // logged below.
                                        output.Write(stream, (MagickFormat)Enum.Parse(typeof(MagickFormat), formatName.Replace(".", ""), true));
                                        result = stream.ToArray();
                                        done = true;
                                    }
                                }
                            }
                            else
                            {
                                // Same steps as the vertical branch; only the direction of the
                                // append differs.
                                using (var output = image.AppendHorizontally())
                                {
                                    if (removeTransparency)
                                    {
                                        output.ColorSpace = ImageMagick.ColorSpace.RGB;
                                        output.Alpha(AlphaOption.Remove);
                                        output.BackgroundColor = ImageMagick.MagickColors.White;
                                        output.Despeckle();
                                    }

                                    using (MemoryStream stream = new MemoryStream())
                                    {
                                        output.Write(stream, (MagickFormat)Enum.Parse(typeof(MagickFormat), formatName.Replace(".", ""), true));
                                        result = stream.ToArray();
                                        done = true;
                                    }
                                }
                            }
                        }                    
                    }
                    else
                    {
                        // A single image is decoded directly with the same read settings.
                        using (ImageMagick.MagickImage image = new ImageMagick.MagickImage(bytImageBytes, settings)) 
                        {
                            if (removeTransparency)
                            {
                                image.ColorSpace = ImageMagick.ColorSpace.RGB;
                                image.Alpha(AlphaOption.Remove);
                                image.BackgroundColor = ImageMagick.MagickColors.White;
                                image.Despeckle();
                            }

                            using (MemoryStream stream = new MemoryStream())
                            {
                                image.Write(stream, (MagickFormat)Enum.Parse(typeof(MagickFormat), formatName.Replace(".", ""), true));
                                result = stream.ToArray();
                                done = true;
                            }
                        }
                    }
                }
                catch (ApplicationException ae) when (ae.Message.ToLowerInvariant().Contains("allocation") && --retries > 0)
                {
                    GC.Collect();
                    Thread.Sleep(_retrySleep);
                }
                catch (OutOfMemoryException) when (--retries > 0)
                {
                    GC.Collect();
                    Thread.Sleep(_retrySleep);
                }
                catch (Exception e)
                {
                    // Reached for unknown format names, decode errors and allocation failures once
                    // the budget is spent; the message uses the dot-less name.
                    Log.Error(String.Format(EXP_UNABLE_CONVERT_TYPE, formatName.Replace(".", "")), e);
                    throw;
                }
            } while (!done);

            return result;
        }

        public byte[] ConvertImageType(byte[] bytImageBytes, string formatName)
        {
            // Default density, no anti-aliasing, a single image and transparency kept.
            // appendVertically false has no effect here because multiplePages is false.
            return ConvertImageType(bytImageBytes, formatName, 0, false, false, false, false);
        }

        public string ConvertImageType(string imageBase64String, string formatName) 
        {
            // Base64 text in and out: decoded, converted, then encoded again. Invalid Base64
            // throws FormatException from Convert.FromBase64String before any conversion.
            return Convert.ToBase64String(ConvertImageType(Convert.FromBase64String(imageBase64String), formatName));
        }

        public byte[] ConvertImageTypeVB6(ref byte[] bytImageBytes, string formatName)
        {
            // Fixed settings: density 150, anti-aliasing on, all pages stacked vertically, and
            // transparency removed onto white. The ref array is only read and never reassigned.
            return ConvertImageType(bytImageBytes, formatName, 150, true, true, true, true);

        }

        public byte[] WatermarkImage(ref byte[] mainImage, ref byte[] waterMark, int opacity)
        {
            byte[] result;

            // Both inputs are decoded through ByteArrayToBitmap, watermarked, and the result is
            // re-encoded as BMP. All three bitmaps are disposed here; the ref arrays are only
            // read.
            using (var mainBitmap = ByteArrayToBitmap(mainImage))
            using (var waterMarkBitmap = ByteArrayToBitmap(waterMark))
            using (var wmResult = WatermarkImage(mainBitmap, waterMarkBitmap, opacity))
            {
                result = BitmapToByteArray(wmResult);
            }

            return result;
        }

        /// <summary>
        /// WatermarkImage puts a watermark on an image.
        /// </summary>
        /// <param name="mainImage"></param>
        /// <param name="waterMark"></param>
        /// <param name="opacity"></param>
        /// <returns></returns>
        public Bitmap WatermarkImage(Bitmap mainImage, Bitmap waterMark, int opacity)
        {
            // Builds a new image the size of mainImage, with the watermark tiled behind it. The
            // caller owns the returned bitmap, and neither input is modified.
            Bitmap result = null;
            var retries = _maxRetries;
            var done = false;
            do
            {
                try
                {
                    using (ImageAttributes imageAttributes = new ImageAttributes())
                    {
                        using (ImageAttributes imageAttributesOverlay = new ImageAttributes())
                        {
                            ColorMatrix cmSet = new ColorMatrix();
                            // Matrix33 scales the alpha channel, with opacity given as a
                            // percentage, so 40 gives 0.4 and watermark pixels keep 40% of their
                            // alpha. Dividing by a float keeps 40 from truncating to 0.
                            cmSet.Matrix33 = opacity / (float)100;
                            imageAttributes.SetColorMatrix(cmSet, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                            // These attributes go to the texture brush, which repeats the
                            // watermark tile across the whole fill area.
                            imageAttributes.SetWrapMode(System.Drawing.Drawing2D.WrapMode.Tile);

                            //Ignore White and make it transparent
                            imageAttributesOverlay.SetColorKey(Color.White, Color.White);

                            // The full watermark is used as the single texture tile.
                            Rectangle rectangleWaterMarkSize = new Rectangle(0, 0, waterMark.Width, waterMark.Height);
                            Rectangle rectangleMainImageSize = new Rectangle(0, 0, mainImage.Width, mainImage.Height);

                            // bmpResult is a working surface; it is disposed once ConvertImage has
                            // copied it.
                            using (Bitmap bmpResult = new Bitmap(mainImage.Width, mainImage.Height))
                            {
                                using (Graphics gfxResult = Graphics.FromImage(bmpResult))
                                {
                                    using (TextureBrush tbWatermark = new TextureBrush(waterMark, rectangleWaterMarkSize, imageAttributes))
                                    {
                                        // Order matters. The tiled watermark is painted first,
                                        // then the main image over it with pure white keyed out,
                                        // so the watermark shows only through the main image's
                                        // pure-white and transparent pixels.
                                        gfxResult.FillRectangle(tbWatermark, 0, 0, mainImage.Width, mainImage.Height);
                                        gfxResult.DrawImage(mainImage, rectangleMainImageSize, 0, 0, mainImage.Width, mainImage.Height, GraphicsUnit.Pixel, imageAttributesOverlay);
                                    }
                                }
                                // Flattens onto white into a new 24bpp bitmap. ConvertImage runs
                                // its own retry loop inside this one.
                                result = ConvertImage(bmpResult, Color.White);
                                done = true;
                            }
                        }
                    }
                }
                catch (ApplicationException ae) when (ae.Message.ToLowerInvariant().Contains("allocation") && --retries > 0)
                {
                    GC.Collect();
                    Thread.Sleep(_retrySleep);
                }
                catch (OutOfMemoryException) when (--retries > 0)
                {
                    GC.Collect();
                    Thread.Sleep(_retrySleep);
                }
                catch (Exception)
                {
                    // Disposes the result only if ConvertImage had already returned one. Errors
                    // here are rethrown without logging.
                    result?.Dispose();
                    throw;
                }
            } while (!done);

            return result;
        }

        /// <summary>
        /// Compress the image
        /// </summary>
        /// <param name="maxImageSizeInBytes"></param>
        /// <param name="arrImageBytes"></param>
        /// <param name="compress"></param>
        /// <param name="resize"></param>
        /// <returns></returns>
        public void compressImage(int maxImageSizeInBytes, ref byte[] arrImageBytes,
                                  bool compress, bool resize, int decrementVal)
		{
			#region Compress the image

			// Sized one byte over the limit so the loop body runs at least once.
			byte[] bytImageOut = new byte[maxImageSizeInBytes+1];
			ImageCodecInfo[] info = ImageCodecInfo.GetImageEncoders();
            // Starts at 100 and serves as the JPEG quality; with resize it is also the scale
            // percentage for the same pass.
            int nQuality = 100;
            int cTry = 0;

			// First throws InvalidOperationException when no JPEG encoder is installed.
			var encoder = info.First(codec => codec.MimeType == "image/jpeg");

			using (EncoderParameters encoderParameters = new EncoderParameters())
			{
				// Stops as soon as an output fits, or when nQuality is no longer positive. The
				// last output is kept either way, even if it is still over the limit.
				while (bytImageOut.Length > maxImageSizeInBytes && nQuality > 0)
				{
					cTry++;

					// Each pass decodes the original arrImageBytes again, so the scaling and
					// quality apply to the source image, never to the previous attempt's output.
					using (MemoryStream memStream = new MemoryStream(arrImageBytes, 0, arrImageBytes.Length))
					{
						memStream.Seek(0, SeekOrigin.Begin);

						using (Image img = Image.FromStream(memStream))
						{
							if (resize)
							{
								// With resize, quality 80 also means 80% of the width and height,
								// and the scaled image is encoded at that same quality.
								using (Image newImg = ScaleByPercent(img, nQuality))
								{
									encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, nQuality);

									using (var outStream = new MemoryStream())
									{
										// Without compress, the default JPEG settings are used, so
										// only the resize step can shrink the output from one pass
										// to the next.
										if (compress)
										{
											newImg.Save(outStream, encoder, encoderParameters);
										}
										else
										{
											newImg.Save(outStream, ImageFormat.Jpeg);
										}

										bytImageOut = new byte[outStream.Length];
										outStream.Seek(0, SeekOrigin.Begin);
										outStream.Read(bytImageOut, 0, (int)outStream.Length);
									}

                                    // Step rule: subtract decrementVal while the result stays
                                    // positive, then a tenth of it, at least 1. With decrementVal
                                    // 20 the sequence is 100, 80, 60, 40, 20, then 18, 16 and so
                                    // on down to 2, then 0, which ends the loop.
                                    if ((nQuality - decrementVal) > 0)
                                    {
                                        nQuality -= decrementVal;
                                    }
                                    else 
                                    {
                                        nQuality -= Math.Max(1, (int)(decrementVal * .1));
                                    }

								}
							}
							else
							{
								encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, nQuality);
								
								using (var outStream = new MemoryStream())
								{
									if (compress)
									{
										img.Save(outStream, encoder, encoderParameters);
									}
									else
									{
										img.Save(outStream, ImageFormat.Jpeg);
									}

									bytImageOut = new byte[outStream.Length];
									
									outStream.Seek(0, SeekOrigin.Begin);
									
									outStream.Read(bytImageOut, 0, (int)outStream.Length);
								}

                                // Same step rule as the resize branch.
                                if ((nQuality - decrementVal) > 0)
                                {
                                    nQuality -= decrementVal;
                                }
                                else
                                {
                                    nQuality -= Math.Max(1, (int)(decrementVal * .1));
                                }
                            }
						}
					}
                }

			    // The caller's array is replaced by the last output, which is always JPEG.
			    arrImageBytes = bytImageOut;
            }

            #endregion
        }

        public void compressImageWithFormat(int maxImageSizeInBytes, ref byte[] arrImageBytes,
                                            bool compress, bool resize, int decrementVal, string imageFormatName)
        {
            #region Compress the image

            // Same loop and step rule as compressImage, but the output format comes from
            // GetImageFormat, so a name containing "png" produces PNG bytes.
            byte[] bytImageOut = new byte[maxImageSizeInBytes + 1];
            ImageCodecInfo[] info = ImageCodecInfo.GetImageEncoders();
            int nQuality = 100;
            int cTry = 0;
            var imageFormat = GetImageFormat(imageFormatName);

            // Matched by format GUID, and null when no codec in the list has that ID.
            ImageCodecInfo encoder = GetEncoder(imageFormat);

            using (EncoderParameters encoderParameters = new EncoderParameters())
            {
                // This first parameter is replaced with the current nQuality on every pass before
                // anything is saved.
                encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, 100L); // Set to best quality
                while (bytImageOut.Length > maxImageSizeInBytes && nQuality > 0)
                {
                    cTry++;

                    using (MemoryStream memStream = new MemoryStream(arrImageBytes, 0, arrImageBytes.Length))
                    {
                        memStream.Seek(0, SeekOrigin.Begin);

                        using (Image img = Image.FromStream(memStream))
                        {
                            if (resize)
                            {
                                using (Image newImg = ScaleByPercent(img, nQuality))
                                {
                                    encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, nQuality);

                                    using (var outStream = new MemoryStream())
                                    {
                                        if (compress)
                                        {
                                            newImg.Save(outStream, encoder, encoderParameters);
                                        }
                                        else
                                        {
                                            // Without compress, the image is saved in the chosen
                                            // format with default settings.
                                            newImg.Save(outStream, imageFormat);
                                        }

                                        bytImageOut = new byte[outStream.Length];
                                        outStream.Seek(0, SeekOrigin.Begin);
                                        outStream.Read(bytImageOut, 0, (int)outStream.Length);
                                    }

                                    if ((nQuality - decrementVal) > 0)
                                    {
                                        nQuality -= decrementVal;
                                    }
                                    else
                                    {
                                        nQuality -= Math.Max(1, (int)(decrementVal * .1));
                                    }

                                }
                            }
                            else
                            {
                                encoderParameters.Param[0] = new EncoderParameter(Encoder.Quality, nQuality);

                                using (var outStream = new MemoryStream())
                                {
                                    if (compress)
                                    {
                                        img.Save(outStream, encoder, encoderParameters);
                                    }
                                    else
                                    {
                                        // Same format choice as the resize branch, without
                                        // scaling.
                                        img.Save(outStream, imageFormat);
                                    }

                                    bytImageOut = new byte[outStream.Length];

                                    outStream.Seek(0, SeekOrigin.Begin);

                                    outStream.Read(bytImageOut, 0, (int)outStream.Length);
                                }

                                if ((nQuality - decrementVal) > 0)
                                {
                                    nQuality -= decrementVal;
                                }
                                else
                                {
                                    nQuality -= Math.Max(1, (int)(decrementVal * .1));
                                }
                            }
                        }
                    }
                }

                // The caller's array is replaced by the last output, in the chosen format.
                arrImageBytes = bytImageOut;
            }

            #endregion
        }

        private ImageFormat GetImageFormat(string name)
        {
            // Case-insensitive substring match, tested in a fixed order where the first hit wins.
            // "image.tiff" gives Tiff, "bmp.png" gives Bmp because BMP is tested first, and "jpeg"
            // matches nothing and falls to the Jpeg default. A null, empty or whitespace name also
            // yields Jpeg.
            ImageFormat result = ImageFormat.Jpeg;

            if (!String.IsNullOrWhiteSpace(name))
            {
                if (name.IndexOf("BMP", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = ImageFormat.Bmp;
                }
                else if (name.IndexOf("GIF", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = ImageFormat.Gif;
                }
                else if (name.IndexOf("JPG", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = ImageFormat.Jpeg;
                }
                else if (name.IndexOf("PNG", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = ImageFormat.Png;
                }
                else if (name.IndexOf("TIF", StringComparison.OrdinalIgnoreCase) > -1)
                {
                    result = ImageFormat.Tiff;
                }
            }

            return result;
        }

        private ImageCodecInfo GetEncoder(ImageFormat format)
        {
            // Linear scan of the codecs from GetImageDecoders, comparing each FormatID with the
            // format's Guid. Returns the first match, or null.
            ImageCodecInfo[] codecs = ImageCodecInfo.GetImageDecoders();
            foreach (ImageCodecInfo codec in codecs)
            {
                if (codec.FormatID == format.Guid)
                {
                    return codec;
                }
            }
            return null;
        }

        /// <summary>
        /// Scales the image by a given percentage
        /// </summary>
        /// <param name="imgPhoto"></param>
        /// <param name="Percent"></param>
        /// <returns></returns>
        private Image ScaleByPercent(System.Drawing.Image imgPhoto, int Percent)
        {
            // Percent 50 on an 801 x 600 image gives 400 x 300, because the float product is
            // truncated.
            float nPercent = ((float)Percent / 100);

            int sourceWidth = imgPhoto.Width;
            int sourceHeight = imgPhoto.Height;
            int sourceX = 0;
            int sourceY = 0;
            int destX = 0;
            int destY = 0;

            int destWidth = (int)(sourceWidth * nPercent);
            // If truncation gives a width or height of 0, as with 1% of a 60-pixel side, the
            // Bitmap constructor throws ArgumentException, which is not retried and propagates.
            int destHeight = (int)(sourceHeight * nPercent);
            var retries = _maxRetries;
            var done = false;
            Bitmap bmPhoto = null;

            do
            {
                try
                {
                    bmPhoto = new Bitmap(destWidth, destHeight, PixelFormat.Format24bppRgb);
                    // Copying the source DPI keeps the physical size proportional: a half-size
                    // image at the same DPI prints half as large.
                    bmPhoto.SetResolution(imgPhoto.HorizontalResolution, imgPhoto.VerticalResolution);

                    using (Graphics grPhoto = Graphics.FromImage(bmPhoto))
                    {
                        // Bicubic interpolation for the downscale; the whole source rectangle is
                        // mapped onto the whole destination.
                        grPhoto.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;

                        grPhoto.DrawImage(imgPhoto,
                            new Rectangle(destX, destY, destWidth, destHeight),
                            new Rectangle(sourceX, sourceY, sourceWidth, sourceHeight),
                            GraphicsUnit.Pixel);
                        done = true;
                    }
                }
                catch (ApplicationException ae) when (ae.Message.ToLowerInvariant().Contains("allocation") && --retries > 0)
                {
                    GC.Collect();
                    Thread.Sleep(_retrySleep);
                }
                catch (OutOfMemoryException) when (--retries > 0)
                {
                    GC.Collect();
                    Thread.Sleep(_retrySleep);
                }
                catch (Exception)
                {
                    // A bitmap from the failing attempt is disposed before rethrowing. The caller
                    // owns the returned bitmap.
                    bmPhoto?.Dispose();
                    throw;
                }
            } while (!done);

            return bmPhoto;
        }

        public void pushPdfToRDPClient(ref byte[] pdfBytes)
        {
            // The PDF travels as Base64 text encoded as UTF-16LE. Every 3 input bytes become 4
            // characters and 8 bytes on the channel, so 300 bytes of PDF are sent as 800 bytes.
            var base64String = System.Convert.ToBase64String(pdfBytes);

            var byteMessage = System.Text.Encoding.Unicode.GetBytes(base64String);

            // IntPtr.Zero and -1 select the current server and the current session. The channel is
            // named "PDF", so the client side has to use the same name.
            var hChannel = WtsApi32.WTSVirtualChannelOpen(IntPtr.Zero, -1, "PDF");

            var bytesWritten = 0;

            // One write call sends the whole message. The call fills bytesWritten, but nothing
            // reads it afterwards.
            WtsApi32.WTSVirtualChannelWrite(hChannel, byteMessage, byteMessage.Length, ref bytesWritten);

            // The channel is closed straight after the single write.
            WtsApi32.WTSVirtualChannelClose(hChannel);
        }

        public void pushFileToRDPClient(ref byte[] fileBytes, string fileName, bool autoSaveAndLaunch)
        {
            // Header byte: 1 when autoSaveAndLaunch is true, 0 when false.
            var boolArray = new byte[] { System.Convert.ToByte(autoSaveAndLaunch) };

            // File name as UTF-16LE, two bytes per character.
            var fileNameArray = System.Text.Encoding.Unicode.GetBytes(fileName);

            //set fixed size of 100bytes
            Array.Resize(ref fileNameArray, 100);

            // Payload layout before Base64: byte 0 is the flag, bytes 1 to 100 hold the name
            // (padded with zeros, or cut after 50 characters), and the file bytes follow. "a.txt"
            // fills 10 name bytes plus 90 zeros.
            var phraseString = System.Convert.ToBase64String(Combine(Combine(boolArray, fileNameArray), fileBytes));

            // As on the PDF path, the Base64 text goes out as UTF-16LE, so the message is twice
            // the length of the text.
            var byteMessage = System.Text.Encoding.Unicode.GetBytes(phraseString);

            // Channel named "FILE" on the current server and session; it is opened and closed
            // around one write.
            var hChannel = WtsApi32.WTSVirtualChannelOpen(IntPtr.Zero, -1, "FILE");

            var bytesWritten = 0;

            WtsApi32.WTSVirtualChannelWrite(hChannel, byteMessage, byteMessage.Length, ref bytesWritten);

            WtsApi32.WTSVirtualChannelClose(hChannel);
        }

        public static byte[] Combine(byte[] first, byte[] second)
        {
            // Builds a new array of the combined length with first followed by second; neither
            // input is changed. A null argument throws when its Length is read.
            var newByte = new byte[first.Length + second.Length];
            Buffer.BlockCopy(first, 0, newByte, 0, first.Length);
            Buffer.BlockCopy(second, 0, newByte, first.Length, second.Length);
            return newByte;
        }

        /// <summary>
        /// ByteArrayToImage converts a byte array to an image.
        /// </summary>
        /// <param name="imageBytes">Image bytes</param>
        /// <returns>image</returns>
        public static Image ByteArrayToImage(byte[] imageBytes)
        {
            // The stream is not disposed here because a GDI+ image read from a stream needs that
            // stream for as long as the image is in use.
            MemoryStream ms = new MemoryStream(imageBytes);
            // The caller must dispose the returned image; the stream is left for the garbage
            // collector.
            Image returnImage = Image.FromStream(ms);
            return returnImage;
        }
    }
}
