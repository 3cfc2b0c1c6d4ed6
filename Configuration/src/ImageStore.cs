/*
 * Keeps a byte array as Base64 text in a file handled by StoreInDataDir.
 */
using System;
using BrandingNS;

namespace Configuration
{
    public class ImageStore
    {
        private readonly StoreInDataDir storeInDataDir;

        public ImageStore(StoreInDataDir storeInDataDir)
        {
            this.storeInDataDir = storeInDataDir;
        }

        public byte[] Read()
        {
            byte[] imageBuffer = new byte[0];
            string text = storeInDataDir.ReadString();
            // A missing or empty file yields a zero-length array rather than null.
            if (!string.IsNullOrEmpty(text))
            {
                imageBuffer = Convert.FromBase64String(text);
            }
            return imageBuffer;
        }

        public bool Write(byte[] imageBuffer)
        {
            string text = string.Empty;
            // An empty buffer becomes an empty string, which StoreInDataDir treats as a request to
            // delete the file.
            if (imageBuffer.Length > 0)
            {
                text = Convert.ToBase64String(imageBuffer);
            }
            return storeInDataDir.WriteString(text);
        }
    }
}
