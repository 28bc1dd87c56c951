/*
 * Models a button with three visual states, released, pressed and disabled, each a
 * ButtonStatusData record of colours, font, frame and image. The records live in a dictionary
 * keyed by ButtonStatus, while the live attributes inherited from LCTObject show the current
 * state. Changing status writes the live values back into the outgoing record and loads the
 * incoming one. Clone copies the base object, then the records and settings, then reloads the live
 * attributes so the copy shows the same state.
 */
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows;

namespace DiagramDesigner {
    public class ButtonStatusData {
        /// <summary>
        /// Defaults are transparent colours, a zero frame width and a placeholder image in the
        /// project's image folder.
        /// </summary>
        public string bgColor = Brushes.Transparent.ToString();
        public string font = new FontFamily().ToString();
        public string textColor = Brushes.Transparent.ToString();
        public string frameColor = Brushes.Transparent.ToString();
        public double frameWidth = 0;
        private string _image = Window1.curr_project_images_path + @"\" + "empty_image_icon.png";
        public string image {
            get { return _image; }
            set {
                _image = value;
            }
        }

        /// <summary>
        /// Strings are immutable, so the copy is a separate record that later edits on either side
        /// won't touch.
        /// </summary>
        public ButtonStatusData Clone() {
            return new ButtonStatusData() { bgColor = this.bgColor, font = this.font, textColor = this.textColor, frameColor = this.frameColor, frameWidth = this.frameWidth, image = this.image };
        }
    }

    public class LCTButton : LCTObject {
        private ButtonStatusData _released = new ButtonStatusData();
        /// <summary>
        /// These properties read and write the dictionary, not the private fields; the fields only
        /// supply its first entries.
        /// </summary>
        public ButtonStatusData released { get { return states[ButtonStatus.Released]; } set { states[ButtonStatus.Released] = value; } }

        private ButtonStatusData _pressed = new ButtonStatusData();
        public ButtonStatusData pressed { get { return states[ButtonStatus.Pressed]; } set { states[ButtonStatus.Pressed] = value; } }

        private ButtonStatusData _disabled = new ButtonStatusData();
        public ButtonStatusData disabled { get { return states[ButtonStatus.Disabled]; } set { states[ButtonStatus.Disabled] = value; } }

        private ButtonType _buttonType;
        public ButtonType buttonType { get { return _buttonType; } set {
                // With enforcement on, a data-only button is stored as Data whatever is assigned,
                // so onlyData must be set before buttonType for the rule to apply.
                if (Window1.isEnforced && onlyData)
                {
                    _buttonType = ButtonType.Data;
                }
                else
                    _buttonType = value; } }
        
        private ButtonFunction _function;
        public ButtonFunction function { get { return _function; } set { _function = value; } }
        private char _data = '0';
        public char data { get { return _data; } set { _data = value; } }

        public bool onlyData = false;
        private ButtonStatus _status;
        /// <summary>
        /// Assigning status is not a plain store: it saves and swaps attributes through
        /// changeButtonStatus.
        /// </summary>
        public ButtonStatus status { get { return _status; } set { this.changeButtonStatus(value); } }

        private Dictionary<ButtonStatus, ButtonStatusData> states = new Dictionary<ButtonStatus, ButtonStatusData>();

        public ButtonStatusData getSatatusData(ButtonStatus buttonStatus) {
            return states[buttonStatus];
        }

        public LCTButton() {
            initializeLCTButton();
        }

        public LCTButton(LCTObject obj) : base(obj) {
            initializeLCTButton();
        }

        private void initializeLCTButton()
        {
            this.type = LCTType.Button;
            // The dictionary is filled before setButtonStatus, which reads from it, and a new
            // button then shows its released state.
            states.Add(ButtonStatus.Released, _released);
            states.Add(ButtonStatus.Pressed, _pressed);
            states.Add(ButtonStatus.Disabled, _disabled);
            setButtonStatus(ButtonStatus.Released);
        }

        public void setSatatusData(ButtonStatus buttonStatus, ButtonStatusData buttonStatusData) {
            states[buttonStatus] = buttonStatusData;
        }

        /// <summary>
        /// The live attributes are written back first so edits made in the current state persist
        /// across switches. Colours and frame are saved, like loaded, only in color mode: in another
        /// mode the live ones are not this state's.
        /// </summary>
        public void changeButtonStatus(ButtonStatus buttonState) {
            //save current attributes before switch
            if (this.renderMode == RenderMode.Color)
            {
                states[this._status].textColor = this.textColor;
                states[this._status].bgColor = this.bgColor;
                states[this._status].frameColor = this.frameColor;

                //save frameWidth 
                states[this._status].frameWidth = this.frameWidth;
            }

            //save image
            states[this._status].image = this.image;

            ButtonStatusData newState = states[buttonState];

            // load only if color mode.
            if (this.renderMode == RenderMode.Color)
            {
                this.textColor = newState.textColor;
                this.bgColor = newState.bgColor;
                this.frameColor = newState.frameColor;
                this.frameWidth = newState.frameWidth;
            }

            this.image = newState.image;

            this._status = buttonState;
        }

        /// <summary>
        /// Unlike changeButtonStatus, this loads every attribute whatever the render mode and saves
        /// nothing, so unsaved edits to the current state are discarded.
        /// </summary>
        public void setButtonStatus(ButtonStatus buttonState) {
           
            ButtonStatusData newState = states[buttonState];

            this.textColor = newState.textColor;
            this.bgColor = newState.bgColor;
            this.frameColor = newState.frameColor;

            this.frameWidth = newState.frameWidth;

            this.image = newState.image;

            this._status = buttonState;
        }

        public override LCTObject Clone() {
            var o = new LCTButton(base.Clone());
            return CopyTo(o);
        }

        protected LCTButton CopyTo(LCTButton target) {
            // Setting status first runs changeButtonStatus on the target, which saves its
            // base-copied live attributes into its own fresh records. Those records are replaced
            // right after, so this only fixes the status value.
            target.status = this.status;
            target.released = this.released.Clone();
            target.pressed = this.pressed.Clone();
            target.disabled = this.disabled.Clone();
            target.renderMode = this.renderMode;
            target.onlyData = this.onlyData;
            // Comes after onlyData so that the enforcement rule sees the copied flag.
            target.buttonType = this.buttonType;
            target.function = this.function;
            target.data = this.data;
            // Reloads the live attributes from the copied record for the current status,
            // overwriting whatever the base clone and the earlier status assignment left behind.
            target.setButtonStatus(this.status);
            return target;
        }
    }
}
