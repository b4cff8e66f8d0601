/*
 * A named property whose value is held as a string.
 */
namespace JallaNo.JaldeBex
{
    public class Property
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
