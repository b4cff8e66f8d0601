/*
 * Plain classes that XmlSerializer fills from a body file, one element per property with the same
 * name. Every value, including the flags and sizes, stays text for the caller to parse.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PhysicsEngine.Files
{
    //A body definition as read from a physics file: values are kept as the file writes them
    public class Bodydef
    {
        public Bodies Bodies { get; set; }
    }

    public class Bodies
    {
        public Body Body { get; set; }
    }

    public class Body
    {
        public string Dynamic { get; set; }
        public string FastMoving { get; set; }
        public string Width { get; set; }
        public string Height { get; set; }
        public Fixture Fixture { get; set; }
    }

    public class Fixture
    {
        public string Density { get; set; }
        public string Restitution { get; set; }
        public string LinearDampening { get; set; }
        public AnchorPoint AnchorPoint { get; set; }
        public string CollisionLayers { get; set; }//the layers this body monitors, as "1,2"
        public string MyCollisionLayer { get; set; }
        public string StaticFriction { get; set; }
        public string DynamicFriction { get; set; }
        public Polygons Polygons { get; set; }
    }

    public class AnchorPoint
    {
        public string RelX { get; set; }
        public string RelY { get; set; }
    }

    public class Polygons
    {
        /// <summary>
        /// XmlElement makes the list collect repeated Polygon elements placed directly under
        /// Polygons, with no wrapper element around the list.
        /// </summary>
        [XmlElement("Polygon")]
        public List<PolygonData> Polygon { get; set; }
    }

    public class PolygonData
    {
        [XmlElement("Vertex")]
        public List<Vertex> Vertex { get; set; }
    }

    public class Vertex
    {
        /// <summary>
        /// X and Y are read from attributes of the Vertex element, not from child elements.
        /// </summary>
        [XmlAttribute]
        public string X { get; set; }
        [XmlAttribute]
        public string Y { get; set; }
    }
}
