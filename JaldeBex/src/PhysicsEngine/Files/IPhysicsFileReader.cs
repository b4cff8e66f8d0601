/*
 * Contract that reads a physics configuration file into a Bodydef.
 */
using PhysicsEngine.Files;

namespace LantaNo.PhysicsEngine.Files
{
    public interface IPhysicsFileReader
    {
        Bodydef ReadPhysicsConfig(string file);
    }
}
