using System;

namespace Meldemex.Core.AppCommon
{
    /// <summary>
    /// One released byte array waiting in MemoryHelper's pool.
    /// </summary>
    public class ReusableBitmapBufferItem : IDisposable
    {
        public ReusableBitmapBufferItem(byte[] bitmapBuffer, string pointerAddress)
        {
            BitmapBuffer = bitmapBuffer;
            Length = bitmapBuffer.Length;
            PointerAddress = pointerAddress;
            AddedOn = DateTime.Now;
        }

        public byte[] BitmapBuffer { get; private set; }

        public int Length { get; }

        public string PointerAddress { get; }

        /// <summary>
        /// When the array entered the pool; stale entries are dropped by their age.
        /// </summary>
        public DateTime AddedOn { get; }

        /// <summary>
        /// Lets go of the array once it has been handed out of the pool.
        /// </summary>
        public void Dispose()
        {
            BitmapBuffer = null;
        }
    }
}
