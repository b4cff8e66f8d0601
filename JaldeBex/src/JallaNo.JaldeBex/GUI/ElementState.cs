/*
 * GUI element state with three values; Normal is the zero default.
 */
namespace JallaNo.JaldeBex.GUI
{
    public enum ElementState
    {
        Normal,
        Selected,
        Active
    }
}
