using System.Collections.Generic;
using System.IO;
using JaldeBex.TexturePackerLoader;
using Microsoft.Xna.Framework;

namespace UnrealEstate
{
    /// <summary>
    /// Reads a content file line by line, the way MonoGame reads its content.
    /// </summary>
    public class TitleContainerFileIO : IFileIO
    {
        public string[] ReadAllLines(string filePath)
        {
            var lines = new List<string>();
            using (var reader = new StreamReader(TitleContainer.OpenStream(filePath)))
            {
                string line;
                // ReadLine drops line endings and returns null only at end of stream, so an empty
                // file gives an empty array.
                while ((line = reader.ReadLine()) != null)
                    lines.Add(line);
            }
            return lines.ToArray();
        }
    }
}
