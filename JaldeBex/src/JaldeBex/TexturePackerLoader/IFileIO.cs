/*
 * Contract that returns every line of the text file at a given path.
 */
using System;

namespace JaldeBex.TexturePackerLoader
{
    public interface IFileIO
    {
        String[] ReadAllLines(String filePath);
    }
}
