/*
 * Names one frame within a named sprite sheet; the constructor takes the frame name before the
 * sheet name.
 */
namespace JaldeBex.IxmeTo
{
    public class SpriteFrameIndex
    {
        public string FrameName{get;set;}
        public string SheetName { get; set; }

        public SpriteFrameIndex(string frameName, string sheetName)
        {
            FrameName = frameName;
            SheetName = sheetName;
        }
    }
}
