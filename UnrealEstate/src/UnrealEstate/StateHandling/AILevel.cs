using System;

namespace UnrealEstate.StateHandling
{
    // An Enum of AI Levels, AI Level is the level of difficulty of the AI
    public enum AILevel { 
        /// <summary>
        /// Declared from easiest to hardest; reordering changes the underlying numbers.
        /// </summary>
        Easy, 
        Normal, 
        Hard
    }
}
