using System.IO;
using System.Xml.Serialization;
using PhysicsEngine.Files;

namespace LantaNo.PhysicsEngine.Files
{
    //Reads a body definition from an XML file whose elements are named as the Bodydef members
    public class PhysicsFileReader : IPhysicsFileReader
    {
        /// <summary>
        /// File.OpenRead throws if the file is missing. Deserialize throws
        /// InvalidOperationException on malformed XML.
        /// </summary>
        public Bodydef ReadPhysicsConfig(string file)
        {
            using (var stream = File.OpenRead(file))
            {
                return (Bodydef)new XmlSerializer(typeof(Bodydef)).Deserialize(stream);
            }
        }
    }
}
