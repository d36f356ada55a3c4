using System;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;

namespace CRUMBWPF
{
    /// <summary>
    /// Bulk data between the front end and the engine travels as the examples do: the bytes in a
    /// named memory-mapped file, their count in the message. A map goes from its writer under
    /// name, and back under name + "In", as the pipes do.
    /// </summary>
    static class SharedMemory
    {
        /// <summary>
        /// A written map stays alive until the next one under its name, so the reader can open it
        /// whenever the message arrives.
        /// </summary>
        private static readonly Dictionary<string, MemoryMappedFile> written = new Dictionary<string, MemoryMappedFile>();

        public static byte[] Read(string name, int count)
        {
            byte[] bytes = new byte[count];
            // A view of length 0 would map the whole file, so there is nothing to open for none.
            if (count == 0) { return bytes; }
            using (MemoryMappedFile mmf = MemoryMappedFile.OpenExisting(name, MemoryMappedFileRights.Read))
            using (MemoryMappedViewStream view = mmf.CreateViewStream(0, count, MemoryMappedFileAccess.Read))
            {
                view.Read(bytes, 0, count);
            }
            return bytes;
        }

        public static void Write(string name, byte[] bytes)
        {
            if (written.TryGetValue(name, out MemoryMappedFile old))
            {
                old.Dispose();
            }
            // A map can't be empty, so an empty write still takes one byte; the count says 0.
            MemoryMappedFile mmf = MemoryMappedFile.CreateNew(name, Math.Max(1, bytes.Length));
            using (MemoryMappedViewStream view = mmf.CreateViewStream())
            {
                view.Write(bytes, 0, bytes.Length);
            }
            written[name] = mmf;
        }
    }
}
