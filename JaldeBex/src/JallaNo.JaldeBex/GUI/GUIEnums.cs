/*
 * Screen anchor positions plus two direction enums declared in different orders: Left is 2 in
 * SiblingDirection but 0 in Direction.
 */
namespace JallaNo.JaldeBex.GUI
{
    public enum ScreenOrientation
    {
        LeftCenter,
        RightCenter,
        Center,
        Top,
        TopRight,
        TopLeft,
        Bottom,
        LeftBottom,
        RightBottom
    }

    public enum SiblingDirection
    {
        Up,
        Down,
        Left,
        Right
    }

    public enum Direction
    {
        Left,
        Right,
        Up,
        Down
    }
}
