/*
 * Base for shapes made of an ordered list of points.
 */
using System;
using System.Collections.Generic;

namespace JallaNo.JaldeBex.Object
{
    public class Poly
    {
        public List<Point> Points { get; set; }
    }
}
