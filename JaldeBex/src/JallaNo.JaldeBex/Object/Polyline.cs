/*
 * A Poly subtype with no members of its own beyond Points.
 */
using System;

namespace JallaNo.JaldeBex.Object
{
    public class Polyline : Poly
    {
    }
}
