/*
 * A Poly subtype adding no members to its list of points.
 */
using System;

namespace JallaNo.JaldeBex.Object
{
    public class Polygon : Poly
    {
    }
}
