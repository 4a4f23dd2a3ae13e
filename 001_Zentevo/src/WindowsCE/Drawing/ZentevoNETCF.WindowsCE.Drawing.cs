/*
 * Turns an icon handle into the bytes of an .ico file holding one 8-bit image, and draws a simple
 * progress bar. GetIcon renders the icon, plus any overlay icons, into an 8-bit DIB section for
 * the colour image and a 1-bit DIB section for the mask, then writes an icon directory, a bitmap
 * header, the stock default palette and both pixel arrays to a memory stream. The entry's size
 * field is written as a placeholder and filled in at the end, once every part has been counted.
 * GDI objects are released after the try block whether or not it succeeded, and any failure yields
 * null.
 */
using System;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;
using Zentevo.WindowsCE.Runtime;


namespace Zentevo.WindowsCE.Drawing
{
  public sealed class HICON2Icon
  {

    // Constructors /////////////////////////////////////////////////////////

    private HICON2Icon()
    {
    }


    // Public static methods ////////////////////////////////////////////////

    // DIB => Device Independent Bitmap
    public static byte[] GetIcon(IntPtr iconHandle, bool large, IntPtr[] iconHandlesCombine)
    {
      bool error= false;
      IntPtr bmDib= IntPtr.Zero;
      IntPtr bmDibMask= IntPtr.Zero;
      IntPtr hDC= IntPtr.Zero;
      IntPtr hScreenDC= IntPtr.Zero;

      MemoryStream ms= new MemoryStream();
      BinaryWriter bw= new BinaryWriter(ms);

      try
      {
        hScreenDC= NativeMethods.GetDeviceContext(IntPtr.Zero);

        // Only square 32- or 16-pixel icons are produced.
        int iconWidth= (large ? 32 : 16);
        int iconHeight= (large ? 32 : 16);

        NativeMethods.BitmapInfoHeader bmInfoHeader= new NativeMethods.BitmapInfoHeader();
        bmInfoHeader.Size= (uint) Marshal.SizeOf(typeof(NativeMethods.BitmapInfoHeader));
        bmInfoHeader.Width= iconWidth;
        bmInfoHeader.Height= iconHeight;
        // Planes and bit count share one 32-bit field: 1 plane in the low 16 bits and 8 bits per
        // pixel in the high 16 bits.
        bmInfoHeader.PlanesAndBitCount= (8 << 16) | 1;
        bmInfoHeader.Compression= 0;
        // Rows are padded to 4-byte multiples: for 32 pixels at 8 bits, (256 + 31) & ~31 = 256
        // bits = 32 bytes, times 32 rows = 1024 bytes; for 16 pixels it is 16 bytes times 16 rows
        // = 256.
        bmInfoHeader.ImageSize= (uint) (((iconWidth * 8 + 31) & ~31) >> 3) * (uint) iconHeight;
        bmInfoHeader.HorizontalPixelsPerMeter= 2834; // (2835 = 72 dpi)
        bmInfoHeader.VerticalPixelsPerMeter= 2834; // (2835 = 72 dpi)
        bmInfoHeader.ColorIndexesActuallyUsed= 0;
        bmInfoHeader.ImportantColorIndexes= 0;

        IntPtr dibBits;

        bmDib= NativeMethods.CreateDibSection(hScreenDC, bmInfoHeader, NativeMethods.PaletteUsage.PaletteColors,
                                                  out dibBits, IntPtr.Zero, 0);
        hDC= NativeMethods.CreateCompatibleDeviceContext(hScreenDC);
        IntPtr oldDibits= NativeMethods.SelectObject(hDC, bmDib);
        // The base icon is drawn with the image-only flag, and the overlays below are drawn
        // normally on top of it, in array order.
        NativeMethods.DrawIconEx(hDC, 0, 0, iconHandle, 0, 0, 0, 0, NativeMethods.DrawIconFlags.Image);

        if (iconHandlesCombine != null)
          foreach (IntPtr hIconCombine in iconHandlesCombine)
            NativeMethods.DrawIconEx(hDC, 0, 0, hIconCombine, 0, 0, 0, 0, NativeMethods.DrawIconFlags.Normal);

        // The previous object goes back into the memory DC, so hDC no longer holds bmDib when both
        // are deleted at the end.
        NativeMethods.SelectObject(hDC, oldDibits);

        bw.Write((short) 0x0000);       //idReserved   (MUST be 0)
        bw.Write((short) 0x0001);       //idType       (1 = ICON, 2 = CURSOR)
        bw.Write((short) 1);			      //idCount      (number of images)
        bw.Write((byte) iconWidth);     // bWidth        (Image width)
        bw.Write((byte) iconHeight);    // bHeight        (Image height)
        bw.Write((byte) 0);             // bColourCount   (Number of colours in image (0 if >=8bpp))
        bw.Write((byte) 0);             // bReserved      (Reserved)

        bw.Write((ushort) 1);           // wPlanes        (Color Planes)
        bw.Write((ushort) 8);			      // wBitCount      (Bits per pixel)

        // After the 6-byte directory header and the first 8 bytes of the entry, the position is
        // 14; the size field is written there and the image offset after it.
        int iconDataOffset= (int) ms.Position;

        int bytesInResource= Marshal.SizeOf(typeof(NativeMethods.BitmapInfoHeader));
        bw.Write(0x00000000);          // dwBytesInRes    (How many bytes in this resource?
        // The image starts right after the 16-byte entry, at 14 + 8 = 22.
        bw.Write(iconDataOffset + 8); //              (WHERE IS THIS IMAGE)

        // copy palette
        int[] paletteEntries= new int[256];
        IntPtr paletteHandle= NativeMethods.GetStockObject(NativeMethods.StockObject.DefaultPalette);
        // ColorIndexesActuallyUsed takes the returned count, so the header, the palette loop and
        // the size total all use the same number of entries, four bytes each.
        bmInfoHeader.ColorIndexesActuallyUsed= NativeMethods.GetPaletteEntries(paletteHandle, 0, 256, paletteEntries);
        bytesInResource +=  (int) bmInfoHeader.ColorIndexesActuallyUsed*4;

        // Save DIB image data 
        bw.Write(bmInfoHeader.Size);
        bw.Write(bmInfoHeader.Width); // cx (icon width)
        // 2*height is used since the icon has to store the height of the mask as well.
        bw.Write(bmInfoHeader.Height*2); // cy (icon height, including 'shadow' AND mask)
        bw.Write(bmInfoHeader.PlanesAndBitCount);
        bw.Write(bmInfoHeader.Compression);
        bw.Write(bmInfoHeader.ImageSize);
        bw.Write(bmInfoHeader.HorizontalPixelsPerMeter);
        bw.Write(bmInfoHeader.VerticalPixelsPerMeter);
        bw.Write(bmInfoHeader.ColorIndexesActuallyUsed);
        bw.Write(bmInfoHeader.ImportantColorIndexes);

        for (int i = 0; i < bmInfoHeader.ColorIndexesActuallyUsed; i++)
        {
          // Each palette entry is written as bits 16-23, 8-15 and 0-7 of the returned value,
          // followed by a zero byte.
          bw.Write((byte) ((paletteEntries[i] >> 16) & 0xff /*0x00ff0000*/));
          bw.Write((byte) ((paletteEntries[i] >> 8) & 0xff /*0x0000ff00*/));
          bw.Write((byte) (paletteEntries[i] & 0xff /*0x000000ff*/ ));
          bw.Write((byte) 0);
        }

        // Save DIB XOR bitmap
        byte[] bitmapBytes = new byte[bmInfoHeader.ImageSize];
        // The colour pixels are copied straight from the DIB section's memory after drawing.
        Marshal.Copy(dibBits, bitmapBytes, 0, (int) bmInfoHeader.ImageSize);
        bw.Write(bitmapBytes);
        bytesInResource += (int) bmInfoHeader.ImageSize;

        // Save DIB AND bitmap
        // Mono icon file, one bit per pixel, for transparency
        bmInfoHeader.PlanesAndBitCount= (1 << 16) | 1;
        // The mask reuses the header at 1 bit per pixel: (32 + 31) & ~31 = 32 bits = 4 bytes per
        // row, so 128 bytes for 32 rows, and 64 bytes for 16 rows, since a 16-pixel row still pads
        // to 4 bytes.
        bmInfoHeader.ImageSize = (uint) (((iconWidth + 31) & ~31) >> 3) * (uint) iconHeight;

        // dibBits now points at the mask's memory, which the copy below reads.
        bmDibMask= NativeMethods.CreateDibSection(hScreenDC, bmInfoHeader, NativeMethods.PaletteUsage.PaletteColors,
                                                  out dibBits, IntPtr.Zero, 0);

        oldDibits= NativeMethods.SelectObject(hDC, bmDibMask);
        NativeMethods.DrawIconEx(hDC, 0, 0, iconHandle, 0, 0, 0, 0, NativeMethods.DrawIconFlags.Mask);

        if (iconHandlesCombine != null)
          foreach (IntPtr hIconCombine in iconHandlesCombine)
            NativeMethods.DrawIconEx(hDC, 0, 0, hIconCombine, 0, 0, 0, 0, NativeMethods.DrawIconFlags.Normal);

        NativeMethods.SelectObject(hDC, oldDibits);
        bitmapBytes = new byte[bmInfoHeader.ImageSize]; // AND bitmap is 1 BPP
        Marshal.Copy(dibBits, bitmapBytes, 0, (int) bmInfoHeader.ImageSize);
        bw.Write(bitmapBytes);
        bytesInResource += (int) bmInfoHeader.ImageSize;

        // Seek back to the placeholder and write the total: the header size, plus the palette,
        // plus the colour and mask pixels.
        bw.BaseStream.Position= iconDataOffset;
        bw.Write(bytesInResource);
      }
      catch
      {
        // Any exception, whether from the native calls or from writing, ends up here; the cleanup
        // below still runs and the method then returns null.
        error= true;
      }

      // Each handle is released only if it was obtained, so a failure partway through frees just
      // the objects that exist.
      if (bmDib!=IntPtr.Zero)
        NativeMethods.DeleteObject(bmDib);

      if (bmDibMask!=IntPtr.Zero)
        NativeMethods.DeleteObject(bmDibMask);

      if (hDC!=IntPtr.Zero)
        NativeMethods.DeleteDeviceContext(hDC);
      
      if (hScreenDC!=IntPtr.Zero)
        NativeMethods.ReleaseDeviceContext(IntPtr.Zero, hScreenDC);

      if (error)
        return null;

      return ms.ToArray();
    }
  }


  public sealed class SimpleGraphics
  {

    // Constructors /////////////////////////////////////////////////////////

    private SimpleGraphics()
    {
    }


    // Public static methods ////////////////////////////////////////////////

    public static void DrawProgressBar(Graphics graphics, Pen borderPen, Brush foregroundBrush, Brush backgroundBrush, Rectangle rc, int percent)
    {
      graphics.DrawRectangle(borderPen, rc);
      graphics.FillRectangle(backgroundBrush, rc.Left + 1, rc.Top + 1, rc.Width - 1, rc.Height - 1);

      // The bar sits two pixels inside the border: e.g. a rectangle 103 wide gives a maxWidth of
      // 100, so 50 percent fills 50 pixels; values at or below 0 draw no bar, and values of 100 or
      // more fill maxWidth.
      int maxWidth= rc.Width - 3;
      int barWidth= maxWidth * percent / 100;
      if (percent <= 0)
        barWidth= 0;

      if (percent >= 100)
        barWidth= maxWidth;

      if (barWidth > 0)
        graphics.FillRectangle(foregroundBrush, rc.Left + 2, rc.Top + 2, barWidth, rc.Height - 3);
    }
  }
}
