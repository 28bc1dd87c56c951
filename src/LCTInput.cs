/*
 * Models an input field with two looks, normal and focused, each holding an image path plus a
 * frame width and colour. Setting state saves the look currently shown into the old state's data,
 * then loads the new state's look into the inherited LCTObject properties. setInputState loads a
 * look without saving anything. Clone copies the base properties first, then the state table and
 * the visible look.
 */
using DiagramDesigner;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;
using System.Windows.Controls;


namespace DiagramDesigner
{
    public class InputStateData
    {
        /// <summary>
        /// The default path is under the project images folder. setBackgroundToImage still shows
        /// the system placeholder for it, because only the file name is compared.
        /// </summary>
        private string _image = Window1.curr_project_images_path + "\\empty_image_icon.png";
        public string image { get { return _image; } set { _image = value; } }
        
        private double _frameWidth;
        public double frameWidth { 
            get {return _frameWidth; }
            set { _frameWidth = value; }
        }
        /// <summary>
        /// Brush ToString gives the #AARRGGBB form, which the frameColor setter on LCTObject
        /// parses.
        /// </summary>
        public string frameColor = Brushes.Transparent.ToString();
        public InputStateData Clone()
        {
            return new InputStateData() { image = this.image, frameWidth = this.frameWidth, frameColor = this.frameColor };
        }

    }

    public class LCTInput : LCTObject
    {
        private InputState _state;
        public InputState state { get
        {
            return _state;
        }

        set { changeInputState(value); }
        }
        /// <summary>
        /// These instances go into states at construction. The normal and focused setters replace
        /// dictionary entries, so these fields may stop being the data in use.
        /// </summary>
        private InputStateData _normal = new InputStateData();
        private InputStateData _focused = new InputStateData();
        private Dictionary<InputState, InputStateData> states = new Dictionary<InputState, InputStateData>();

        /// <summary>
        /// Each setter replaces the whole data object. CopyTo clones before assigning, so two
        /// inputs never share one instance.
        /// </summary>
        public InputStateData normal { get { return states[InputState.Normal]; } set { states[InputState.Normal] = value; } }
        public InputStateData focused { get { return states[InputState.Focused]; } set { states[InputState.Focused] = value; } }

        private InputDisplayMode _displayMode;
        public InputDisplayMode displayMode
        {
            get { return _displayMode; }
            set { _displayMode = value; }
        }


        public InputStateData getStateData(InputState inputState)
        {
            return states[inputState];
        }

        public void setInputStateData(InputState inputState, InputStateData inputStateData)
        {
            states[inputState] = inputStateData;
        }

        /// <summary>
        /// The old state is saved before switching, so edits made while in a state are kept for
        /// that state. The frame is saved and restored only in color mode.
        /// </summary>
        public void changeInputState(InputState inputState)
        {
            states[state].image = image;
            if (renderMode == RenderMode.Color)
            {
                states[state].frameColor = frameColor;
                states[state].frameWidth = frameWidth;
            }
            // Example: going from normal to focused saves the image and, in colour mode, the frame
            // into normal's data, then shows focused's image. In image mode the frame is left as
            // it was.
            InputStateData new_state_data = states[inputState];
            image = new_state_data.image;
            if (renderMode == RenderMode.Color)
            {
                frameWidth = new_state_data.frameWidth;
                frameColor = new_state_data.frameColor;
            }
            _state = inputState;
        }

        /// <summary>
        /// Loads a look without saving the current one, and always applies the frame, unlike
        /// changeInputState. Construction calls it because there is no earlier look to keep.
        /// </summary>
        public void setInputState(InputState inputState)
        {
            InputStateData new_state_data = states[inputState];
            image = new_state_data.image;
            frameWidth = new_state_data.frameWidth;
            frameColor = new_state_data.frameColor;
            _state = inputState;

        }

        private bool _underlined;
        public bool underlined
        {
            get { return _underlined; }
            set
            {
                if (value == true)
                {
                    _underlined = true;
                }
                else
                {
                    _underlined = false;
                }
            }
        }

        private bool _isFocused = false;
        public bool isFocused { 
            get { return _isFocused; } 
            set 
            {
                _isFocused = value;
            } 
        
        }

        private void initializeLCTInput()
        {
            // The type is set before the look is loaded, so the image setter checks against Input.
            type = LCTType.Input;
            states.Add(InputState.Normal, _normal);
            states.Add(InputState.Focused, _focused);
            // In the default Color mode, the normal state's image path is stored but not shown.
            // Its frame width of 0 and transparent colour are applied.
            setInputState(InputState.Normal);
            underlined = false;


        }

        public LCTInput()
            : base()
        {
            initializeLCTInput();
        }

        /// <summary>
        /// base(obj) first copies the shared properties. initializeLCTInput then resets the type to
        /// Input and loads the normal look over the copied image and frame.
        /// </summary>
        public LCTInput(LCTObject obj) : base(obj)
        {
            initializeLCTInput();
        }

        public override LCTObject Clone()
        {
            // base.Clone makes a plain LCTObject copy, and this constructor copies it again into a
            // new input. CopyTo then adds the input-specific data.
            LCTInput new_input = new LCTInput(base.Clone());
            return CopyTo(new_input);
        }

        /// <summary>
        /// State is switched before normal and focused are replaced, so that switch saves the look
        /// into the target's state data. The copies below then overwrite it, and the target takes
        /// the source's look, which initializeLCTInput and the switch replaced.
        /// </summary>
        protected LCTInput CopyTo(LCTInput target)
        {
            target.displayMode = this.displayMode;
            target.state = this.state;
            target.focused = this.focused.Clone();
            target.normal = this.normal.Clone();
            // renderMode is set before image, so an image-mode copy shows its picture as soon as
            // the image is set. The frame is written last and overrides what the state switch
            // loaded.
            target.renderMode = this.renderMode;
            target.underlined = this.underlined;
            target.image = this.image;
            target.frameWidth = this.frameWidth;
            target.frameColor = this.frameColor;

            return target;
        }

   

    }
}
