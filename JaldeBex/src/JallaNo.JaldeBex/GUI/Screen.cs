/*
 * Holds a screen's GUI elements in a list and turns keyboard, mouse and touch input into events.
 * Enter raises Advance, and a new left click or a tap calls OnInteract on the first Control whose
 * bounding box contains the point. Elements refer to each other by list index, so adding gives
 * each element its position and removing renumbers every index and sibling link. A
 * ScreenCollection sets GD and Screens when it registers the screen, and ReturnPoint, AddScreen
 * and RemoveScreen rely on those being set.
 */
using JaldeBex.Rendering.Helpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JallaNo.JaldeBex.GUI
{
    public abstract class Screen
    {
        /// <summary>
        /// Called by ScreenCollection.AddScreen after GD and Screens are set, so setup code can use
        /// them.
        /// </summary>
        public abstract void NavigationSetup();
         
        public event EventHandler Back;
        public event EventHandler Advance;
        public bool InputBlocked { get; set; }
        public string Name { get; set; }
        public bool Visable { get; set; }
        public bool OverrideFocus { get; set; }
        private List<Element> elements { get; set; }
        public List<Element> Elements { get { return elements; } }
        public ScreenLayers Layer { get; set; }
        public LayeredEntityList LayeredEntityList { get; set; }
        private int CurrentIndex { get; set; }
        public GraphicsDevice GD { get; set; }
        public ScreenCollection Screens { get; set; }
        /// <summary>
        /// The index the next added element will get, equal to its position once appended.
        /// </summary>
        private int NewIndex { get { return elements.Count; } }
        private GestureSample currentGesture { get; set; }
        public Screen(string name)
        {
            Name = name;
            elements = new List<Element>();
            LayeredEntityList = new LayeredEntityList();
            Layer = ScreenLayers.Front;
            Visable = true;
            currentGesture = new GestureSample();
            // Advance is assigned rather than added to, so it has a handler from construction and
            // Update invokes it directly without a null check.
            Back += Back_Interact;
            Advance = Advance_Interact;
        }
        public Element AddElement(Element elementToAdd)
        {
            // Both overloads set IndexRef to the current count before appending, so IndexRef
            // matches the element's list position.
            elementToAdd.IndexRef = NewIndex;
            return AddElement<Element>(elementToAdd);
        }
        public T AddElement<T>(Element elementToAdd)
        {
            elementToAdd.IndexRef = NewIndex;
            Elements.Add(elementToAdd);
            // Casting through object throws InvalidCastException if the element is not a T.
            return (T)(object)elementToAdd;
        }
        public void RemoveElementByName(string name)
        {
            // Only the first element with the name is removed; an unknown name changes nothing.
            for(int a = 0; a < Elements.Count; a++)
            {
                if(Elements[a].Name == name)
                {
                    Elements.RemoveAt(a);
                    //the elements after it move up one place, and so do the links to them
                    foreach (Element element in Elements)
                    {
                        element.IndexRef = IndexAfterRemoving(element.IndexRef, a);
                        element.SiblingUp = IndexAfterRemoving(element.SiblingUp, a);
                        element.SiblingDown = IndexAfterRemoving(element.SiblingDown, a);
                        element.SiblingLeft = IndexAfterRemoving(element.SiblingLeft, a);
                        element.SiblingRight = IndexAfterRemoving(element.SiblingRight, a);
                    }
                    return;
                }
            }
        }
        private static int IndexAfterRemoving(int index, int removed)
        {
            // Example with removed 2: index 2 becomes -1, 3 becomes 2, and 1 and -1 stay
            // unchanged. Links to the removed element are dropped, and no-link values stay -1.
            return index == removed ? -1 : index > removed ? index - 1 : index;
        }
        public void AddSibling(string elementName, string sibName, Direction direction)
        {
            Element elemToSet = GetElement(elementName);

            AddSibling(elemToSet, sibName, direction);

        }
        /// <summary>
        /// Stores the sibling's IndexRef rather than the element itself, which is why removal
        /// renumbers links. An unknown sibName throws from GetElement; an unlisted direction does
        /// nothing.
        /// </summary>
        public void AddSibling(Element element, string sibName, Direction direction)
        {

            switch (direction)
            {
                case Direction.Left:
                    {
                        element.SiblingLeft = GetElement(sibName).IndexRef;
                        break;
                    }
                case Direction.Right:
                    {
                        element.SiblingRight = GetElement(sibName).IndexRef;
                        break;
                    }
                case Direction.Up:
                    {
                        element.SiblingUp = GetElement(sibName).IndexRef;
                        break;
                    }
                case Direction.Down:
                    {
                        element.SiblingDown = GetElement(sibName).IndexRef;
                        break;
                    }
                default:
                    break;
            }

        }

        /// <summary>
        /// Returns the first element with the name and throws when none has it.
        /// </summary>
        private Element GetElement(string elementName)
        {
            foreach (Element ele in Elements)
            {
                if (ele.Name == elementName)
                {
                    return ele;
                }
            }
            throw new Exception("Could not find the element via name of '" + elementName + "'");

        }

        public void AddScreen(Screen screenToAdd)
        {
            // Screens is null until a ScreenCollection registers this screen.
            Screens.AddScreen(screenToAdd);
        }
       
        public void RemoveScreen(string screenName)
        {
            Screens.RemoveScreen(screenName);
        }
        /// <summary>
        /// Maps an anchor to viewport coordinates using integer halves. For a 1280x720 viewport,
        /// Center is (640,360) and RightBottom is (1280,720). Unlisted values give Vector2.Zero.
        /// </summary>
        public Vector2 ReturnPoint(ScreenOrientation or)
        {
            switch(or)
            {
                case ScreenOrientation.LeftCenter:
                    {
                        return new Vector2(0, GD.Viewport.Height / 2);
                    }
                case ScreenOrientation.RightCenter:
                    {
                        return new Vector2(GD.Viewport.Width, GD.Viewport.Height / 2);
                    }
                case ScreenOrientation.Center:
                    {
                        return new Vector2(GD.Viewport.Width / 2, GD.Viewport.Height / 2);
                    }
                case ScreenOrientation.Top:
                    {
                        return new Vector2(GD.Viewport.Width / 2, 0);
                    }
                case ScreenOrientation.TopRight:
                    {
                        return new Vector2(GD.Viewport.Width, 0);
                    }
                case ScreenOrientation.TopLeft:
                    {
                        return new Vector2(0, 0);
                        
                    }
                case ScreenOrientation.Bottom:
                    {
                        return new Vector2(GD.Viewport.Width / 2, GD.Viewport.Height);
                    }
                case ScreenOrientation.LeftBottom:
                    {
                        return new Vector2(0, GD.Viewport.Height);
                    }
                case ScreenOrientation.RightBottom:
                    {
                        return new Vector2(GD.Viewport.Width, GD.Viewport.Height);
                    }
            }
            return Vector2.Zero;
        }
        public virtual void Back_Interact(object sender, EventArgs e)
        {

        }
        public virtual void Advance_Interact(object sender, EventArgs e)
        {

        }
        public virtual void ExitGame()
        {

        }
        public virtual void Update(GameTime time, ScreenUpdate.InputStates inputs, List<GestureSample> gestures, bool doGestures)
        {
            // While InputBlocked is set, no input on this screen raises any event.
            if (!InputBlocked)
            {
                // Comparing with the previous key state fires Advance once per press, not on every
                // frame the key is held.
                if (inputs.CurrentKeyState.IsKeyDown(Keys.Enter) && !inputs.PreviousKeyState.IsKeyDown(Keys.Enter))
                {
                    Advance(this, null);
                }
                // The same edge test applies to the left mouse button, so a held button clicks
                // only once.
                if(inputs.CurrentMouseState.LeftButton == ButtonState.Pressed && inputs.PreviousMouseState.LeftButton != ButtonState.Pressed)
                {
                    for(int a = 0; a < Elements.Count; a++)
                    {
                        var element = Elements[a];
                        var box = element.BoundingBox;
                        // Elements are tested in list order, and a non-Control under the cursor
                        // does not stop the search; only the first matching Control is notified.
                        if (box.Contains(inputs.CurrentMouseState.Position)
                            && element is Control)
                        {
                            (element as Control).OnInteract(null);
                            break;
                        }
                    }
                }
                if(doGestures)
                {
                    // TouchPanel reports tap gestures only when Tap is enabled, so this is set on
                    // every update that has gestures on.
                    TouchPanel.EnabledGestures = GestureType.Tap;
                    foreach (var gesture in gestures)
                    {
                        if (gesture.GestureType == GestureType.Tap)
                        {
                            foreach(var element in Elements)
                            {
                                if(element is Control)
                                {
                                    var box = element.BoundingBox;
                                    if(box.Contains(gesture.Position.ToPoint()))
                                    {
                                        (element as Control).OnInteract(null);
                                        // This break leaves only the element loop, so each tap in
                                        // the list can notify its own Control.
                                        break;
                                    }
                                }
                            }
                        }

                    }
                }

            }
        }
    }
}
