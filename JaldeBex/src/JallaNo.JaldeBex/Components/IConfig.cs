/*
 * Contract for loading, saving and generating a configuration, with no arguments or results.
 */
namespace JallaNo.JaldeBex.Components
{
    public interface IConfig
    {
        void Load();
        void Save();
        void Generate();
    }
}
