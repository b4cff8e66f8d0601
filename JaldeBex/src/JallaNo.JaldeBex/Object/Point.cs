/*
 * A point with integer X and Y coordinates, both settable.
 */
using System;

namespace JallaNo.JaldeBex.Object
{
    public class Point
    {
        public int X { get; set; }
        public int Y { get; set; }
    }
}
