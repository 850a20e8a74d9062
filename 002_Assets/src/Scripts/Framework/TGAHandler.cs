/*
 * Reads and writes TGA files by mapping the fixed header onto a packed struct with marshalling.
 * Load reads the header from the start of the byte array and copies every remaining byte into
 * pixels. Save builds a header with only size, depth, type and descriptor set, prepends it to the
 * given bytes and writes the file. Pixel bytes are copied as they are, with no RLE or colour-map
 * decoding.
 */
using System.IO;
using System;
using System.Runtime.InteropServices;

namespace BriteVel
{
    /// <summary>
    /// http://answers.unity3d.com/questions/423933/import-32-bit-tga-image-files-with-alpha-channel.html
    /// </summary>
    public class TGAHandler
    {
        /// <summary>
        /// Pack = 1 removes padding, so the struct is exactly the 18-byte TGA header:
        /// 1+1+1+2+2+1+2+2+2+2+1+1.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TGAHeader
        {
            public Byte idLength;
            public Byte colorMapType;
            public Byte dataType;
            public Int16 colourMapOrigin;
            public Int16 colourMapLength;
            public Byte colourMapDepth;
            public Int16 xOrigin;
            public Int16 yOrigin;
            public Int16 width;
            public Int16 height;
            public Byte bitsPerPixel;
            public Byte imageDescriptor;
        }

        public struct TGA
        {
            public TGAHeader header;
            public byte[] pixels;

            public TGA(TGAHeader header, byte[] pixels)
            {
                this.header = header;
                this.pixels = pixels;
            }
        }

        public static TGA Load(string tgaFilePath)
        {
            var fileTga = File.ReadAllBytes(tgaFilePath);
            return Load(fileTga);
        }

        public static TGA Load(byte[] fileTga)
        {
            TGAHeader tga = GetObject<TGAHeader>(fileTga, 0);
            // Header size is the marshalled struct size (18), so any image ID or colour map after
            // the header ends up in pixels.
            int headerSize = GetBytes(tga).Length;
            // Example: a 1,042-byte file gives 1,024 pixel bytes.
            var pixels = new byte[fileTga.Length - headerSize];

            Array.Copy(fileTga, headerSize, pixels, 0, pixels.Length);

            return new TGA(tga, pixels);
        }

        /// <param name="dataType">
        /// None = 0,
        /// ColorMapped = 1,
        /// RGB = 2,
        /// RLE = 10,
        /// CompressedColorMapped = 11,
        /// CompressedRGB = 12
        /// </param>
        public static void Save(string path, int width, int heigth, byte bits, byte dataType, byte[] colours)
        {
            TGAHeader header = new TGAHeader();
            header.bitsPerPixel = bits;
            // Width and height are truncated to Int16, so values above 32767 do not survive.
            header.width = (Int16)width;
            header.height = (Int16)heigth;
            header.dataType = dataType;
            // In TGA the low four descriptor bits give alpha bits per pixel, so 8 declares an
            // 8-bit alpha channel; the origin bits stay zero.
            header.imageDescriptor = 8;

            var headerBytes = GetBytes(header);

            // The file is the 18 header bytes followed directly by the colour bytes.
            var tgaByteArray = new byte[headerBytes.Length + colours.Length];
            Array.Copy(headerBytes, tgaByteArray, headerBytes.Length);
            Array.Copy(colours, 0, tgaByteArray, headerBytes.Length, colours.Length);

            File.WriteAllBytes(path, tgaByteArray);
        }


        private static byte[] GetBytes(object structObj)
        {
            // Marshal.SizeOf uses the sequential, packed layout, so a TGAHeader measures 18 bytes.
            int size = Marshal.SizeOf(structObj);

            byte[] bytes = new byte[size];

            IntPtr ptr = Marshal.AllocHGlobal(size);

            Marshal.StructureToPtr(structObj, ptr, true);

            Marshal.Copy(ptr, bytes, 0, size);

            // Frees the unmanaged buffer once its bytes are copied out.
            Marshal.FreeHGlobal(ptr);

            return bytes;
        }

        private static T GetObject<T>(byte[] byteArray, int offset) where T : struct
        {
            // Pinning keeps the array's address fixed while PtrToStructure reads from it; fields
            // are read in host byte order.
            GCHandle handle = GCHandle.Alloc(byteArray, GCHandleType.Pinned);

            T header = (T)Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typeof(T));

            handle.Free();

            return header;
        }
    }
}
